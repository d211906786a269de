<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucMercurialTrigger" %>
<asp:Panel ID="PanelSpecifyRepository" runat="server">Repository <asp:TextBox ID="txtRepositoryLocation" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateRepository" runat="server" ControlToValidate="txtRepositoryLocation" Display="Dynamic" ErrorMessage="A repository is required." /></asp:Panel>
<asp:Panel ID="PanelSpecifyExecutable" runat="server">hg executable <asp:TextBox ID="txtExecutablePath" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateExecutable" runat="server" ControlToValidate="txtExecutablePath" Display="Dynamic" ErrorMessage="The hg executable is required." /></asp:Panel>
<asp:Panel ID="PanelUpdateOnTrigger" runat="server"><asp:CheckBox ID="chkUpdateOnTrigger" runat="server" Text="Update the working copy when triggered" /></asp:Panel>
<asp:Panel ID="PanelOptions" runat="server">
    <asp:CheckBox ID="chkUpdateFromRemote" runat="server" Text="Pull from a remote repository" />
    <asp:Panel ID="PanelRemoteOptions" runat="server">
        Remote repository <asp:TextBox ID="txtRemoteLocation" runat="server" Columns="50" /><br />
        <asp:CheckBox ID="chkHttpsPassword" runat="server" Text="HTTPS password" /> <asp:TextBox ID="txtHttpsPassword" runat="server" TextMode="Password" /><br />
        <asp:CheckBox ID="chkRemoteBranch" runat="server" Text="Remote branch to pull from" /> <asp:TextBox ID="txtRemoteBranch" runat="server" />
    </asp:Panel>
    <asp:CheckBox ID="chkForceUpdate" runat="server" Text="Force the update" />
</asp:Panel>
