<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucPermissionGroup" %>
<h3><%= HttpUtility.HtmlEncode(GroupName) %></h3>
<asp:Panel ID="PanelPermissionGroup" runat="server">
    <asp:Repeater ID="RepeaterPermissions" runat="server" OnItemDataBound="RepeaterPermissions_ItemDataBound">
        <HeaderTemplate><table></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:HiddenField ID="HiddenFieldPermission" runat="server" Value='<%# Container.DataItem %>' /><%# Container.DataItem %></td>
                <td><asp:RadioButton ID="RadioButtonAllow" runat="server" GroupName="Permission" Text="Allow" /></td>
                <td><asp:RadioButton ID="RadioButtonDisallow" runat="server" GroupName="Permission" Text="Deny" Checked="true" /></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Panel>
