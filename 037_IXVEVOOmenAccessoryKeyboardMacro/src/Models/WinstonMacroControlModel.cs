/*
 * Fills in the base control model for the Winston keyboard: five buttons P1 to P5, their screen
 * positions, style, names, mapping to M1 to M5 and popup offsets. Each table is built on the first
 * read of its property and then reused. Shared behaviour such as applying macros, storage and the
 * Omen key comes from the base class through the Type defined here.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Structure;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Windows;
using System.Windows.Media;
using Pln = IXVEVO.Omen.Core.UI.Common.Properties.Resources;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models
{
    public class WinstonMacroControlModel : AccessoryKeyboardMacrosV3ControlModel
    {
        public override string ControlName => "WinstonMacroControl";
        public override string GaModuleName => GaConstants.AccessoryKeyboardWinstonModuleName;
        /// <summary>
        /// The buttons are laid out at an even pitch. The first Point's X runs 70, 166, 262, 358,
        /// 454, and the last two numbers rise by 96 per button, so P1 gets -15 and -7 and P2 gets
        /// 81 and 89. A new button needs entries in this table and in the button-type, name and
        /// popup-shift tables.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, KeyPosition> AllButtonCollectionPos
        {
            get
            {
                if (_allButtonCollectionPos == null)
                {
                    _allButtonCollectionPos = new Dictionary<AccessoryMacroPhysicalButton, KeyPosition>
                    {
                        { AccessoryMacroPhysicalButton.P1, new KeyPosition(new Point(70,0), new Point(0, 120), new Point(49, 36), new Point(32, 124), new Point(72, 36), -15, -7) },
                        { AccessoryMacroPhysicalButton.P2, new KeyPosition(new Point(166,0), new Point(120, 120), new Point(152, 36), new Point(152, 124), new Point(168, 36), 81, 89) },
                        { AccessoryMacroPhysicalButton.P3, new KeyPosition(new Point(262,0), new Point(240, 120), new Point(248, 36), new Point(248, 124), new Point(264, 36), 177, 185) },
                        { AccessoryMacroPhysicalButton.P4, new KeyPosition(new Point(358,0), new Point(360, 120), new Point(440, 36), new Point(440, 124), new Point(424, 36), 273, 281) },
                        { AccessoryMacroPhysicalButton.P5, new KeyPosition(new Point(454,0), new Point(480, 120), new Point(543, 36), new Point(560, 124), new Point(520, 36), 369, 377) },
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
                    // Built once and shared by all buttons; the two brushes are dark grey shades
                    // given as RGB.
                    _buttonStyleData = new KeyStyleData(112d, 80d, 68d, 0, 0, new SolidColorBrush(Color.FromRgb(9, 9, 9)), new SolidColorBrush(Color.FromRgb(66, 66, 66)));
                }
                return _buttonStyleData;
            }
        }
        /// <summary>
        /// Only these four macro types are listed for this keyboard, and the list is built on first
        /// read.
        /// </summary>
        public override List<AccessoryMacroType> SupportModesParameter
        {
            get
            {
                if (_supportModesParameter == null)
                {
                    _supportModesParameter = new List<AccessoryMacroType>
                        {
                            AccessoryMacroType.Shortcut,
                            AccessoryMacroType.Multikey,
                            AccessoryMacroType.Presets,                            
                            AccessoryMacroType.AudioMacro,
                                                        
                        };
                }
                return _supportModesParameter;
            }
        }

        /// <summary>
        /// This value sets the storage scope, the HID command model, the factory Omen key entry and
        /// the hardware index table the base class uses.
        /// </summary>
        public override AccessoryType Type => AccessoryType.Keyboard_Winston;

        /// <summary>
        /// Each physical button Pn maps to the macro key Mn with the same number.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, Core.UI.Common.Enums.AccessoryMacro.MKey> AllButtonCollectionType
        {
            get
            {
                if (_allButtonCollectionType == null)
                {
                    _allButtonCollectionType = new Dictionary<AccessoryMacroPhysicalButton, Core.UI.Common.Enums.AccessoryMacro.MKey>()
                    { {AccessoryMacroPhysicalButton.P1, Core.UI.Common.Enums.AccessoryMacro.MKey.M1},
                    {AccessoryMacroPhysicalButton.P2, Core.UI.Common.Enums.AccessoryMacro.MKey.M2},
                    {AccessoryMacroPhysicalButton.P3, Core.UI.Common.Enums.AccessoryMacro.MKey.M3},
                    {AccessoryMacroPhysicalButton.P4, Core.UI.Common.Enums.AccessoryMacro.MKey.M4},
                    {AccessoryMacroPhysicalButton.P5, Core.UI.Common.Enums.AccessoryMacro.MKey.M5},
                    };
                }
                return _allButtonCollectionType;
            }
        }

        /// <summary>
        /// Display names come from the shared localized resources, so they follow the UI language.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionShowName
        {
            get
            {
                if (_allButtonCollectionShowName == null)
                {
                    _allButtonCollectionShowName = new Dictionary<AccessoryMacroPhysicalButton, string>()
                    { {AccessoryMacroPhysicalButton.P1, Pln.Text_P1},
                    {AccessoryMacroPhysicalButton.P2, Pln.Text_P2},
                    {AccessoryMacroPhysicalButton.P3, Pln.Text_P3},
                    {AccessoryMacroPhysicalButton.P4, Pln.Text_P4},
                    {AccessoryMacroPhysicalButton.P5, Pln.Text_P5},
                    };
                }
                return _allButtonCollectionShowName;
            }
        }

        /// <summary>
        /// Returns the shared constant list instead of building one. The base apply and reset
        /// methods loop over this list and look up each entry in the hardware index table.
        /// </summary>
        public override List<AccessoryMacroPhysicalButton> AllButtonCollection => AccessoryMacroConsts.AllButtonCollection_Winston;


        /// <summary>
        /// These offsets equal the last KeyPosition argument for each button, for example -7 for P1
        /// and 377 for P5, so a change to one table needs the same change in the other.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, double> WarningMessagePopupShift
        {
            get
            {
                if (_warningMessagePopupShift == null)
                {
                    _warningMessagePopupShift = new Dictionary<AccessoryMacroPhysicalButton, double>
                    {
                        { AccessoryMacroPhysicalButton.P1, -7 },
                        { AccessoryMacroPhysicalButton.P2, 89 },
                        { AccessoryMacroPhysicalButton.P3, 185 },
                        { AccessoryMacroPhysicalButton.P4, 281 },
                        { AccessoryMacroPhysicalButton.P5, 377 },
                    };
                }
                return _warningMessagePopupShift;
            }
        }

    }
}
