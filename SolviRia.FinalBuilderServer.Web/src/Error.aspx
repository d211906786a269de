<%@ Page Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Error" %>
<!DOCTYPE html>
<html>
<head id="HeadError" runat="server">
    <title>FinalBuilder Server - Error</title>
    <script type="text/javascript">
        function ToggleTrace(spanId, linkId) {
            document.getElementById(spanId).style.display = 'block';
            document.getElementById(linkId).style.display = 'none';
        }
    </script>
</head>
<body>
<form id="formError" runat="server">
    <asp:Image ID="ImageLogo" runat="server" ImageUrl="~/Images/Logo.gif" AlternateText="FinalBuilder Server" />
    <asp:HyperLink ID="HyperLinkStatus" runat="server" NavigateUrl="~/Default.aspx"><asp:Image ID="ImageHelp" runat="server" ImageUrl="~/Images/Help.gif" />Back to the status page</asp:HyperLink>
    <h1><asp:Label ID="lblError" runat="server" /></h1>
    <p><asp:Label ID="lblDetails" runat="server" /></p>
    <p id="ParagraphInnerException" runat="server">Inner exception: <asp:Label ID="lblInnerException" runat="server" /></p>
    <p>
        <asp:ImageButton ID="ImageEmailImage" runat="server" ImageUrl="~/Images/Email.gif" OnClick="LinkButtonEmail_Click" />
        <asp:LinkButton ID="LinkButtonEmail" runat="server" Text="E-mail a bug report" OnClick="LinkButtonEmail_Click" />
        <asp:ImageButton ID="ImageSaveImage" runat="server" ImageUrl="~/Images/Save.gif" OnClick="LinkButtonSave_Click" />
        <asp:LinkButton ID="LinkButtonSave" runat="server" Text="Save the bug report" OnClick="LinkButtonSave_Click" />
        <asp:Label ID="LabelError" runat="server" Visible="false" ForeColor="Red" />
    </p>
    <asp:LinkButton ID="LinkButtonShowStackTrace" runat="server" Text="Show the stack trace" />
    <span id="SpanStackTrace" runat="server" style="display: none"></span>
</form>
</body>
</html>
