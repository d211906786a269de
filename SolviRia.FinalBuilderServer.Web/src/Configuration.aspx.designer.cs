namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Configuration
    {
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelSMTPConfiguration;
        protected global::System.Web.UI.WebControls.TextBox TextBoxEmailAddress;
        protected global::System.Web.UI.WebControls.Label LabelEmailAddressTip;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSMTPServer;
        protected global::System.Web.UI.WebControls.Label LabelSMPTServerTip;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSMTPPort;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidatorSMTPPort;
        protected global::System.Web.UI.WebControls.Label LabelSMTPPortTip;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxEnableSSL;
        protected global::System.Web.UI.WebControls.Label LabelSSLTip;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxDisableCertValidation;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSMTPUsername;
        protected global::System.Web.UI.WebControls.Label LabelSMTPUsernameTip;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSMTPPassword;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelAppearance;
        protected global::System.Web.UI.WebControls.TextBox TextBoxMessage;
        protected global::System.Web.UI.WebControls.Label LabelMessageTip;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListImages;
        protected global::System.Web.UI.WebControls.Label LabelLogo;
        protected global::System.Web.UI.WebControls.Label LabelLogoLocation;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListViews;
        protected global::System.Web.UI.WebControls.Label LabelViews;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListGrouping;
        protected global::System.Web.UI.WebControls.Label LabelGroup;
        protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelGlobalProject;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxHideLogForAnonymous;
        protected global::System.Web.UI.WebControls.TextBox TextBoxImpersonationUsername;
        protected global::System.Web.UI.WebControls.Label LabelImpersonationUsername;
        protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucOptionalTextBox OptionalTextBoxPassword;
        protected global::System.Web.UI.WebControls.TextBox TextBoxConcurrentBuilds;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidatorConcurrentBuilds;
        protected global::System.Web.UI.WebControls.Label LabelConcurrentBuildsHint;
        protected global::System.Web.UI.WebControls.TextBox TextBoxPollingInterval;
        protected global::System.Web.UI.WebControls.Label LabelPollingIntervalHint;
        protected global::System.Web.UI.WebControls.Label LabelError;
        protected global::System.Web.UI.WebControls.Button ButtonSaveOptions;
        protected global::System.Web.UI.WebControls.Button ButtonCancel;
    }
}
