/*
 * Describes one screen for binding: its InputData plus the display strings for the source name,
 * the rename label and the rename icon.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class ScreenData : BindableBase
    {
        /// <summary>
        /// Replacing InputData notifies here, but changes inside the InputData notify only on that
        /// object.
        /// </summary>
        public InputData _inputData;
        public InputData InputData
        {
            get => _inputData;
            set => SetProperty(ref _inputData, value);
        }

        public string _inputSourceName;
        public string InputSourceName
        {
            get => _inputSourceName;
            set => SetProperty(ref _inputSourceName, value);
        }

        public string _renameInputName;
        public string RenameInputName
        {
            get => _renameInputName;
            set => SetProperty(ref _renameInputName, value);
        }

        public string _renameInputIcon;
        public string RenameInputIcon
        {
            get => _renameInputIcon;
            set => SetProperty(ref _renameInputIcon, value);
        }
    }
}
