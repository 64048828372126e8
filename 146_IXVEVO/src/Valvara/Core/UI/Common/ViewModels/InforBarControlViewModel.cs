/*
 * Holds the display state for an info bar: which parts are shown, its style, its header
 * background, a call-to-action button and a close command. The constructor sets a warning-styled
 * multi-layer bar with every part shown and a button labelled with the close text. The bar itself
 * starts collapsed, so a caller must set InforBarControlVisibility to Visible. The close command
 * only collapses it again.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class InforBarControlViewModel : BindableBase
    {
        /// <summary>
        /// The bar is hidden until a caller shows it.
        /// </summary>
        private Visibility _inforBarControlVisibility = Visibility.Collapsed;

        private bool _isCTAButtonVisible;

        private bool _isCloseImageVisible;

        private bool _isHeaderImageVisible;

        private bool _isHeaderTextVisible;
        private InforBarViewStyles _iInforbarView;

        private HeaderBackgroundTypes headerBackgroundType;

        public bool IsCTAButtonVisible
        {
            get => _isCTAButtonVisible;
            set => SetProperty(ref _isCTAButtonVisible, value);
        }

        public bool IsCloseImageVisible
        {
            get => _isCloseImageVisible;
            set => SetProperty(ref _isCloseImageVisible, value);
        }

        public bool IsHeaderImageVisible
        {
            get => _isHeaderImageVisible;
            set => SetProperty(ref _isHeaderImageVisible, value);
        }

        public bool IsHeaderTextVisible
        {
            get => _isHeaderTextVisible;
            set => SetProperty(ref _isHeaderTextVisible, value);
        }

        public Visibility InforBarControlVisibility
        {
            get => _inforBarControlVisibility;
            set => SetProperty(ref _inforBarControlVisibility, value);
        }

        public InforBarViewStyles InforbarView
        {
            get => _iInforbarView;
            set => SetProperty(ref _iInforbarView, value);
        }

        public HeaderBackgroundTypes HeaderBackgroundType
        {
            get => headerBackgroundType;
            set => SetProperty(ref headerBackgroundType, value);
        }

        /// <summary>
        /// CTAButton, CloseWarningCommand and WarningText are plain auto-properties that raise no
        /// change notification. They should be set before the view reads them.
        /// </summary>
        public IMenuItem CTAButton { get; set; }
        
        public DelegateCommand CloseWarningCommand { get; set; }

        public string WarningText { get; set; }
        
        public InforBarControlViewModel()
        {
            InforbarView = InforBarViewStyles.MultiLayer;
            HeaderBackgroundType = HeaderBackgroundTypes.Warning;
            IsCloseImageVisible = true;
            IsCTAButtonVisible = true;
            IsHeaderImageVisible = true;
            IsHeaderTextVisible = true;
            // Only MenuName and MenuData are set here, so the button runs no command until a
            // caller assigns one.
            CTAButton = new MenuItem
            {
                MenuName = Resources.Text_Close,
                MenuData = Resources.Text_Close
            };
            CloseWarningCommand = new DelegateCommand(OnInforBarCloseImageClick);
        }

        /// <summary>
        /// Closing only hides the bar, so setting the visibility back to Visible shows it again
        /// with its text and settings unchanged.
        /// </summary>
        private void OnInforBarCloseImageClick()
        {
            InforBarControlVisibility = Visibility.Collapsed;
        }
    }
}
