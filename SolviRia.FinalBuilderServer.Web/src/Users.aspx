<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Users" Title="FinalBuilder Server - Users" %>
<%@ Register TagPrefix="uc" TagName="UserStatistics" Src="~/UserControls/ucUserStatistics.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Users</h1>
    <div>
        <fbs:SecureHyperLink ID="HyperLinkAddUserImage" runat="server" NavigateUrl="~/UserEdit.aspx?Add=true" ImageUrl="~/Images/Add.gif" Permissions="CreateUsers" />
        <fbs:SecureHyperLink ID="HyperLinkAddUser" runat="server" NavigateUrl="~/UserEdit.aspx?Add=true" Text="Add User" Permissions="CreateUsers" />
    </div>
    <asp:Label ID="LabelError" runat="server" ForeColor="Red" />
    <asp:GridView ID="GridViewUsers" runat="server" AutoGenerateColumns="false" DataKeyNames="Username" CssClass="projects"
        OnDataBound="GridViewUsers_DataBound" OnRowDataBound="GridViewUsers_RowDataBound" OnRowEditing="GridViewUsers_RowEditing" OnRowDeleting="GridViewUsers_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="ImageButtonDelete" runat="server" CommandName="Delete" ImageUrl="~/Images/Delete.gif" AlternateText="Delete" ToolTip="Delete the user" OnClientClick="return confirm('Delete this user?');" />
                    <asp:Image ID="ImageDisabledDeleteCurrent" runat="server" Visible="false" ImageUrl="~/Images/Delete_disabled.gif" ToolTip="You cannot delete yourself" />
                    <asp:Image ID="ImageDisabledDeleteLastAdmin" runat="server" Visible="false" ImageUrl="~/Images/Delete_disabled.gif" ToolTip="The last active administrator cannot be deleted" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="ImageButtonEdit" runat="server" CommandName="Edit" ImageUrl="~/Images/Edit.gif" AlternateText="Edit" ToolTip="Edit the user" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Username" DataField="Username" />
            <asp:BoundField HeaderText="Name" DataField="FullName" />
            <asp:TemplateField HeaderText="Email">
                <ItemTemplate><%# GetEmailData(Eval("Email"), Eval("Username")) %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Roles">
                <ItemTemplate><%# HttpUtility.HtmlEncode(FormatRoles(Container.DataItem)) %></ItemTemplate>
            </asp:TemplateField>
            <asp:CheckBoxField HeaderText="Active" DataField="IsActive" />
        </Columns>
    </asp:GridView>
    <h3><asp:Label ID="LabelNotes" runat="server" Text="Notes:" /></h3>
    <ul>
        <li id="ListItemUsage" runat="server"></li>
        <li>Inactive users cannot log on; the user licenses decide how many users can be active.</li>
    </ul>
    <uc:UserStatistics ID="UserStatistics" runat="server" />
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" CausesValidation="false" />
</asp:Content>
