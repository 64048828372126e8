/*
 * Supplies the XMP memory panel with a description, a learn-more button and a collection of mode
 * buttons, all produced by the model. When the model reports no XMP service through WMI, the
 * constructor stops early and all three stay null. Unlike the slider and chart view models, it
 * does not implement IOverclockingViewModel and offers no initialization check.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public class OverclockingMemoryControlViewModel : BindableBase
    {
        private IMenuItem xmpDesc;
        private IMenuItem xmpBtnLearnMore;
        private ObservableCollection<XMPModeButton> xmpModeCollection;
        private IOverclockingModel _intelModel;
        public OverclockingMemoryControlViewModel(IOverclockingModel intelModel)
        {
            _intelModel = intelModel;
            if (!_intelModel.GetXMPServiceFromWMI())
            {
                return;
            }
            // Each value is assigned through its property, so each raises a change notification.
            // The description uses size-24 centered text with an 80 top margin and the
            // HighContrast_Text_Grey90C brush, which is null if that resource is not a
            // SolidColorBrush.
            XMPDesc = _intelModel.GetFixedMenuItem(false, Resources.Text_XMP_Desc, _intelModel.GetBaseDescStyle(new Thickness(0, 80, 0, 0),
                                               Application.Current.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush,
                                               24, TextAlignment.Center, double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center)
                                               , true, true, true);
            XMPBtnLearnMore = _intelModel.GetXMPBtnLearnMore();
            XMPModeCollection = _intelModel.GetXMPModeCollection();
        }
        public IMenuItem XMPDesc
        {
            get { return xmpDesc; }
            set { this.SetProperty(ref xmpDesc, value, nameof(XMPDesc)); }
        }

        public IMenuItem XMPBtnLearnMore
        {
            get { return xmpBtnLearnMore; }
            set { this.SetProperty(ref xmpBtnLearnMore, value, nameof(XMPBtnLearnMore)); }
        }

        public ObservableCollection<XMPModeButton> XMPModeCollection
        {
            get { return xmpModeCollection; }
            set { this.SetProperty(ref xmpModeCollection, value, nameof(XMPModeCollection)); }
        }


    }
}
