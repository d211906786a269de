<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor.ucInlineVariableEditor" %>
<span id="spanEnabled" runat="server"><asp:Label ID="lblEnabled" runat="server" /></span>
<asp:Label ID="lblDisabled" runat="server" Visible="false" />
<asp:GridView ID="gvSetProjVariables" runat="server" AutoGenerateColumns="false" DataKeyNames="Name" EmptyDataText="No variables are set." OnRowEditing="gvSetProjVariables_RowEditing" OnRowDeleting="gvSetProjVariables_RowDeleting" OnRowDataBound="gvSetProjVariables_RowDataBound" OnDataBound="gvSetProjVariables_DataBound">
    <Columns>
        <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
        <asp:ButtonField CommandName="Delete" Text="Delete" CausesValidation="false" />
        <asp:TemplateField HeaderText="Name"><ItemTemplate><span title='<%# HttpUtility.HtmlAttributeEncode(GetVariableComment(Eval("Name"))) %>'><%# HttpUtility.HtmlEncode(Eval("Name")) %></span></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="Value" HeaderText="Value" />
        <asp:TemplateField HeaderText="Active"><ItemTemplate><asp:Image ID="ImageActive" runat="server" ImageUrl='<%# GetActiveImage(Eval("IsActive")) %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Prompt"><ItemTemplate><asp:Image ID="ImagePrompt" runat="server" ImageUrl='<%# GetPromptImage(Container.DataItem) %>' /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<asp:Label ID="lblError" runat="server" ForeColor="Red" />
<asp:Panel ID="PanelAddVariable" runat="server">
    <fbs:SecureImageButton ID="SecureImageButtonAddVariable" runat="server" ImageUrl="~/Images/ProjectAdd.gif" CausesValidation="false" OnClick="SecureLinkButtonAddVariable_Click" />
    <fbs:SecureLinkButton ID="SecureLinkButtonAddVariable" runat="server" Text="Set Variable" CausesValidation="false" OnClick="SecureLinkButtonAddVariable_Click" />
</asp:Panel>
