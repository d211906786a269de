<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucDynamicBuildLog" %>
<asp:TreeView ID="TreeViewBuildLog" runat="server" EnableViewState="false" OnTreeNodePopulate="TreeViewBuildLog_TreeNodePopulate" />
