/*
 * Raises a single low-battery toast each time a battery-equipped mouse reports a level of 20 or
 * less, and rearms once a report shows the level above 20.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using System.Reflection;

namespace IXVEVO.Omen.Background.MouseV3Bg;

public class PowerController
{
    private static string _toastImagePath;

    private bool _isBatteryInformed;

    private AccessoryType _type;

    public static string ToastImagePath
    {
        get
        {
            // Built once from the executing assembly's folder and, because the field is static,
            // shared by every instance.
            if (_toastImagePath == null)
            {
                _toastImagePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
            }

            return _toastImagePath;
        }
    }

    public PowerController(AccessoryType type)
    {
        _type = type;
    }

    public void BatteryStatusAutoReport(BatteryInfo report)
    {
        // Example: reports of 25, 20, 15, 30 and 18 clear the flag, toast, stay silent, clear,
        // then toast again.
        if (report.BatteryLevel > 20)
        {
            _isBatteryInformed = false;
            return;
        }

        if (!_isBatteryInformed && report.BatteryLevel <= 20)
        {
            _isBatteryInformed = true;

            string deviceName = "";

            // Only Jolteon has a name; other types format the message with an empty name.
            switch (_type)
            {
                case AccessoryType.Jolteon:
                    deviceName = Resources.Text_Mouse_Jolteon;
                    break;
            }

            string message = string.Format(Resources.Text_MouseLowBatteryInfirm, deviceName);
            IXVEVO.Omen.Core.Common.Utilities.Utility.SendToast(Resources.Text_OmenCommandCenterTitle, message, string.Empty, ToastImagePath, Core.Common.Enums.ToastTag.General, true);
        }
    }
}
