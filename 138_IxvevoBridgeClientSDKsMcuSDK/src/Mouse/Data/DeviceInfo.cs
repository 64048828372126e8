/*
 * Models a mouse's state from raw device bytes and builds the 24-byte DPI table that
 * SetDPIIndicator sends. DeviceBase holds the raw bytes. DeviceInfo exposes the effect and level
 * bytes as enum-typed properties that read and write those same base fields, and it copies the
 * other fields into its own fields. Both constructors fill DpiTable with default levels, so a
 * table is ready before any SetDpiValue call.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data
{
    public abstract class DeviceBase
    {
        public byte _firmwareVer;
        public byte _deviceID;
        public byte _profileNo;

        public byte _logoEffect;
        public byte _wheelEffect;
        public byte _reportRateLv;
        public byte _dPILv;
        public byte _liftCutOffLv;
    }

    public class DeviceInfo : DeviceBase
    {
        public byte FirmwareVer;
        public byte DeviceID;
        public byte ProfileNo;

        /// <summary>
        /// Level count sent along with the table; SetDpiSupportLevels keeps it in the range 1..12.
        /// </summary>
        public byte DpiSupportLevels = 12;
        private const int MIN_DPI_VALUE = 1;
        private const int MAX_DPI_VALUE = 320;
        private const int MIN_DPI_SUPPORT_LEVEL = 1;
        private const int MAX_DPI_SUPPORT_LEVEL = 12;

        public IndexLightingEffect LogoEffect
        {
            get { return (IndexLightingEffect)_logoEffect; }
            set { _logoEffect = (byte)value; }
        }
        public IndexLightingEffect WheelEffect
        {
            get { return (IndexLightingEffect)_wheelEffect; }
            set { _wheelEffect = (byte)value; }
        }
        /// <summary>
        /// Two bytes per level for twelve levels: the low eight bits of the value go in the even
        /// slot and bit 8 goes in the odd slot.
        /// </summary>
        public byte[] DpiTable = new byte[24];
        public ReportRateLv ReportRateLv
        {
            get { return (ReportRateLv)_reportRateLv; }
            set { _reportRateLv = (byte)value; }
        }
        public DPILv DPILv
        {
            get { return (DPILv)_dPILv; }
            set { _dPILv = (byte)value; }
        }
        public LiftCutOffLv LiftCutOffLv
        {
            get { return (LiftCutOffLv)_liftCutOffLv; }
            set { _liftCutOffLv = (byte)value; }
        }

        /// <summary>
        /// Copies the raw fields of another instance. The enum casts keep the values unchanged,
        /// since each property setter casts back to the same byte.
        /// </summary>
        public DeviceInfo(DeviceBase info)
        {
            FirmwareVer = info._firmwareVer;
            DeviceID = info._deviceID;
            ProfileNo = info._profileNo;

            LogoEffect = (IndexLightingEffect)info._logoEffect;
            WheelEffect = (IndexLightingEffect)info._wheelEffect;
            ReportRateLv = (ReportRateLv)info._reportRateLv;
            DPILv = (DPILv)info._dPILv;
            LiftCutOffLv = (LiftCutOffLv)info._liftCutOffLv;

            GetDefaultDpiTable();
        }

        public DeviceInfo()
        {
            GetDefaultDpiTable();
        }

        public void SetDpiSupportLevels(int supportLv)
        {
            if (supportLv < MIN_DPI_SUPPORT_LEVEL)
            {
                supportLv = MIN_DPI_SUPPORT_LEVEL;
            }
            if (supportLv > MAX_DPI_SUPPORT_LEVEL)
            {
                supportLv = MAX_DPI_SUPPORT_LEVEL;
            }
            // After clamping, the value is 1..12, so this parse always succeeds.
            byte.TryParse(supportLv.ToString(), out this.DpiSupportLevels);
        }

        /// <summary>
        /// Clamps the value to 1..320 and splits it into two table bytes. For example, 284 becomes
        /// 28 with bit 8 set, giving the pair 0x1C, 0x01, and 320 gives 0x40, 0x01.
        /// </summary>
        public void SetDpiValue(DPILv index, int dpiValue)
        {
            if (dpiValue < MIN_DPI_VALUE)
            {
                dpiValue = MIN_DPI_VALUE;
            }
            else if (dpiValue > MAX_DPI_VALUE)
            {
                dpiValue = MAX_DPI_VALUE;
            }

            byte highValue = 0;
            byte lowValue = 0;

            if (dpiValue >= 0x100)
            {
                dpiValue = dpiValue - 0x100;
                lowValue = 0x01;
            }

            byte.TryParse(dpiValue.ToString(), out highValue);

            // Each level takes two slots, so the enum value must be 0..11 to stay inside the
            // 24-byte table.
            int pos = ((byte)index) * 2;

            DpiTable[pos] = highValue;
            DpiTable[pos + 1] = lowValue;
        }

        private void GetDefaultDpiTable()
        {
            // Values are passed as the DPI divided by 50, so 1200 is stored as 24 and 16000 as
            // 320, the top of the allowed range.
            SetDpiValue(DPILv.LV_01___1200, 1200 / 50);
            SetDpiValue(DPILv.LV_02___1800, 1800 / 50);
            SetDpiValue(DPILv.LV_03___2400, 2400 / 50);
            SetDpiValue(DPILv.LV_04___3600, 3600 / 50);
            SetDpiValue(DPILv.LV_05___4800, 4800 / 50);
            SetDpiValue(DPILv.LV_06___7200, 7200 / 50);
            SetDpiValue(DPILv.LV_07___9600, 9600 / 50);
            SetDpiValue(DPILv.LV_08___12000, 12000 / 50);
            SetDpiValue(DPILv.LV_09___14200, 14200 / 50);
            SetDpiValue(DPILv.LV_10___16000, 16000 / 50);
            SetDpiValue(DPILv.LV_11___400, 400 / 50);
            SetDpiValue(DPILv.LV_12___800, 800 / 50);
        }
    }
}
