<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.GlobalTemplates" Title="FinalBuilder Server - Alert Templates" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Alert Templates</h1>
    <asp:GridView ID="GridViewTemplates" runat="server" AutoGenerateColumns="false" DataKeyNames="Name" OnRowEditing="GridViewTemplates_RowEditing">
        <Columns>
            <asp:ButtonField CommandName="Edit" Text="Edit" CausesValidation="false" />
            <asp:TemplateField HeaderText="Template"><ItemTemplate><%# FormatTemplateName(Eval("Name")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="MessageSubject" HeaderText="Subject" />
            <asp:TemplateField HeaderText="Body"><ItemTemplate><%# FormatMessageBody(Eval("MessageBody")) %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" CausesValidation="false" OnClick="ButtonReturn_Click" />
</asp:Content>
