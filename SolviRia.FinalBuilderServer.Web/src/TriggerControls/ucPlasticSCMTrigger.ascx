<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucPlasticSCMTrigger" %>
<asp:Panel ID="PanelSpecifyWorkspace" runat="server">Workspace <asp:TextBox ID="txtWorkspaceLocation" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateWorkspace" runat="server" ControlToValidate="txtWorkspaceLocation" Display="Dynamic" ErrorMessage="A workspace is required." /></asp:Panel>
<asp:Panel ID="PanelExePath" runat="server">cm executable <asp:TextBox ID="txtExePath" runat="server" Columns="50" /> <asp:RequiredFieldValidator ID="validateExePath" runat="server" ControlToValidate="txtExePath" Display="Dynamic" ErrorMessage="The cm executable is required." /></asp:Panel>
<asp:Panel ID="PanelBranchOptions" runat="server">
    <asp:RadioButton ID="radAllBranches" runat="server" GroupName="Branches" Text="Monitor all branches" /><br />
    <asp:RadioButton ID="radSpecificBranch" runat="server" GroupName="Branches" Text="Monitor this branch:" /> <asp:TextBox ID="txtSpecifiedBranch" runat="server" />
</asp:Panel>
<asp:Panel ID="PanelUpdateWorkspace" runat="server">
    <asp:CheckBox ID="chkUpdateWorkspace" runat="server" Text="Update the workspace when triggered" />
    <asp:CheckBox ID="chkForceUpdate" runat="server" Text="Force the update" />
</asp:Panel>
