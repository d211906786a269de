<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ApplicationLog" Title="FinalBuilder Server - Application Log" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Application Log</h1>
    <asp:UpdatePanel ID="UpdatePanelApplicationLog" runat="server">
        <ContentTemplate>
            Log file: <asp:DropDownList ID="DropDownListLogs" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListLogs_SelectedIndexChanged" />
            <asp:LinkButton ID="LinkButtonToggleDiagnosticLogging" runat="server" OnClick="LinkButtonToggleDiagnosticLogging_Click" />
            <asp:HiddenField ID="HiddenFieldCount" runat="server" />
            <asp:GridView ID="GridViewApplicationLog" runat="server" AutoGenerateColumns="false" CssClass="projects" EmptyDataText="The log is empty." OnRowDataBound="GridViewApplicationLog_RowDataBound">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate><asp:Image ID="ImageImportance" runat="server" ImageUrl='<%# GetEntryImage(Container.DataItem) %>' AlternateText='<%# Eval("Importance") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField HeaderText="Date" DataField="Date" />
                    <asp:BoundField HeaderText="Source" DataField="Source" />
                    <asp:TemplateField HeaderText="Message">
                        <ItemTemplate><asp:Label ID="LabelMessage" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:LinkButton ID="LinkButtonMore" runat="server" Text="More..." OnClick="LinkButtonMore_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" />
</asp:Content>
