/*
 * Sends a low-battery toast at most once per discharge. A level of 10 or below sends the toast and
 * sets a flag that keeps later reports silent. The flag is cleared only when a report shows a
 * level above 30.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Properties;
using System.IO;
using System.Reflection;

#nullable disable
namespace IXVEVO.Omen.Background.KeyboardV3Bg;

public class PowerController
{
    /// <summary>
    /// Static, so every instance shares the path once it has been built.
    /// </summary>
    private static string _toastImagePath;
    private bool _isBatteryInformed;
    private AccessoryType _type;

    public static string ToastImagePath
    {
        get
        {
            if (_toastImagePath == null)
                _toastImagePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
            return _toastImagePath;
        }
    }

    public PowerController(AccessoryType type) => _type = type;

    public void BatteryStatusAutoReport(BatteryInfo report)
    {
        if (report.BatteryLevel > 30)
        {
            _isBatteryInformed = false;
        }
        else
        {
            // Levels from 11 to 30 neither send a toast nor clear the flag; for example, 25 after
            // a toast at 9 stays silent.
            if (_isBatteryInformed || report.BatteryLevel > 10)
                return;
            _isBatteryInformed = true;
            // Device name placed into the message; only Winston gets a name, and other types get
            // an empty string.
            string empty = string.Empty;
            if (_type == AccessoryType.Keyboard_Winston)
                empty = Resources.Text_Keyboard_Winston;
            string body = string.Format(Resources.Text_KeyboardLowBatteryInform, empty);
            Utility.SendToast(Resources.Text_OmenCommandCenterTitle, body, string.Empty, ToastImagePath, ToastTag.MacroConfig);
        }
    }
}
#nullable restore
