<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ProjectUserOverrides" Title="FinalBuilder Server - User Overrides" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>User Overrides</h1>
    <fbs:SecurePanel ID="SecurePanelProject" runat="server" Permissions="ModifyProjectAccess">
        <fbs:SecureLabel ID="lblAccess" runat="server" Permissions="ModifyProjectAccess" Text="Access to this project for each user, apart from the user's roles (administrators always have access):" />
        <asp:GridView ID="gvAccess" runat="server" AutoGenerateColumns="false" DataKeyNames="Username" EmptyDataText="There are no users to override." OnRowDataBound="gvAccess_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Username" HeaderText="User" />
                <asp:BoundField DataField="FullName" HeaderText="Name" />
                <asp:TemplateField HeaderText="Access"><ItemTemplate>
                    <asp:RadioButton ID="rbDefault" runat="server" GroupName="Access" Text="By role" Checked="true" />
                    <asp:RadioButton ID="rbAllowed" runat="server" GroupName="Access" Text="Allowed" />
                    <asp:RadioButton ID="rbDenied" runat="server" GroupName="Access" Text="Denied" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </fbs:SecurePanel>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
</asp:Content>
