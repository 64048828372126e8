/*
 * Holds the monitor loop's poll interval in milliseconds and the HKLM registry path and value name
 * that hold the booster mode.
 */
namespace IXVEVO.Omen.Background.NetworkBooster
{
  public  class NetworkBoosterConstants
    {
        public const int zero = 0;
        public const int one = 1;
        public const int three = 3;        
        public const int SleepTime = 1000;

        public const string BoosterModeKey = "Mode";
        public const string NBRegPath = @"SOFTWARE\IXVEVO\VALVARA Ally\Network";
    }
}
