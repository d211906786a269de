<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ProjectHistory" Title="FinalBuilder Server - Build History" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Build History</h1>
    <asp:GridView ID="GridViewHistory" runat="server" AutoGenerateColumns="false" EmptyDataText="The project has not been built.">
        <Columns>
            <asp:TemplateField HeaderText="Started"><ItemTemplate><asp:HyperLink ID="HyperLinkBuild" runat="server" Text='<%# Eval("RunStart") %>' NavigateUrl='<%# "~/BuildLog.aspx?ProjectName=" + HttpUtility.UrlEncode(ProjectName) + "&BuildID=" + HttpUtility.UrlEncode((string)Eval("BuildID")) %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Duration"><ItemTemplate><%# ((SolviRia.FinalBuilderServer.ServerAPI.BuildHistoryDef)Container.DataItem).GetElapsedTimeText() %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="StartedBy" HeaderText="Started by" />
            <asp:TemplateField HeaderText="Status"><ItemTemplate><%# (bool)Eval("BuildRunning") ? "Running" : (bool)Eval("BuildTerminated") ? "Terminated" : (bool)Eval("RunStatus") ? "Success" : "Failed" %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
