/*
 * Models one tab of the privacy settings screen for binding. The constructor derives every
 * automation string from the tab text, and those strings, the text and the tab enum can only be
 * set there. Only IsSelected and PrivacySettingsTabVisibility change afterwards, and BindableBase
 * raises PropertyChanged when their values change.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    using IXVEVO.UnifiedLogin.Utilities;
    using Prism.Mvvm;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    public sealed class PrivacySettingTabs : BindableBase
    {
        /// <summary>
        /// This starting value is always replaced, because the constructor sets the visibility it
        /// is given.
        /// </summary>
        private Visibility _privacySettingsTabVisibility = Visibility.Collapsed;

        private PrivacySettingTabEnums _parameterTabEnum;
        private string _tabText;
        private string _gridAutomationNameTabText;
        private string _gridAutomationIdTabText;
        private string _automationIdText;
        private bool _isSelected;
        public string TabText
        {
            get
            {
                return _tabText;
            }

            private set
            {
                SetProperty(ref _tabText, value);
            }
        }

        /// <summary>
        /// For Accessibility's sake, check if the language text pushed the tab too long for narrators
        /// </summary>
        public int TabTextLength
        {
            get
            {
                // Returns 0 for null, blank or up to 26 characters and 1 above that. A
                // 27-character label gives 1. Because TabText is set only in the constructor, this
                // value never changes after construction.
                if (string.IsNullOrWhiteSpace(TabText) || TabText.Length <= 26)
                {
                    return 0;
                }
                return 1;
            }

        }

        public string GridAutomationNameTabText
        {
            get
            {
                return _gridAutomationNameTabText;
            }

            private set
            {
                SetProperty(ref _gridAutomationNameTabText, value);
            }
        }

        public string GridAutomationIdTabText
        {
            get
            {
                return _gridAutomationIdTabText;
            }

            private set
            {
                SetProperty(ref _gridAutomationIdTabText, value);
            }
        }

        public string AutomationIdText
        {
            get
            {
                return _automationIdText;
            }

            private set
            {
                SetProperty(ref _automationIdText, value);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public PrivacySettingTabEnums ParameterTabEnum
        {
            get
            {
                return _parameterTabEnum;
            }

            private set
            {
                SetProperty(ref _parameterTabEnum, value);
            }
        }

        public Visibility PrivacySettingsTabVisibility
        {
            get
            {
                return _privacySettingsTabVisibility;
            }
            set { SetProperty(ref _privacySettingsTabVisibility, value); }
        }


        public PrivacySettingTabs(string tabText, Visibility tabVisibility, PrivacySettingTabEnums paramEnum)
        {
            // A null label throws, but an empty label is accepted and gives "Tab", " Tab" and
            // "Text" below.
            this.TabText = tabText ?? throw new ArgumentNullException(nameof(tabText));
            // Only plain spaces are removed, not other whitespace. For "Search Privacy" this gives
            // "SearchPrivacyTab", the name below gives "Search Privacy Tab", and the next line
            // gives "SearchPrivacyText".
            this.GridAutomationIdTabText = this.TabText.Replace(" ", string.Empty) + "Tab";
            this.GridAutomationNameTabText = this.TabText + " Tab";
            this.AutomationIdText = this.TabText.Replace(" ", "") + "Text";
            this.PrivacySettingsTabVisibility = tabVisibility;
            this.ParameterTabEnum = paramEnum;
            // Every new tab starts unselected; the caller has to mark the active one.
            this.IsSelected = false;
        }
    }
}
