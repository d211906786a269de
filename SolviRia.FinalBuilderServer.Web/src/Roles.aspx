<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Roles" Title="FinalBuilder Server - Roles" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Roles</h1>
    <div>
        <fbs:SecureHyperLink ID="HyperLinkNewRoleImage" runat="server" NavigateUrl="~/RoleEdit.aspx" ImageUrl="~/Images/Add.gif" Permissions="CreateRoles" />
        <fbs:SecureHyperLink ID="HyperLinkNewRole" runat="server" NavigateUrl="~/RoleEdit.aspx" Text="Add Role" Permissions="CreateRoles" />
    </div>
    <asp:Label ID="LabelError" runat="server" ForeColor="Red" Visible="false" />
    <asp:GridView ID="GridViewRoles" runat="server" AutoGenerateColumns="false" DataKeyNames="Name" CssClass="projects"
        OnDataBound="GridViewRoles_DataBound" OnRowDataBound="GridViewRoles_RowDataBound" OnRowDeleting="GridViewRoles_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="HyperLinkEditRole" runat="server" ImageUrl="~/Images/Edit.gif" ToolTip="Edit the role" NavigateUrl='<%# "~/RoleEdit.aspx?Role=" + HttpUtility.UrlEncode((string)Eval("Name")) %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="ImageButtonDelete" runat="server" CommandName="Delete" ImageUrl="~/Images/Delete.gif" AlternateText="Delete" ToolTip="Delete the role" OnClientClick="return confirm('Delete this role?');" />
                    <asp:Image ID="imageDeleteDisabled" runat="server" Visible="false" ImageUrl="~/Images/Delete_disabled.gif" ToolTip="This role is read only" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Role" DataField="Name" />
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:CheckBoxField HeaderText="Default" DataField="Default" />
        </Columns>
    </asp:GridView>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" />
</asp:Content>
