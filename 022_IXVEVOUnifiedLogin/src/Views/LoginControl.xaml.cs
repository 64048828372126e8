/*
 * Code-behind for the login modal host, which moves from one modal view to the next through
 * storyboard Completed events. When the login modal fades out, the transition or error view shows;
 * when the transition fades out, the progress or error view shows; when progress fades out, the
 * view model closes the modal. ClientConfig forwards to the view model.
 */
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Events;
using System;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
        /// <summary>
        /// Interaction logic for LoginControl.xaml
        /// </summary>
        public partial class LoginControl : UserControl
        {
            private LoginControlViewModel _vm;

            public BaseOAuthClient ClientConfig
            {
                get
                {
                    return _vm.ClientConfig;
                }
                set
                {
                    _vm.ClientConfig = value;
                }
            }

            public LoginControl()
            {
                InitializeComponent();
                // The view model is taken from RootGrid's DataContext once InitializeComponent has
                // built the XAML, and it is read only this once.
                _vm = RootGrid.DataContext as LoginControlViewModel;
            }

            private void TransitionOutOfLoginModal_Completed(object sender, EventArgs e)
            {
                // Getting if webchat is enabled
                var store = new Utilities.CommonStore();
                // When WeChat in China uses WebView2, the sequence stops here, so no transition,
                // error or progress view is shown.
                if (store.IsWeChatEnabled && store.IsInChina && store.IsWELVAVELWeChatWebView2Enabled)
                {
                    Utilities.Log.Info("Skipping Transition due to Wechat WebView2 on Log out");
                    return;
                }

                // Moves on only if the login view has been hidden; an error raised during login
                // sends it to the error view instead.
                if (!_vm.IsLoginModalViewShowing)
                {
                    if (_vm.IsErrorThrown)
                    {
                        _vm.IsErrorModalViewShowing = true;
                    }
                    else
                    {
                        _vm.IsTransitionModalViewShowing = true;
                    }
                }
            }
            private void TransitionOutOfTransitionModal_Completed(object sender, EventArgs e)
            {
                if (_vm.IsErrorThrown)
                {
                    _vm.IsErrorModalViewShowing = true;
                }
                else
                {
                    _vm.IsProgressModalViewShowing = true;
                }
            }

            private void TransitionOutOfProgressModal_Completed(object sender, EventArgs e)
            {
                _vm.CloseModal();
            }
        }
}
