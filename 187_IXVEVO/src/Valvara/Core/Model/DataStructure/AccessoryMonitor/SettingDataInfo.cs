/*
 * Holds a monitor's setting values: sync, shadow and edge switches, response time, MPRT level,
 * brightness, contrast and the names given to four inputs. Equals compares all eleven properties
 * with no gating by any switch. Clone copies all eleven, and because each is an enum or int, the
 * copy shares nothing with the original.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
    public class SettingDataInfo
    {
        /// <summary>
        /// Adaptive sync starts ON; the shadow and edge switches start at the enum's 0, which is
        /// OFF.
        /// </summary>
        private OnOffSwitch _adaptiveSyncStatus = OnOffSwitch.ON;
        public OnOffSwitch AdaptiveSyncStatus
        {
            get { return _adaptiveSyncStatus; }
            set { _adaptiveSyncStatus = value; }
        }

        private OnOffSwitch _shadowBoostingStatus;
        public OnOffSwitch ShadowBoostingStatus
        {
            get { return _shadowBoostingStatus; }
            set { _shadowBoostingStatus = value; }
        }

        private OnOffSwitch _edgeEnhancementStatus;
        public OnOffSwitch EdgeEnhancementStatus
        {
            get { return _edgeEnhancementStatus; }
            set { _edgeEnhancementStatus = value; }
        }

        /// <summary>
        /// Starts at Lv01, the enum's 0; MPRTValue likewise starts at Off (0).
        /// </summary>
        private ResponseTime _responseTime;
        public ResponseTime ResponseTime
        {
            get { return _responseTime; }
            set { _responseTime = value; }
        }

        private MPRTLevel _mPRTValue;
        public MPRTLevel MPRTValue
        {
            get { return _mPRTValue; }
            set { _mPRTValue = value; }
        }

        /// <summary>
        /// Brightness and contrast start at 0, and nothing here limits their range.
        /// </summary>
        private int _displayBrightness;
        public int DisplayBrightness
        {
            get { return _displayBrightness; }
            set { _displayBrightness = value; }
        }

        private int _displayContrast;
        public int DisplayContrast
        {
            get { return _displayContrast; }
            set { _displayContrast = value; }
        }

        /// <summary>
        /// Each of the four input-name fields starts at Default (255). Left at 0, they would read
        /// as DeskTop1.
        /// </summary>
        private RenameInputTypes _usbCVideoType = RenameInputTypes.Default;
        public RenameInputTypes USBCVideoType
        {
            get { return _usbCVideoType; }
            set { _usbCVideoType = value; }
        }

        private RenameInputTypes _displayPortType = RenameInputTypes.Default;
        public RenameInputTypes DisplayPortType
        {
            get { return _displayPortType; }
            set { _displayPortType = value; }
        }

        private RenameInputTypes _hdmi1Type = RenameInputTypes.Default;
        public RenameInputTypes HDMI1Type
        {
            get { return _hdmi1Type; }
            set { _hdmi1Type = value; }
        }

        private RenameInputTypes _hdmi2Type = RenameInputTypes.Default;
        public RenameInputTypes HDMI2Type
        {
            get { return _hdmi2Type; }
            set { _hdmi2Type = value; }
        }

        public override bool Equals(object obj)
        {
            var data = obj as SettingDataInfo;

            if (data == null)
            {
                return false;
            }

            // One differing property of the eleven is enough to make the objects unequal.
            if (ResponseTime != data.ResponseTime ||
                AdaptiveSyncStatus != data.AdaptiveSyncStatus ||
                ShadowBoostingStatus != data.ShadowBoostingStatus ||
                EdgeEnhancementStatus != data.EdgeEnhancementStatus ||
                MPRTValue != data.MPRTValue ||
                DisplayBrightness != data.DisplayBrightness ||
                DisplayContrast != data.DisplayContrast ||
                USBCVideoType != data.USBCVideoType ||
                DisplayPortType != data.DisplayPortType ||
                HDMI1Type != data.HDMI1Type ||
                HDMI2Type != data.HDMI2Type)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A constant 0 is the same for any two equal objects, so hashing stays consistent with
            // Equals.
            return 0;
        }

        /// <summary>
        /// Returns object, so callers cast the result back to SettingDataInfo.
        /// </summary>
        public object Clone()
        {
            return new SettingDataInfo
            {
                ResponseTime = this.ResponseTime,
                AdaptiveSyncStatus = this.AdaptiveSyncStatus,
                ShadowBoostingStatus = this.ShadowBoostingStatus,
                EdgeEnhancementStatus = this.EdgeEnhancementStatus,
                MPRTValue = this.MPRTValue,
                DisplayBrightness = this.DisplayBrightness,
                DisplayContrast = this.DisplayContrast,
                USBCVideoType = this.USBCVideoType,
                DisplayPortType = this.DisplayPortType,
                HDMI1Type = this.HDMI1Type,
                HDMI2Type = this.HDMI2Type
            };
        }
    }
}
