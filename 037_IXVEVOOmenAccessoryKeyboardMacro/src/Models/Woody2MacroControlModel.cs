/*
 * Describes the Woody2 keyboard's five macro keys, M1 to M5, for the shared macro control base
 * class. It covers where each key sits, how keys are styled, which macro modes they accept, which
 * key code and display label each key maps to, and where warning popups shift. Each collection is
 * built on first read, stored in a field, and the same instance is returned afterward, so changes
 * a caller makes to it persist for later reads.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Structure;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models
{
    public class Woody2MacroControlModel : AccessoryKeyboardMacrosV3ControlModel
    {
        public override string ControlName => "Woody2MacroControl";
        public override string GaModuleName => GaConstants.AccessoryKeyboardWoody2ModuleName;

        /// <summary>
        /// Sealed, so subclasses of this model cannot change the key layout. Each KeyPosition gets
        /// five points and two numbers. Across the row, the first point's x steps by 96 (70, 166,
        /// 262, 358, 454), and the two trailing numbers also step by 96 while staying 8 apart (-15
        /// and -7 for M1, 81 and 89 for M2).
        /// </summary>
        public sealed override Dictionary<AccessoryMacroPhysicalButton, KeyPosition> AllButtonCollectionPos
        {
            get
            {
                if (_allButtonCollectionPos == null)
                {
                    // Built only while the cached field is still null. The last KeyPosition number
                    // for each key equals that key's WarningMessagePopupShift entry, so a layout
                    // change here needs the matching change there.
                    _allButtonCollectionPos = new Dictionary<AccessoryMacroPhysicalButton, KeyPosition>()
                    {
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M1, new KeyPosition(new Point( 70 ,0), new Point( 0,120), new Point( 49 ,36), new Point( 32 ,124),new Point( 72,36), -15, -7)},
                                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M2, new KeyPosition(new Point(166,0), new Point(120,120), new Point(152,36), new Point(152,124),new Point(168,36),   81, 89)},
                                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M3, new KeyPosition(new Point(262,0), new Point(240,120), new Point(248,36), new Point(248,124),new Point(264,36),  177, 185)},
                                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M4, new KeyPosition(new Point(358,0), new Point(360,120), new Point(440,36), new Point(440,124),new Point(424,36),  273, 281)},
                                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M5, new KeyPosition(new Point(454,0), new Point(480,120), new Point(543,36), new Point(560,124), new Point(520,36), 369, 377)}
                    };
                }
                return _allButtonCollectionPos;
            }
        }

        public override KeyStyleData ButtonStyleData
        {
            get
            {
                if (_buttonStyleData == null)
                {
                    // Takes three numeric sizes, two zeros and two solid brushes made from fixed
                    // RGB values, and is created only once.
                    _buttonStyleData = new KeyStyleData(112, 80, 68, 0, 0, new SolidColorBrush(Color.FromRgb(9,9,9)), new SolidColorBrush(Color.FromRgb(66, 66, 66)));
                }
                return _buttonStyleData;
            }
        }

        public override List<AccessoryMacroType> SupportModesParameter
        {
            get
            {
                if (_supportModesParameter == null)
                {
                    // Only these four macro types are offered for this keyboard, in this order.
                    _supportModesParameter = new List<AccessoryMacroType>
                        {AccessoryMacroType.Launcher, AccessoryMacroType.Shortcut, AccessoryMacroType.MediaKey, AccessoryMacroType.PerformanceMode};
                }
                return _supportModesParameter;
            }
        }

        public override AccessoryType Type => AccessoryType.Keyboard_Woody2;


        public override Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType
        {
            get
            {
                if (_allButtonCollectionType == null)
                {
                    // Maps each physical button to the key code of the same number, M1 through M5.
                    _allButtonCollectionType = new Dictionary<AccessoryMacroPhysicalButton, MKey>()
                    {
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M1, MKey.M1 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M2, MKey.M2 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M3, MKey.M3 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M4, MKey.M4 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M5, MKey.M5 },
                    };
                }
                return _allButtonCollectionType;
            }
        }

        public override Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionShowName
        {
            get
            {
                if (_allButtonCollectionShowName == null)
                {
                    // Labels are read from the resource strings when the dictionary is first built
                    // and then reused, so they keep the text of the culture active at that moment.
                    _allButtonCollectionShowName = new Dictionary<AccessoryMacroPhysicalButton, string>()
                    {
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M1, Core.UI.Common.Properties.Resources.Text_M1 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M2, Core.UI.Common.Properties.Resources.Text_M2 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M3, Core.UI.Common.Properties.Resources.Text_M3 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M4, Core.UI.Common.Properties.Resources.Text_M4 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M5, Core.UI.Common.Properties.Resources.Text_M5 },
                    };
                }
                return _allButtonCollectionShowName;
            }
        }

        /// <summary>
        /// Not cached here: each read returns the shared constant list for this keyboard.
        /// </summary>
        public override List<AccessoryMacroPhysicalButton> AllButtonCollection => AccessoryMacroConsts.AllButtonCollection_Woody2;

        public override Dictionary<AccessoryMacroPhysicalButton, double> WarningMessagePopupShift
        {
            get
            {
                if (_warningMessagePopupShift == null)
                {
                    // Same values as the last number of each key's KeyPosition, starting at -7 for
                    // M1 and rising by 96 per key to 377 for M5.
                    _warningMessagePopupShift = new Dictionary<AccessoryMacroPhysicalButton, double>()
                    {
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M1, -7 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M2, 89 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M3, 185 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M4, 281 },
                        { AccessoryMacroPhysicalButton.Keyboard_Woody2_M5, 377 },
                    };
                }

                return _warningMessagePopupShift;
            }
        }
    }
}
