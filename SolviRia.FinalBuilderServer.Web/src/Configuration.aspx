<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Configuration" Title="FinalBuilder Server - Configuration" %>
<%@ Register TagPrefix="uc" TagName="OptionalTextBox" Src="~/UserControls/ucOptionalTextBox.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Configuration</h1>
    <fbs:SecurePanel ID="SecurePanelSMTPConfiguration" runat="server" Permissions="ConfigureSMTP">
        <h2>E-mail</h2>
        <table>
            <tr><td>Sender address:</td><td><asp:TextBox ID="TextBoxEmailAddress" runat="server" /> <asp:Label ID="LabelEmailAddressTip" runat="server" CssClass="HintText" Text="The address mail from the server is sent from." /></td></tr>
            <tr><td>SMTP server:</td><td><asp:TextBox ID="TextBoxSMTPServer" runat="server" /> <asp:Label ID="LabelSMPTServerTip" runat="server" CssClass="HintText" Text="Host name or address of the mail server." /></td></tr>
            <tr><td>SMTP port:</td><td><asp:TextBox ID="TextBoxSMTPPort" runat="server" Columns="6" />
                <asp:RangeValidator ID="RangeValidatorSMTPPort" runat="server" ControlToValidate="TextBoxSMTPPort" Type="Integer" MinimumValue="0" MaximumValue="65535" ErrorMessage="The port must be a number between 0 and 65535." Display="Dynamic" />
                <asp:Label ID="LabelSMTPPortTip" runat="server" CssClass="HintText" Text="Usually 25." /></td></tr>
            <tr><td>Use SSL:</td><td><asp:CheckBox ID="CheckBoxEnableSSL" runat="server" /> <asp:Label ID="LabelSSLTip" runat="server" CssClass="HintText" Text="Connect to the mail server over SSL." /></td></tr>
            <tr><td>Skip certificate check:</td><td><asp:CheckBox ID="CheckBoxDisableCertValidation" runat="server" /> <asp:Label ID="Label1" runat="server" CssClass="HintText" Text="Accept the mail server's certificate without validating it." /></td></tr>
            <tr><td>SMTP username:</td><td><asp:TextBox ID="TextBoxSMTPUsername" runat="server" /> <asp:Label ID="LabelSMTPUsernameTip" runat="server" CssClass="HintText" Text="Leave empty when the server needs no log on." /></td></tr>
            <tr><td>SMTP password:</td><td><asp:TextBox ID="TextBoxSMTPPassword" runat="server" TextMode="Password" /></td></tr>
        </table>
    </fbs:SecurePanel>
    <fbs:SecurePanel ID="SecurePanelAppearance" runat="server" Permissions="ConfigureAppearance">
        <h2>Appearance</h2>
        <table>
            <tr><td>Message:</td><td><asp:TextBox ID="TextBoxMessage" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /> <asp:Label ID="LabelMessageTip" runat="server" CssClass="HintText" Text="Shown to every user on the status page." /></td></tr>
            <tr><td>Logo:</td><td><asp:DropDownList ID="DropDownListImages" runat="server" /> <asp:Label ID="LabelLogo" runat="server" CssClass="HintText" Text="Shown beside the product logo." />
                <asp:Label ID="LabelLogoLocation" runat="server" CssClass="HintText" Text="Logos are read from the site's Images/Logos folder." /></td></tr>
            <tr><td>Default view:</td><td><asp:DropDownList ID="DropDownListViews" runat="server" /> <asp:Label ID="LabelViews" runat="server" CssClass="HintText" Text="The status page's view for users who have not chosen one." /></td></tr>
            <tr><td>Default grouping:</td><td><asp:DropDownList ID="DropDownListGrouping" runat="server" /> <asp:Label ID="LabelGroup" runat="server" CssClass="HintText" Text="How projects are grouped by default." /></td></tr>
        </table>
    </fbs:SecurePanel>
    <fbs:SecurePanel ID="SecurePanelGlobalProject" runat="server" Permissions="ConfigureGlobalProjectSettings">
        <h2>Projects</h2>
        <table>
            <tr><td>Hide logs from guests:</td><td><asp:CheckBox ID="CheckBoxHideLogForAnonymous" runat="server" /></td></tr>
            <tr><td>Impersonate user:</td><td><asp:TextBox ID="TextBoxImpersonationUsername" runat="server" /> <asp:Label ID="LabelImpersonationUsername" runat="server" CssClass="HintText" Text="Domain\User that builds run as; empty runs them as the service's account." /></td></tr>
            <tr><td>Impersonation password:</td><td><uc:OptionalTextBox ID="OptionalTextBoxPassword" runat="server" Title="Set the password" IsPassword="true" /></td></tr>
            <tr><td>Concurrent builds:</td><td><asp:TextBox ID="TextBoxConcurrentBuilds" runat="server" Columns="4" />
                <asp:RangeValidator ID="RangeValidatorConcurrentBuilds" runat="server" ControlToValidate="TextBoxConcurrentBuilds" Type="Integer" MinimumValue="0" MaximumValue="999" ErrorMessage="The maximum number of concurrent builds must be a number between 0 - 999." Display="Dynamic" />
                <asp:Label ID="LabelConcurrentBuildsHint" runat="server" CssClass="HintText" Text="0 allows any number." /></td></tr>
            <tr><td>Polling interval:</td><td><asp:TextBox ID="TextBoxPollingInterval" runat="server" Columns="4" /> <asp:Label ID="LabelPollingIntervalHint" runat="server" CssClass="HintText" Text="Milliseconds between trigger checks for new projects." /></td></tr>
        </table>
    </fbs:SecurePanel>
    <asp:Label ID="LabelError" runat="server" ForeColor="Red" />
    <div>
        <asp:Button ID="ButtonSaveOptions" runat="server" Text="Save" OnClick="ButtonSaveOptions_Click" />
        <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" CausesValidation="false" />
    </div>
</asp:Content>
