<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TemplateEdit" ValidateRequest="false" Title="FinalBuilder Server - Edit Alert Template" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelTemplateName" runat="server" Text="Template" /></h1>
    <table>
        <tr><td>Subject</td><td><asp:TextBox ID="TextBoxSubject" runat="server" Columns="80" />
            <asp:Label ID="LabelSubjectTip" runat="server" CssClass="hint" Text="Variables are written %Name%." /></td></tr>
        <tr><td>Body</td><td><asp:TextBox ID="TextBoxBody" runat="server" TextMode="MultiLine" Rows="14" Columns="80" />
            <asp:Label ID="LabelBodyTip" runat="server" CssClass="hint" Text="The body is sent as HTML." /></td></tr>
        <tr><td>Variables</td><td><asp:GridView ID="GridViewVariables" runat="server" AutoGenerateColumns="false">
            <Columns><asp:BoundField DataField="Name" HeaderText="Name" DataFormatString="%{0}%" /><asp:BoundField DataField="Description" HeaderText="Description" /></Columns>
        </asp:GridView></td></tr>
        <tr id="RowProjectVariables" runat="server" visible="false"><td>Project variables</td><td><asp:GridView ID="GridViewProjectVariables" runat="server" AutoGenerateColumns="false">
            <Columns><asp:BoundField DataField="Name" HeaderText="Name" DataFormatString="%{0}%" /><asp:BoundField DataField="Comment" HeaderText="Comment" /></Columns>
        </asp:GridView></td></tr>
    </table>
    <p><asp:Label ID="LabelError" runat="server" ForeColor="Red" EnableViewState="false" /></p>
    <asp:Button ID="ButtonSaveOptions" runat="server" Text="Save" OnClick="ButtonSaveOptions_Click" />
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="ButtonCancel_Click" />
    <asp:Button ID="ButtonReset" runat="server" Text="Reset to Default" CausesValidation="false" OnClick="ButtonReset_Click" OnClientClick="return confirm('Reset the template to its default text?');" />
</asp:Content>
