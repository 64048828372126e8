/*
 * Holds a monitor's overlay settings for the FPS counter, crosshair and timer as mutable
 * properties with defaults, an equality test and a copy. Equals first requires the three on/off
 * switches to match, then ParseData compares only the details of the features that are switched
 * on. So two objects whose timers are both off are equal however their timer fields differ. Clone
 * copies every property and gives the copy its own crosshair style dictionary.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
    public class OverlayDataInfo : ICloneable
    {
        /// <summary>
        /// The three switches are compared directly in Equals; every other field counts only when
        /// its switch is ON.
        /// </summary>
        private OnOffSwitch _fpsCounterStatus;
        public OnOffSwitch FpsCounterStatus
        {
            get { return _fpsCounterStatus; }
            set { _fpsCounterStatus = value; }
        }

        private OnOffSwitch _crosshairOverlayStatus;
        public OnOffSwitch CrosshairOverlayStatus
        {
            get { return _crosshairOverlayStatus; }
            set { _crosshairOverlayStatus = value; }
        }

        private OnOffSwitch _timerStatus;
        public OnOffSwitch TimerStatus
        {
            get { return _timerStatus; }
            set { _timerStatus = value; }
        }

        private TimerType _timerType;
        public TimerType TimerType
        {
            get { return _timerType; }
            set { _timerType = value; }
        }

        private uint _timerMessageIndex;
        public uint TimerMessageIndex
        {
            get { return _timerMessageIndex; }
            set { _timerMessageIndex = value; }
        }

        /// <summary>
        /// Timer minutes start at 1; no setter limits the value.
        /// </summary>
        private int _timerMinute = 1;
        public int TimerMinute
        {
            get { return _timerMinute; }
            set { _timerMinute = value; }
        }

        /// <summary>
        /// Starts at TopLeft (1), not the enum's None (0).
        /// </summary>
        private FPSCounterLocation _fpsCounterLocation = FPSCounterLocation.TopLeft;
        public FPSCounterLocation FpsCounterLocation
        {
            get { return _fpsCounterLocation; }
            set { _fpsCounterLocation = value; }
        }

        /// <summary>
        /// Opaque white, all four channels 0xFF; the crosshair and timer colours start the same
        /// way.
        /// </summary>
        private Color _frameRateCounterColor = new Color() { A = 0xFF, R = 0xFF, G = 0xFF, B = 0xFF };
        public Color FrameRateCounterColor
        {
            get { return _frameRateCounterColor; }
            set { _frameRateCounterColor = value; }
        }

        private Color _crosshairColor = new Color() { A = 0xFF, R = 0xFF, G = 0xFF, B = 0xFF };
        public Color CrosshairColor
        {
            get { return _crosshairColor; }
            set { _crosshairColor = value; }
        }

        private Color _timerColor = new Color() { A = 0xFF, R = 0xFF, G = 0xFF, B = 0xFF };
        public Color TimerColor
        {
            get { return _timerColor; }
            set { _timerColor = value; }
        }

        /// <summary>
        /// Starts empty; the setter keeps the caller's dictionary itself, so later changes made
        /// through that reference show here.
        /// </summary>
        private Dictionary<CrosshairStyle, bool> _crosshairStyleTable = new Dictionary<CrosshairStyle, bool>();
        public Dictionary<CrosshairStyle, bool> CrosshairStyleTable
        {
            get { return _crosshairStyleTable; }
            set { _crosshairStyleTable = value; }
        }

        private int _position_X;
        public int Position_X
        {
            get { return _position_X; }
            set { _position_X = value; }
        }

        private int _position_Y;
        public int Position_Y
        {
            get { return _position_Y; }
            set { _position_Y = value; }
        }

        private bool _dynamicCrosshairEnable;
        public bool DynamicCrosshairEnable
        {
            get { return _dynamicCrosshairEnable; }
            set { _dynamicCrosshairEnable = value; }
        }

        public override bool Equals(object obj)
        {
            // A null argument or another type fails the cast and gives false.
            var data = obj as OverlayDataInfo;

            if (data == null)
            {
                return false;
            }

            if (FpsCounterStatus != data.FpsCounterStatus ||
                CrosshairOverlayStatus != data.CrosshairOverlayStatus ||
                TimerStatus != data.TimerStatus)
            {
                return false;
            }

            // Reached only when all three switches match, so ParseData can test the other object's
            // switches in place of its own.
            return ParseData(data);
        }

        public override int GetHashCode()
        {
            // A constant 0 is the same for any two equal objects, so hashing stays consistent with
            // Equals.
            return 0;
        }

        /// <summary>
        /// Color is a struct, so the colours copy by value, and the style table is copied into a
        /// new dictionary. Adding or changing entries in one object's table leaves the other's
        /// alone.
        /// </summary>
        public object Clone()
        {
            return new OverlayDataInfo
            {
                FpsCounterStatus = this.FpsCounterStatus,
                CrosshairOverlayStatus = this.CrosshairOverlayStatus,
                TimerStatus = this.TimerStatus,
                FpsCounterLocation = this.FpsCounterLocation,
                FrameRateCounterColor = this.FrameRateCounterColor,
                Position_X = this.Position_X,
                Position_Y = this.Position_Y,
                CrosshairColor = this.CrosshairColor,
                CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>(this.CrosshairStyleTable),
                DynamicCrosshairEnable = this.DynamicCrosshairEnable,
                TimerType = this.TimerType,
                TimerColor = this.TimerColor,
                TimerMessageIndex = this.TimerMessageIndex,
                TimerMinute = this.TimerMinute
            };
        }

        /// <summary>
        /// Returns false at the first mismatch inside a switched-on feature and skips features that
        /// are off. Example: both FPS counters ON with equal colours, this location TopLeft and the
        /// other CenterBottom gives false. With both counters OFF, the same difference is ignored
        /// and the result is true.
        /// </summary>
        private bool ParseData(OverlayDataInfo dataInfo)
        {
            if (dataInfo.FpsCounterStatus == OnOffSwitch.ON)
            {
                // Colours are compared by their ToString text rather than with ==.
                if (FrameRateCounterColor.ToString() != dataInfo.FrameRateCounterColor.ToString() ||
                    FpsCounterLocation != dataInfo.FpsCounterLocation)
                {
                    return false;
                }
            }

            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
            {
                // Both tables must hold the same keys with the same values.
                if (CrosshairStyleTable.Count != dataInfo.CrosshairStyleTable.Count)
                {
                    return false;
                }
                // With the counts already equal, finding every key of this table with the same
                // value in the other proves both hold the same entries.
                foreach (var item in CrosshairStyleTable)
                {
                    bool otherValue;
                    if (!dataInfo.CrosshairStyleTable.TryGetValue(item.Key, out otherValue) || item.Value != otherValue)
                    {
                        return false;
                    }
                }

                // Position and the dynamic flag count only while the crosshair overlay is on.
                if (CrosshairColor.ToString() != dataInfo.CrosshairColor.ToString() ||
                    Position_X != dataInfo.Position_X ||
                    Position_Y != dataInfo.Position_Y ||
                    DynamicCrosshairEnable != dataInfo.DynamicCrosshairEnable)
                {
                    return false;
                }
            }

            if (dataInfo.TimerStatus == OnOffSwitch.ON)
            {
                // All four timer fields count only while the timer is on.
                if (TimerType != dataInfo.TimerType ||
                    TimerMessageIndex != dataInfo.TimerMessageIndex ||
                    TimerColor.ToString() != dataInfo.TimerColor.ToString() ||
                    TimerMinute != dataInfo.TimerMinute)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
