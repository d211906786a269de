<%@ Page Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ErrorCommunications" %>
<!DOCTYPE html>
<html>
<head id="HeadError" runat="server">
    <title>FinalBuilder Server - Communication Error</title>
</head>
<body>
<form id="formError" runat="server">
    <asp:Image ID="ImageLogo" runat="server" ImageUrl="~/Images/Logo.gif" AlternateText="FinalBuilder Server" />
    <asp:HyperLink ID="HyperLinkStatus" runat="server" NavigateUrl="~/Default.aspx"><asp:Image ID="ImageHelp" runat="server" ImageUrl="~/Images/Help.gif" />Back to the status page</asp:HyperLink>
    <h1>A server could not be reached</h1>
    <asp:Panel ID="PanelBuildServerUnavailable" runat="server" Visible="false">The build server is not available.</asp:Panel>
    <asp:Panel ID="PanelManagementServerUnavailable" runat="server" Visible="false">The management server is not available.</asp:Panel>
    <asp:Panel ID="PanelLogServerUnavailable" runat="server" Visible="false">The log server is not available.</asp:Panel>
    <asp:HyperLink ID="HyperLinkShowAdditionalContent" runat="server" NavigateUrl="#" Text="Show additional information" />
    <div id="DivAdditionalContent" runat="server" style="display: none">
        <asp:Label ID="LabelAdditionalInformation" runat="server" />
    </div>
</form>
</body>
</html>
