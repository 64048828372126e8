/*
 * Pairs an input source with its chosen rename type, as bindable properties.
 */
using Prism.Mvvm;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class InputData : BindableBase
    {
        /// <summary>
        /// The backing fields are public, so assigning them directly skips SetProperty and raises
        /// no change notification.
        /// </summary>
        public InputSourceTypes _inputSource;
        public InputSourceTypes InputSource
        {
            get => _inputSource;
            set => SetProperty(ref _inputSource, value);
        }

        public RenameInputTypes _renameInput;
        public RenameInputTypes RenameInput
        {
            get => _renameInput;
            set => SetProperty(ref _renameInput, value);
        }
    }
}
