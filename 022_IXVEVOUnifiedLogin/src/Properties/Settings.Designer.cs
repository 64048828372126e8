namespace IXVEVO.UnifiedLogin.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://directory.stg.login.example")]
        public string DevLoginHostUrl
        {
            get
            {
                return ((string)(this["DevLoginHostUrl"]));
            }
            set
            {
                this["DevLoginHostUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://directory.login.example")]
        public string LoginHostUrl
        {
            get
            {
                return ((string)(this["LoginHostUrl"]));
            }
            set
            {
                this["LoginHostUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://sandbox.stream-pipeline.example")]
        public string DevHostUrl
        {
            get
            {
                return ((string)(this["DevHostUrl"]));
            }
            set
            {
                this["DevHostUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://staging.stream-service.example")]
        public string StagingHostUrl
        {
            get
            {
                return ((string)(this["StagingHostUrl"]));
            }
            set
            {
                this["StagingHostUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("email+profile+offline_access+openid+user.profile.write+user.profile.username+user." +
            "profile.read")]
        public string Scope
        {
            get
            {
                return ((string)(this["Scope"]));
            }
            set
            {
                this["Scope"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.stream-service.example")]
        public string HostUrl
        {
            get
            {
                return ((string)(this["HostUrl"]));
            }
            set
            {
                this["HostUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://token-exchange.itg.cloud.example")]
        public string DevOneCloudTokenExchangeUrl
        {
            get
            {
                return ((string)(this["DevOneCloudTokenExchangeUrl"]));
            }
            set
            {
                this["DevOneCloudTokenExchangeUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://token-exchange.stg.cloud.example")]
        public string StgOneCloudTokenExchangeUrl
        {
            get
            {
                return ((string)(this["StgOneCloudTokenExchangeUrl"]));
            }
            set
            {
                this["StgOneCloudTokenExchangeUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://token-exchange.cloud.example")]
        public string ProdOneCloudTokenExchangeUrl
        {
            get
            {
                return ((string)(this["ProdOneCloudTokenExchangeUrl"]));
            }
            set
            {
                this["ProdOneCloudTokenExchangeUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://oauth.cloud.example/oauth2/v1")]
        public string ProdOCLoginUrl
        {
            get
            {
                return ((string)(this["ProdOCLoginUrl"]));
            }
            set
            {
                this["ProdOCLoginUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://oauth.stg.cloud.example/oauth2/v1")]
        public string StageOCLoginUrl
        {
            get
            {
                return ((string)(this["StageOCLoginUrl"]));
            }
            set
            {
                this["StageOCLoginUrl"] = value;
            }
        }
    }
}
