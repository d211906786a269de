<%@ Page Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.DownloadLog" %>
<%@ Register TagPrefix="uc" TagName="StaticBuildLog" Src="~/UserControls/ucStaticBuildLog.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Build Log</title>
</head>
<body>
<form id="form1" runat="server">
    <uc:StaticBuildLog ID="StaticLogControl" runat="server" />
</form>
</body>
</html>
