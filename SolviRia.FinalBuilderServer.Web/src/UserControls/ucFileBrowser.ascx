<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucFileBrowser" %>
<asp:Panel ID="PanelContainer" runat="server" Height="240px" Width="480px" ScrollBars="Auto" BorderWidth="1px" BorderColor="Silver">
    <asp:TreeView ID="TreeViewFiles" runat="server" PopulateNodesFromClient="false" OnTreeNodePopulate="TreeViewFiles_TreeNodePopulate" />
</asp:Panel>
<div>File: <asp:TextBox ID="TextBoxSelectedPath" runat="server" Columns="60" /></div>
