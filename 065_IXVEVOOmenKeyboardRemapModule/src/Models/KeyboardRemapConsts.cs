/*
 * Holds shared constants for the remap module: view names, mouse event names, a key name, pack
 * URIs for key images, and two lookup tables keyed by the same three-character tags. The two
 * tables work as a pair. Both hold the same 31 tags, and for each tag the integer in
 * TagToLanguageTable equals the number in the file name that TagToLayoutPathTalbe gives, so a tag
 * mapped to 21 points to a file named with _21_. Editing one table without the other breaks that
 * match. Every member is static, so all code reading them shares one instance of each list and
 * table.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public static class KeyboardRemapConsts
    {
        /// <summary>
        /// Four view names in a fixed order; a List keeps insertion order, so index 0 is
        /// SingleKeyControl and index 3 is UnassignControl unless the list is changed at run time.
        /// </summary>
        public static readonly List<string> ViewList = new List<string>{
            "SingleKeyControl",
            "ShortcutControl",
            "MultiKeyControl",
            "UnassignControl"
        };

        /// <summary>
        /// These strings equal the names of WPF's UIElement left-button events; the Preview forms
        /// are the tunneling events, raised before the bubbling ones of the same name.
        /// </summary>
        public const string Mouse_Evnet_Down = "MouseLeftButtonDown";
        public const string Mouse_Evnet_Preview_Down = "PreviewMouseLeftButtonDown";
        public const string Mouse_Evnet_Up = "MouseLeftButtonUp";
        public const string Mouse_Evnet_Preview_Up = "PreviewMouseLeftButtonUp";

        public const string TutorialKey = "KeyboardRemapTutorialPageShowed";

        #region 2025 UI update

        /// <summary>
        /// WPF pack URI into the module assembly's Assets/Key folder, with {0} filled by
        /// string.Format: a value of Esc gives .../Assets/Key/Esc.png, so each key image has to be
        /// a PNG named exactly after the value passed in.
        /// </summary>
        public const string Img_KeyElement = "pack://application:,,,/IXVEVO.Omen.KeyboardRemapModule;component/Assets/Key/{0}.png";
        /// <summary>
        /// Same pack URI form, but it names one fixed image and has no placeholder, so it needs no
        /// formatting.
        /// </summary>
        public const string Img_KBEmpty = "pack://application:,,,/IXVEVO.Omen.KeyboardRemapModule;component/Assets/img_kb_3x_empty.png";


        #endregion

        /// <summary>
        /// Maps a tag to a dotted layout path under the module's namespace. Several tags share one
        /// file: six tags give the US file, and A2Q and UUQ both give the _21_RU file. The default
        /// string comparer is case-sensitive, so a tag must match the upper-case spelling written
        /// here, and a tag not listed has no entry.
        /// </summary>
        public static Dictionary<String, String> TagToLayoutPathTalbe = new Dictionary<string, String>
        {
            { "AB0",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},
            { "AB1",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},
            { "ABA",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},
            { "ABL",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},
            { "ABJ",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},
            { "ACF",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_0_US.json"},

            { "AKL",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_1_Thailand.json" },
            
            { "AKE",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_4_Romaian.json" },

            { "AKS",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_5_Bulgarian.json" },

            { "A2Q",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_21_RU.json" },


            { "BCM",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_6_Czech_Slovkian.json" },

            { "AB9",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_7_Portuguese.json" },

            { "UUW",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_8_Nordic.json" },

            { "ACH",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_9_LatinAmerican.json" },
            { "ABM",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_9_LatinAmerican.json" },

            { "AC4",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_10_Brazilian.json" },

            { "ABU",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_3_UK.json" },

            { "AB8",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_11_Turkısh.json" },


            { "ABE",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_2_Spanish.json" },

            { "UUQ",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_21_RU.json" },

            { "AB7",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_12_Greek.json" },

            { "ABT",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_13_Hebrew.json" },

            { "ABZ",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_14_Italian.json" },

            { "ABV",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTY_22_Arabic.json" },

            { "UUZ",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTZ_15_Swiss.json" },

            { "ABD",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTZ_16_German.json" },

            { "AKC",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTZ_17_Hungarian.json" },

            { "AKQ",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_QWERTZ_18_Slovenian.json" },

            { "UUG",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_AZERTYLM_19_Belgian.json" },

            { "BH4",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_AZERTYLM_20_French.json" },
            { "ABF",       "IXVEVO.Omen.KeyboardRemapModule.JSON.Country.KeyboardLayout_AZERTYLM_20_French.json" },


        };

        /// <summary>
        /// Maps the same tags to the number in their layout file's name, e.g. AKL gives 1 and its
        /// layout is the _1_Thailand file; values run from 0 to 22, and 0, 9, 20 and 21 are each
        /// shared by more than one tag.
        /// </summary>
        public static Dictionary<String, int> TagToLanguageTable = new Dictionary<string, int>
        {
            { "AB0",  0},
            { "AB1",  0},
            { "ABA",  0},
            { "ABL",  0},
            { "ABJ",  0},
            { "ACF",  0},

            { "AKL",  1},

            { "AKE",  4},

            { "AKS",  5},

            { "A2Q",  21},


            { "BCM",  6},

            { "AB9",  7},

            { "UUW",  8},

            { "ACH",  9},
            { "ABM",  9},

            { "AC4",  10},

            { "ABU",  3},

            { "AB8",  11},


            { "ABE",  2},

            { "UUQ",  21},

            { "AB7",  12},

            { "ABT",  13},

            { "ABZ",  14},

            { "ABV",  22},

            { "UUZ",  15},

            { "ABD",  16},

            { "AKC",  17},

            { "AKQ",  18},

            { "UUG",  19},

            { "BH4",  20},
            { "ABF",  20 },


        };
    }
}
