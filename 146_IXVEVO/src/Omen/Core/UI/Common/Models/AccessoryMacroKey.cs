/*
 * Holds one step of a recorded macro: a keyboard key or mouse button event with its codes, delay
 * and repeat option, plus display state. Properties raise change notifications through
 * BindableBase's SetProperty, except the auto-properties Timestamp, ScanCode and CanBeEdited.
 * Setting MacroKeyType also picks the icon path, and the two record flags drive
 * InsertLineVisibility. The icon and the brushes are excluded from JSON, so they are rebuilt or
 * defaulted rather than stored.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Newtonsoft.Json;
using Prism.Mvvm;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// The key of the macro action and the triggered keyboard key key
    /// </summary>
    public class AccessoryMacroKey : BindableBase
    {
        private int _virtualKeyCode = 0;

        public int VirtualKeyCode
        {
            get => _virtualKeyCode;
            set => SetProperty(ref _virtualKeyCode, value);
        }

        private AccessoryMacroKeyType _macroKeyType = AccessoryMacroKeyType.Unknown;

        public AccessoryMacroKeyType MacroKeyType
        {
            get => _macroKeyType;
            set
            {
                // The value is stored first and then the icon is chosen. Types other than key or
                // mouse down and up leave IconSource unchanged. Because IconSource isn't
                // serialized, Json.NET deserialization restores it through this setter.
                SetProperty(ref _macroKeyType, value);

                switch (value)
                {
                    case AccessoryMacroKeyType.KeyDown:
                    case AccessoryMacroKeyType.KeyUp:
                        {
                            IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
                            break;
                        }
                    case AccessoryMacroKeyType.MouseDown:
                    case AccessoryMacroKeyType.MouseUp:
                        {
                            IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        private int _delayTime = 0;

        public int DelayTime
        {
            get => _delayTime;
            set => SetProperty(ref _delayTime, value);
        }

        private Key _inputKey = Key.None;

        public Key InputKey
        {
            get => _inputKey;
            set => SetProperty(ref _inputKey, value);
        }

        /// <summary>
        /// These plain auto-properties send no change notification, so a bound view won't see
        /// updates to them.
        /// </summary>
        public int Timestamp { get; set; }
        public uint ScanCode { get; set; }

        private bool _deleteButtonVisibility = false;
        public bool DeleteButtonVisibility
        {
            get => _deleteButtonVisibility;
            set => SetProperty(ref _deleteButtonVisibility, value);
        }

        private string _imageSource;
        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        [JsonIgnore]
        private string _iconSource;
        [JsonIgnore]
        public string IconSource
        {
            get => _iconSource;
            set => SetProperty(ref _iconSource, value);
        }

        private MouseButtons _inputButton = MouseButtons.None;

        public MouseButtons InputButton
        {
            get => _inputButton;
            set => SetProperty(ref _inputButton, value);
        }


        /// <summary>
        /// The brushes are WPF objects kept out of XML and JSON. Each new instance starts with a
        /// black foreground and a fixed grey background.
        /// </summary>
        private Brush _foregroundColor = new SolidColorBrush(Colors.Black);
        [XmlIgnore]
        [JsonIgnore]
        public Brush ForegroundColor
        {
            get => _foregroundColor;
            set => SetProperty(ref _foregroundColor, value);
        }

        private Brush _backgroundColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(117, 117, 117));
        [XmlIgnore]
        [JsonIgnore]
        public Brush BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        public bool CanBeEdited { get; set; }

        private bool _insertLineVisibility = false;
        public bool InsertLineVisibility
        {
            get => _insertLineVisibility;
            set => SetProperty(ref _insertLineVisibility, value);
        }

        private bool _recordVisibility = false;
        public bool RecordVisibility
        {
            get => _recordVisibility;
            set
            {
                // Starting a recording always shows the insert line. Stopping hides it only while
                // the record options are hidden. InsertLineVisibility is notified before
                // RecordVisibility.
                if (value)
                    InsertLineVisibility = true;
                else if (!RecordOptionsVisibility)
                    InsertLineVisibility = false;
                SetProperty(ref _recordVisibility, value);
            }
        }

        private bool _recordOptionsVisibility = false;
        public bool RecordOptionsVisibility
        {
            get => _recordOptionsVisibility;
            set
            {
                // Closing the options hides the insert line whatever RecordVisibility is. Opening
                // them leaves the insert line as it is.
                if (!value)
                    InsertLineVisibility = false;
                SetProperty(ref _recordOptionsVisibility, value);
            }
        }

        private AccessoryRepeatOptions _accessoryRepeatOptions = AccessoryRepeatOptions.None;
        public AccessoryRepeatOptions AccessoryRepeatOptions
        {
            get => _accessoryRepeatOptions;
            set
            {
                if (_accessoryRepeatOptions != value)
                    SetProperty(ref _accessoryRepeatOptions, value);
            }
        }
    }
}
