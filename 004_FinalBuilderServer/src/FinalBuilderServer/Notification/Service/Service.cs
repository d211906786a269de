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
    [XmlTypeAttribute(Namespace="http://www.finalbuilder.com/FinalBuilderServer/Services")]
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
    [XmlTypeAttribute(Namespace="http://www.finalbuilder.com/FinalBuilderServer/Services")]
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
    [XmlTypeAttribute(Namespace="http://www.finalbuilder.com/FinalBuilderServer/Services")]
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
    [XmlTypeAttribute(Namespace="http://www.finalbuilder.com/FinalBuilderServer/Services")]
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
}
