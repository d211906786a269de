#region

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

#endregion

namespace FinalBuilderServer.Notification.Service {
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void AuthenticateCompletedEventHandler(object sender, AuthenticateCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void CreateUserCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetLastProjectErrorCompletedEventHandler(object sender, GetLastProjectErrorCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetProjectNamesCompletedEventHandler(object sender, GetProjectNamesCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetProjectStatusCompletedEventHandler(object sender, GetProjectStatusCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetProjectTriggerLogCompletedEventHandler(object sender, GetProjectTriggerLogCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetProjectVariablesCompletedEventHandler(object sender, GetProjectVariablesCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetProjectsCompletedEventHandler(object sender, GetProjectsCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void HasPermissionCompletedEventHandler(object sender, HasPermissionCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void IsAuthenticatedCompletedEventHandler(object sender, IsAuthenticatedCompletedEventArgs e);

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public enum Permission {
        
        /// <remarks/>
        AssignRoles,
        
        /// <remarks/>
        ModifyProjects,
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        CreateUsers,
        
        /// <remarks/>
        DeleteUsers,
        
        /// <remarks/>
        ModifyUsers,
        
        /// <remarks/>
        CreateRoles,
        
        /// <remarks/>
        DeleteRoles,
        
        /// <remarks/>
        ModifyRoles,
        
        /// <remarks/>
        CreateProjects,
        
        /// <remarks/>
        DeleteProjects,
        
        /// <remarks/>
        DefineVariable,
        
        /// <remarks/>
        UndefineVariable,
        
        /// <remarks/>
        ModifyDefinedVariables,
        
        /// <remarks/>
        ModifyProjectAccess,
        
        /// <remarks/>
        CreateProjectsNotifications,
        
        /// <remarks/>
        DeleteProjectNotifications,
        
        /// <remarks/>
        ModifyProjectNotifications,
        
        /// <remarks/>
        ModifyProjectNotificationTemplates,
        
        /// <remarks/>
        CreateTriggers,
        
        /// <remarks/>
        DeleteTriggers,
        
        /// <remarks/>
        ModifyTriggers,
        
        /// <remarks/>
        CreateConditions,
        
        /// <remarks/>
        DeleteConditions,
        
        /// <remarks/>
        ModifyConditions,
        
        /// <remarks/>
        ClearBuildQueue,
        
        /// <remarks/>
        RemoveBuildQueueItems,
        
        /// <remarks/>
        SuspendProjects,
        
        /// <remarks/>
        ResumeSuspendedProjects,
        
        /// <remarks/>
        UploadProjectFiles,
        
        /// <remarks/>
        DownloadProjectFiles,
        
        /// <remarks/>
        DeleteProjectFiles,
        
        /// <remarks/>
        SetUserResponsibleForFailedProject,
        
        /// <remarks/>
        TakeResponsibilityForFailedProject,
        
        /// <remarks/>
        ViewLicenses,
        
        /// <remarks/>
        RemoveLicenses,
        
        /// <remarks/>
        DownloadLicenses,
        
        /// <remarks/>
        ConfigureSMTP,
        
        /// <remarks/>
        ConfigureAppearance,
        
        /// <remarks/>
        ConfigureGlobalNotificationTemplates,
        
        /// <remarks/>
        ConfigureGlobalProjectSettings,
        
        /// <remarks/>
        ViewOrClearApplicationLog,
        
        /// <remarks/>
        StartProjects,
        
        /// <remarks/>
        StopProjects,

        /// <remarks/>
        DeleteProjectHistory,
    }
    

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public enum ProjectStatus {
        
        /// <remarks/>
        NeverRun,
        
        /// <remarks/>
        Running,
        
        /// <remarks/>
        Failure,
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        ConfigurationError,
        
        /// <remarks/>
        Stopping,
        
        /// <remarks/>
        Terminating,
        
        /// <remarks/>
        Terminated,
        
        /// <remarks/>
        Suspended,
        
        /// <remarks/>
        TimedOut,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void SecureAuthenticateCompletedEventHandler(object sender, SecureAuthenticateCompletedEventArgs e);

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public enum SpecialVariableType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        CurrentBuildID,
        
        /// <remarks/>
        LastBuildSucceeded,
        
        /// <remarks/>
        LastBuildFailed,
        
        /// <remarks/>
        BuildStartedBy,
        
        /// <remarks/>
        TriggerFileNames,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void StartProjectCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void StartProjectWithVariablesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void StopProjectCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void TakeResponsibilityCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UserExistsCompletedEventHandler(object sender, UserExistsCompletedEventArgs e);

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public enum VariablePromptType {
        
        /// <remarks/>
        Text,
        
        /// <remarks/>
        Memo,
        
        /// <remarks/>
        DropDownList,
        
        /// <remarks/>
        CheckBox,
        
        /// <remarks/>
        Password,
        
        /// <remarks/>
        CheckBoxList,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="FinalBuilderServerSoap", Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public partial class FinalBuilderServerService : SoapHttpClientProtocol {

        /// <remarks/>
        [SoapExtensions.EncryptionExtension(Encrypt = SoapExtensions.EncryptMode.Request, Decrypt = SoapExtensions.DecryptMode.Response, Target = SoapExtensions.Target.Method)]
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/SecureAuthenticate", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string SecureAuthenticate(string username, string password) {
            object[] results = this.Invoke("SecureAuthenticate", new object[] {username, password});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/GetLastProjectError", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string GetLastProjectError(string authenticationToken, string name) {
            object[] results = this.Invoke("GetLastProjectError", new object[] {authenticationToken, name});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/StartProject", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void StartProject(string authenticationToken, string name) {
            this.Invoke("StartProject", new object[] {authenticationToken, name});
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/StartProjectWithVariables", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void StartProjectWithVariables(string authenticationToken, string name, string[] variables) {
            this.Invoke("StartProjectWithVariables", new object[] {authenticationToken, name, variables});
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/StopProject", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void StopProject(string authenticationToken, string name) {
            this.Invoke("StopProject", new object[] {authenticationToken, name});
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/GetProjects", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ProjectInformation[] GetProjects(string authenticationToken) {
            object[] results = this.Invoke("GetProjects", new object[] {authenticationToken});
            return ((ProjectInformation[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/GetProjectVariables", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public VariableDef[] GetProjectVariables(string authenticationToken, string projectName) {
            object[] results = this.Invoke("GetProjectVariables", new object[] {authenticationToken, projectName});
            return ((VariableDef[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/HasPermission", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public bool HasPermission(string authenticationToken, Permission permission) {
            object[] results = this.Invoke("HasPermission", new object[] {authenticationToken, permission});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/IsAuthenticated", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public bool IsAuthenticated(string authenticationToken) {
            object[] results = this.Invoke("IsAuthenticated", new object[] {authenticationToken});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://buildserver.example/FinalBuilderServer/Services/TakeResponsibility", RequestNamespace="http://buildserver.example/FinalBuilderServer/Services", ResponseNamespace="http://buildserver.example/FinalBuilderServer/Services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void TakeResponsibility(string authenticationToken, string projectName, string comment) {
            this.Invoke("TakeResponsibility", new object[] {authenticationToken, projectName, comment});
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class AuthenticateCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal AuthenticateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class SecureAuthenticateCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal SecureAuthenticateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetLastProjectErrorCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetLastProjectErrorCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetProjectNamesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetProjectNamesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetProjectStatusCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetProjectStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public ProjectStatus Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProjectStatus)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetProjectTriggerLogCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetProjectTriggerLogCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetProjectVariablesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetProjectVariablesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public VariableDef[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((VariableDef[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class GetProjectsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetProjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public ProjectInformation[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProjectInformation[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class HasPermissionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal HasPermissionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class IsAuthenticatedCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal IsAuthenticatedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public partial class UserExistsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal UserExistsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public partial class ProjectInformation {
        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        public string Group { get; set; }

        /// <remarks/>
        public bool IsQueued { get; set; }

        /// <remarks/>
        public bool IsSuspended { get; set; }

        /// <remarks/>
        public string LatestBuildStartedBy { get; set; }

        /// <remarks/>
        public ProjectStatus Status { get; set; }

        /// <remarks/>
        public string LatestStatusMessage { get; set; }

        /// <remarks/>
        public string ResponsibleUserName { get; set; }

        /// <remarks/>
        public string ResponsibleUserComment { get; set; }

        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public Nullable<DateTime> QueuedStartTime { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public partial class VariableDef {
        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        public string Value { get; set; }

        /// <remarks/>
        public bool IsActive { get; set; }

        /// <remarks/>
        public VariablePrompt Prompt { get; set; }

        /// <remarks/>
        public SpecialVariableType SpecialVariable { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [XmlTypeAttribute(Namespace="http://buildserver.example/FinalBuilderServer/Services")]
    public partial class VariablePrompt {
        /// <remarks/>
        public VariablePromptType PromptType { get; set; }

        /// <remarks/>
        public string Values { get; set; }
    }
}
