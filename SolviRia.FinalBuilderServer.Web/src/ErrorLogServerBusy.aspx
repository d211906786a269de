<%@ Page Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ErrorLogServerBusy" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>FinalBuilder Server - Log Server Busy</title>
</head>
<body>
    <h1>The log server is busy</h1>
    <p>The log server is busy. Please wait a moment, then <a href="Default.aspx">return to the status page</a>.</p>
</body>
</html>
