/*
 * Backs a BIOS overclocking page by pulling a title item, action buttons, a restart dialog and two
 * sets of core-slider groups from the injected model. It then keeps the buttons and sliders in
 * step with events and layout changes. A global overclocking event enables or disables the Apply,
 * Discard and Reset buttons. A grid-size command rescales every slider, storing the width as text
 * in a menu item's name. The core dictionaries on IntelOCUtility are read only once, in the
 * constructor.
 */
using System.Windows;
using Prism.Commands;
using IXVEVO.Omen.OverclockingModule.Models;
using Prism.Events;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Linq;
using static IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions;
using IXVEVO.Omen.Core.Common.IntelSDK;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public class OverclockingBIOSControlViewModel
    {
        public bool BIOSOCPageVisible { get; set; }
        public IMenuItem OCTuneyourOMEN { get; set; }

        public ObservableCollection<IMenuItem> OCButtonCollection { get; set; }
        public ObservableCollection<ActiveCoreSliderGroup> OCActiveCoreGroupCollection { get; set; }
        public ObservableCollection<ActiveCoreSliderGroup> OCEfficientCoreGroupCollection { get; set; }

        public bool FirstRedDotVisible { get; set; }
        public DelegateCommand<SizeChangedEventArgs> GridSizeChanged { get; set; }

        public CommonConfirmDialogViewModel RestartConfirmVM { get; set; }
        public OverclockingBIOSControlViewModel(IOverclockingModel intelModel)
        {
            this.LogInfo("Ctor", ".ctor");
            // The subscription is made before OCButtonCollection is assigned below, and the
            // handler reads that collection, so events are expected only after construction
            // finishes.
            OverclockingIntelEvent<OCEvtStruct>.Instance.Subscribe(OnOverclockingModel);
            OCTuneyourOMEN = intelModel.GetFixedMenuItem(false,
                Properties.Resources.Text_Tune_your_OMEN,
                intelModel.GetBaseDescStyle(
                        new Thickness(0, 0, 30, 0),
                        Application.Current.Resources["HighContrast_Text_Grey90C"] as System.Windows.Media.SolidColorBrush,
                        24,
                        TextAlignment.Center,
                        Double.NaN,
                        VerticalAlignment.Center,
                        HorizontalAlignment.Center),
                true, true, true, "", "", "");

            OCButtonCollection = intelModel.GetOCButtonCollection();
            // The same model call builds slider groups for both core kinds, each from its own
            // dictionary.
            OCActiveCoreGroupCollection = intelModel.GetOCActiveCores(IntelOCUtility.Instance.ActiveCoreDictionary);
            OCEfficientCoreGroupCollection = intelModel.GetOCActiveCores(IntelOCUtility.Instance.EfficientCoreDictionary);
            GridSizeChanged = new DelegateCommand<SizeChangedEventArgs>(OneGridSizeChanged);

            BIOSOCPageVisible = true;

            RestartConfirmVM = intelModel.GetCommonRestartVM();
         
            this.LogInfo("Ctor End", ".ctor");
        }

        /// <summary>
        /// Buttons are located by their localized caption via List.Find; if a caption is missing,
        /// Find returns null and the assignment throws. ocEvtData must hold a boxed bool, or the
        /// cast throws InvalidCastException.
        /// </summary>
        private void OnOverclockingModel(OCEvtStruct obj)
        {
            switch (obj.ocEvtEnum)
            {
                // Apply and Discard events both set the Apply and Discard buttons together to the
                // same value, so those two buttons are always enabled or disabled as a pair.
                case OCEvtEnum.ButtonApplyClick:
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Properties.Resources.Text_Apply)).MenuEnabled =  (bool)obj.ocEvtData;
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Properties.Resources.Text_Discard_change)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.ButtonDiscardChangeClick:
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Properties.Resources.Text_Apply)).MenuEnabled = (bool)obj.ocEvtData;
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Properties.Resources.Text_Discard_change)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.ButtonResetDefaultClick:
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Properties.Resources.Text_Reset_defaults)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                // Any other event kind is ignored.
                default:
                    return;
            }
        }

        /// <summary>
        /// Both collections are sized from the same new grid width.
        /// </summary>
        private void OneGridSizeChanged(SizeChangedEventArgs obj)
        {
            SetActiveCoresSliderWidth(obj.NewSize.Width, OCActiveCoreGroupCollection);
            SetActiveCoresSliderWidth(obj.NewSize.Width, OCEfficientCoreGroupCollection);
        }
        
        private void SetActiveCoresSliderWidth(double newWidth, ObservableCollection<ActiveCoreSliderGroup> oCActiveCoreGroupCollection)
        {
            // Declared outside the loop, so a group whose mode matches neither case reuses the
            // width set for the group before it.
            string setSliderWidth = string.Empty;
            foreach (var oneGroup in oCActiveCoreGroupCollection)
            {
                switch (oneGroup.ActMode)
                {
                    case ActiveCoreUIEnum.OneGroupMode:
                        // One-group mode gives each slider a quarter of the width and multi-group
                        // mode a fifth. For example, a width of 1000 gives "250" or "200".
                        setSliderWidth = (newWidth / 4d).ToString(OverclockingIntelConsts.MathCultureInfo);
                        break;
                    case ActiveCoreUIEnum.MultiGroupMode:
                        setSliderWidth = (newWidth / 5d).ToString(OverclockingIntelConsts.MathCultureInfo);
                        break;
                }
                foreach (var oneSlide in oneGroup.OCActiveCoreCollection)
                {
                    // The width is stored as a string in MenuName, formatted with the module's
                    // fixed culture so the decimal separator does not depend on the user's locale.
                    oneSlide.SliderWidth.MenuName = setSliderWidth;
                }
            }
        }
    }
}
