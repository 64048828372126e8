/*
 * Sets up the colour picker shown for static light sync mode: a vertical picker built with the
 * lightSyncStatic prefix, an 18-unit basic border height and red as its starting colour. Colour
 * changes reported through ColorChangedEvent are written to the console.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.LightSync;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LightSyncModule.Models;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace IXVEVO.Omen.LightSyncModule.ViewModels
{
    public class StaticModeControlViewModel : BindableBase
    {

        #region Private Fields

        private StaticColorPickerViewModel _colorPickerVM;
        /// <summary>
        /// Prefix passed to the picker's constructor together with the vertical orientation.
        /// </summary>
        private const string GroupNamePrefix = "lightSyncStatic";

        #endregion

        #region Public Properties

        public StaticColorPickerViewModel ColorPickerVM
        {
            get { return _colorPickerVM; }
            set { SetProperty(ref _colorPickerVM, value); }
        }



        #endregion


        public StaticModeControlViewModel(ILightSyncControlModel lightSyncControlModel)
        {
            ColorPickerVM = new StaticColorPickerViewModel(GroupNamePrefix, Orientation.Vertical);
            ColorPickerVM.BasicBorderHeight = 18;
            ColorPickerVM.UpdateColorPickerValue(Brushes.Red);
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;
        }

        private void ColorPickerVM_ColorChangedEvent(SolidColorBrush brush)
        {
            // SolidColorBrush.ToString gives the colour as a hex string. Only that string is
            // logged, and no lighting change is applied here.
            Console.WriteLine($"Light sync static mode selected color change: {brush.ToString()}");
        }
    }
}
