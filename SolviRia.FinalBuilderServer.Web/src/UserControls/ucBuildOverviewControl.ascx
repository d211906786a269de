<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucBuildOverviewControl" %>
<asp:Panel ID="PanelCustomMessage" runat="server">
    <h3>Build Information</h3>
    <asp:Label ID="LabelBuildInformation" runat="server" />
</asp:Panel>
<asp:Panel ID="PanelArtifacts" runat="server">
    <h3>Artifacts</h3>
    <asp:Repeater ID="RepeaterArtifacts" runat="server" OnItemDataBound="RepeaterArtifacts_ItemDataBound">
        <ItemTemplate><div><%# Eval("Type") %>: <asp:HyperLink ID="HyperLinkValue" runat="server" /></div></ItemTemplate>
    </asp:Repeater>
</asp:Panel>
<asp:Panel ID="PanelVersionControlInformation" runat="server">
    <h3>Changes</h3>
    <asp:GridView ID="GridViewVersionControlInformation" runat="server" AutoGenerateColumns="false" CssClass="projects" EmptyDataText="No changes triggered this build." OnRowDataBound="GridViewVersionControlInformation_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="File" DataField="Name" />
            <asp:TemplateField HeaderText="Action"><ItemTemplate><asp:Label ID="LabelAction" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Label ID="LabelUser" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Version"><ItemTemplate><asp:Label ID="LabelVersion" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Comment"><ItemTemplate><asp:Label ID="LabelComment" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Panel>
<asp:Panel ID="PanelVariables" runat="server">
    <h3>Variables</h3>
    <asp:GridView ID="GridViewVariables" runat="server" AutoGenerateColumns="false" CssClass="projects" EmptyDataText="No variables were logged.">
        <Columns>
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:BoundField HeaderText="Value" DataField="Value" />
        </Columns>
    </asp:GridView>
</asp:Panel>
