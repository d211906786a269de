<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucBuildQueueItem" %>
<tr id="RowQueueItem" runat="server">
    <td><asp:Label ID="LabelStartingIn" runat="server" /></td>
    <td><asp:Label ID="LabelProjectName" runat="server" /> was queued by <asp:Label ID="LabelQueuedBy" runat="server" /><asp:Label ID="LabelCondition" runat="server" />
        <asp:Label ID="LabelTriggerMessages" runat="server" /></td>
    <td><asp:Label ID="LabelQueuedAt" runat="server" /></td>
    <td><fbs:SecureLinkButton ID="LinkButtonRemove" runat="server" Permissions="RemoveBuildQueueItems" Text="Remove" OnClick="LinkButtonRemove_Click" />
        <fbs:SecureLabel ID="LabelSpacing" runat="server" Permissions="RemoveBuildQueueItems" Text=" | " />
        <asp:LinkButton ID="LinkButtonForceStart" runat="server" Text="Force start" OnClick="LinkButtonForceStart_Click" /></td>
</tr>
