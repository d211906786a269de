<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ProjectTemplateEdit" Title="FinalBuilder Server - Project Alert Templates" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelTitle" runat="server" Text="Project Alert Templates" /></h1>
    <asp:GridView ID="GridViewTemplates" runat="server" AutoGenerateColumns="false" DataKeyNames="Name" OnRowEditing="GridViewTemplates_RowEditing" OnRowDeleting="GridViewTemplates_RowDeleting">
        <Columns>
            <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="LinkButtonDelete" runat="server" CommandName="Delete" Text="Use default" CausesValidation="false" Visible='<%# GetDeleteVisibility(Container.DataItem) %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Template"><ItemTemplate><%# FormatTemplateName(Eval("Name")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Default"><ItemTemplate><asp:Image ID="ImageDefault" runat="server" ImageUrl='<%# GetDefaultImage(Container.DataItem) %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="MessageSubject" HeaderText="Subject" />
            <asp:TemplateField HeaderText="Body"><ItemTemplate><%# FormatMessageBody(Eval("MessageBody")) %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Label ID="LabelNotes" runat="server" CssClass="hint" Text="A project template replaces the server's template of the same alert for this project." /></p>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" CausesValidation="false" OnClick="ButtonReturn_Click" />
</asp:Content>
