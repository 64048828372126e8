/*
 * Bindable state for the battery display: a status step, a connection type and a percentage text,
 * each raising change notification through SetProperty.
 */
using IXVEVO.Omen.AccessoryPowerModule.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class BatteryControlViewModel : BindableBase
    {
        private BatteryStatus _currentBatteryStatus;
        private ConnectionType _currentConnectionType;
        private string _currentBatteryLevel;

        public BatteryStatus CurrentBatteryStatus
        {
            get => _currentBatteryStatus;
            set => SetProperty(ref _currentBatteryStatus, value);
        }

        public ConnectionType CurrentConnectionType
        {
            get => _currentConnectionType;
            set => SetProperty(ref _currentConnectionType, value);
        }
        public string CurrentBatteryLevel
        {
            get => _currentBatteryLevel;
            set => SetProperty(ref _currentBatteryLevel, value);
        }

        public BatteryControlViewModel()
        {
            // CurrentBatteryLevel stays null until the first battery update sets it.
            CurrentBatteryStatus = BatteryStatus.Non_Charging_0;
            CurrentConnectionType = ConnectionType.Wireless;
        }
    }
}
