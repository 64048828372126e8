/*
 * Holds a warning bar's text and visibility, with the bar collapsed until a caller shows it.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class InforBarWarningControlViewModel : BindableBase
    {
        private Visibility _inforBarWarningControlVisibility = Visibility.Collapsed;
        public Visibility InforBarWarningControlVisibility
        {
            get => _inforBarWarningControlVisibility;
            set => SetProperty(ref _inforBarWarningControlVisibility, value);
        }

        /// <summary>
        /// WarningText raises no change notification, so it should be set before the view binds to
        /// it.
        /// </summary>
        public string WarningText { get; set; }
        public InforBarWarningControlViewModel()
        {
        }
    }
}
