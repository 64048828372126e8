/*
 * Supplies shared bindable state for settings view models: visibility flags that UpdateAppearance
 * switches between the regular and the compact Drx shell looks, a reset command whose action is a
 * virtual hook, and a builder for a one-item reset button collection. Subclasses override
 * ResetToDefault to do the actual reset, because the base version does nothing and the command
 * does nothing unless a subclass fills it in.
 */
using IXVEVO.Omen.DraxSettingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Common;

namespace IXVEVO.Omen.DraxSettingModule.ViewModels
{
    public class DraxSettingBaseViewModel : BindableBase
    {
        #region Fields
        private Visibility _grayBarVisibility;
        private bool _resetToDefaultEnable;
        private bool _miniViewVisible;
        private bool _mainViewVisible;
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        #endregion
        #region Properties
        public Visibility GrayBarVisibility
        {
            get { return this._grayBarVisibility; }
            set { this.SetProperty(ref this._grayBarVisibility, value); }
        }
        
        public bool ResetToDefaultEnable
        {
            get { return _resetToDefaultEnable; }
            set { this.SetProperty(ref _resetToDefaultEnable, value); }
        }

        public bool MiniViewVisible
        {
            get { return _miniViewVisible; }
            set { this.SetProperty(ref _miniViewVisible, value); }
        }

        public bool MainViewVisible
        {
            get { return _mainViewVisible; }
            set { this.SetProperty(ref _mainViewVisible, value); }
        }

        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set { this.SetProperty(ref _commonButtonCollection, value); }
        }

        /// <summary>
        /// Created on first read and then reused, so every reset button built by GetResetButton
        /// holds this same command instance.
        /// </summary>
        private DelegateCommand<string> _resetToDefaultCommand;
        public DelegateCommand<string> ResetToDefaultCommand
        {
            get { return _resetToDefaultCommand ?? (_resetToDefaultCommand = new DelegateCommand<string>(ResetToDefault)); }
        }
        #endregion
        #region Function
        public virtual void ResetToDefault(string obj)
        {
        }

        /// <summary>
        /// The Regular look hides the gray bar and shows the main view, while Drx does the reverse.
        /// Any other enum value falls through the switch and leaves all three properties as they
        /// were.
        /// </summary>
        public virtual void UpdateAppearance(ShellAppearanceEnum appearance)
        {
            switch (appearance)
            {
                case ShellAppearanceEnum.Regular:
                    GrayBarVisibility = Visibility.Collapsed;
                    MiniViewVisible = false;
                    MainViewVisible = true;
                    break;
                case ShellAppearanceEnum.Drx:
                    GrayBarVisibility = Visibility.Visible;
                    MiniViewVisible = true;
                    MainViewVisible = false;
                    break;
            }
        }
        /// <summary>
        /// Builds a new collection on each call, holding a single reset item whose MenuData carries
        /// the Reset action name as a string. The item starts disabled, and nothing in this method
        /// enables it.
        /// </summary>
        public ObservableCollection<IMenuItem> GetResetButton()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_RestToDefault,
                    MenuCommand = ResetToDefaultCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Reset.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/MiniCommonButtons/Reset.png"
                }
            };
        }
        #endregion
    }
}
