<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.ucExcludeFilesControl" %>
<h3>Excluded files</h3>
<asp:TextBox ID="txtExcludeFiles" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /><br />
One pattern a line. <asp:CheckBox ID="chkVerbose" runat="server" Text="Verbose logging" />
