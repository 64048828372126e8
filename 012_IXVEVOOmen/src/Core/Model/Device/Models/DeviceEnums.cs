/*
 * Defines three integer enums: DeviceType tells device and platform models apart, DeviceFeature
 * names front-end features, and DeviceBackgroundFeature names background features. Each enum has
 * its own numbering, and the same member name can carry a different number in each. Code elsewhere
 * in this document turns DeviceFeature members into strings with ToString and looks for them in
 * feature lists, so member names work as keys as much as the numbers do. The nested namespace only
 * groups the enums and holds no logic or state.
 */
using IXVEVO.Omen.Core.Logger;
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Holds only enums. Other files import this namespace with a using directive, so
    /// DeviceType, DeviceFeature and DeviceBackgroundFeature can be used without the DeviceEnums
    /// prefix.
    /// </summary>
    namespace DeviceEnums
    {

        /// <summary>
        /// Numbering starts at None = 0 and alternates between two kinds of values. In runs of
        /// implicit values, each member is one more than the member above it. Explicit anchors,
        /// such as Jamaica = 79 or EightZone = 88, set a value directly. C# accepts two members
        /// with the same value without error. Adding or removing a member inside an implicit run
        /// therefore shifts every later implicit member and can make one collide with the next
        /// explicit anchor. Where two names share a value, ToString and Enum.GetName are not
        /// guaranteed to return either particular name.
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// None is the zero value, so default(DeviceType) returns it. An unassigned field or a
            /// fresh array element therefore reads as None rather than as a real model.
            /// </summary>
            None = 0,
            /// <summary>
            /// Dragons10 takes 1 by counting on from None, and the trailing Device NN notes match
            /// the actual numbers: Hurricane10 is 2, Pirates10 is 3, and so on down to QE30 at 74.
            /// The notes are plain text, so they go stale silently if a member is inserted anywhere
            /// above QE30.
            /// </summary>
            Dragons10,       // Device 01
            Hurricane10,     // Device 02
            Pirates10,       // Device 03
            Pirates11,       // Device 04
            Marlins10,       // Device 05
            Marlins11,       // Device 06
            Gamora10,        // Device 07
            Gamora11,        // Device 08
            Perseus10,       // Device 09
            Typhon10,        // Device 10
            Typhon12,        // Device 11
            Tracer10,        // Device 12
            DRX,             // Device 13
            Milos10,         // Device 14
            Santorini10,     // Device 15
            HolmesG,         // Device 16
            TracerDF_EdorasDF, // Device 17
            TracerDF_Moria2, // Device 18
            Orisa10,         // Device 19
            Orisa11,         // Device 20
            OrisaA,          // Device 21
            OrisaA11,        // Device 22
            Cyprus,          // Device 23
            Mallorca,        // Device 24
            Nimbatus,        // Device 25
            Duskers,        // Device 26
            Starmade,        // Device 27
            Valkyrie,        // Device 28
            Modena,          // Device 29
            HPPC,            // Device 30
            Ralph,           // Device 31
            Cybug,           // Device 32
            Taffyta,         // Device 33
            Calhoun,         // Device 34
            Vanellope,       // Device 35
            HPPCPavOPP,       // Device 36
            Articuno, // Device 37
            ArticunoA, // Device 38
            Lapras, // Device 39
            LaprasA, // Device 40
            Noctali, // Device 41
            NoctaliA, // Device 42
            Hendricks, // Device 43
            Nolet,   // Device 44  
            Opihr,   // Device 45      
            Roku,   // Device 46  
            Brunobear, // Device 47
            Roaree, // Device 48
            Thetiger, // Device 49 
            Bigred, // Device 50
            Quaker, // Device 51
            Edna, // Device 52
            Voco,    // Device 53
            Avid,    // Device 54
            Ritchie, // Device 55
            Snowball, // Device 56
            SnowballA, // Device 57
            Dojo, // Device 58
            Snowflake, // Device 59
            SnowflakeA,  // Device 60
            Hanna, // Device 61
            Vibrance, // Device 62
            Khalilah, // Device 63
            Other, // Device 64
            C0D12SA, // Device 65
            CometLakeS, // Device 66
            KiviGG, // Device 67
            Pirates2Supreme, // Device 68
            Pirates2, // Device 69
            Pirates2Supreme_SLK, // Device 70
            Pirates2_L02, // Device 71
            KatmaiIT, // Device 72
            QE20, // Device 73
            QE30, // Device 74
            /// <summary>
            /// HP_OMEN_MODEL_42263 through OMEN_X2 have no notes and take 75, 76, 77 and 78. That
            /// is why the explicit Jamaica = 79 lines up with no gap or overlap.
            /// </summary>
            HP_OMEN_MODEL_42263,
            OmenBetaStation,
            OMEN_x360,
            OMEN_X2,
            /// <summary>
            /// The explicit 79 equals what implicit counting would give here, so it pins the
            /// numbering. If one member were added above without renumbering, OMEN_X2 would also
            /// become 79 and share its value with Jamaica.
            /// </summary>
            Jamaica = 79,
            Tianna = 80,
            /// <summary>
            /// After Tianna = 80 the count continues implicitly: MelioVictus is 81, MelioOmen 82,
            /// LarkHalo4080 83, and the four OMEN_HAS_INTEL_*_GEN members 84 to 87. The run ends
            /// exactly where EightZone = 88 begins.
            /// </summary>
            MelioVictus,
            MelioOmen,
            LarkHalo4080,
            OMEN_HAS_INTEL_11_GEN,
            OMEN_HAS_INTEL_12_GEN,
            OMEN_HAS_INTEL_13_GEN,
            OMEN_HAS_INTEL_14_GEN,
            /// <summary>
            /// From EightZone down to QUAKER_SG every value is written out and rises by one, from
            /// 88 to 164. Moving lines inside this block changes no existing number. A new member
            /// still needs a value no other member uses, because ArgbChassisLight2Fans and the
            /// members after it start at 165.
            /// </summary>
            EightZone = 88,
            FourZone = 89,
            KingStonFuryThreeZone = 90,
            OMEN14 = 91,
            OMEN16 = 92,
            OMEN17 = 93,
            ThreeZoneA = 94,
            ThreeZoneB = 95,
            ThreeZoneC = 96,
            // Desktop models named by 150 PowerOptionBg; numbers follow on.
            OMEN25L = 97,
            OMEN30L = 98,
            OMEN35L = 99,
            OMEN45L = 100,
            // Orisa desktops named by 044 MemoryLightingModule; numbers follow on.
            Scylla = 101,
            Shaga = 102,
            Gaia = 103,
            Gaia_Top = 104,
            // Notebook platforms named by 114 FourZoneModule; numbers follow on.
            APLillet = 105,
            Ares = 106,
            Ash = 107,
            Avenger = 108,
            BaggyShorts2023 = 109,
            Baghera = 110,
            Blackfin2023 = 111,
            BountyBell2023 = 112,
            ChillBlast2023 = 113,
            Cobalt = 114,
            CyclopsLite = 115,
            DauntlessDrave2023 = 116,
            DoveEye = 117,
            Draco = 118,
            FlyingDutchman = 119,
            FuturePenguin2023 = 120,
            Gohan = 121,
            Kyogre = 122,
            LakeSide = 123,
            MagicTalent = 124,
            Magpie = 125,
            MagpieB = 126,
            Malachite = 127,
            Marlins = 128,
            Mike = 129,
            MoonRiver = 130,
            NorthStar2023 = 131,
            Oryx = 132,
            Papelbon = 133,
            Pirates = 134,
            Plover = 135,
            Poran = 136,
            Saba = 137,
            Shark = 138,
            Talon = 139,
            Trambo = 140,
            VengefulVader2023 = 141,
            Wahoo = 142,
            Witch = 143,
            // Desktop models named by 163 MemoryLightingBg (DIMM slot mapping); numbers follow on.
            DragonFlyCanyon = 144,
            DragonFlyCanyonUMA = 145,
            Svengali = 146,
            SvengaliElevation = 147,
            RavenRidge = 148,
            WildberryPie = 149,
            KUMA = 150,
            Dillon = 151,
            OmenTransceiverDesktopPC = 152,
            OmenTransceiverDesktopPCT2 = 153,
            // Notebook platforms with per-key RGB keyboards named by 080 DraxLightingBg; numbers follow on.
            REMUS15 = 154,
            LAGOON_HP = 155,
            LAGOON_OORT = 156,
            GALE = 157,
            HIGGS_HP = 158,
            HIGGS_OORT = 159,
            HAYES_MAINSTREAM = 160,
            NIAGARA_HP = 161,
            NIAGARA_OORT = 162,
            CYBUG_100 = 163,
            QUAKER_SG = 164,
            // ARGB chassis lighting kits whose firmware 099 SnowballLightingBg checks; numbers follow on.
            ArgbChassisLight2Fans = 165,
            ArgbChassisLight1Fan = 166,
            // Notebook platform named by 076 MacrosModule (four-zone keyboard, else handled as Dragons10); numbers follow on.
            ShaoFasterNotebook = 167,
            // Notebook platforms whose battery-drain PL1 floor differs (188 AdaptivePowerControlV1).
            N18,
            X41,
            // Lighting devices and platforms named by 200 ArticunoLightingModule; no detection in the tree sets them; numbers follow on.
            EtherSnowball,
            EtherEsnowflake,
            OrisaKeyboard,
            OrisaChassis,
            EtherOrisaKeyboard,
            EtherOrisaChassis,
            GenericRGB,
            GenericARGB,
            EtherLapras,
            EtherNoctali,
            NoctaliRMT,
            SnowballRMT,
            TygerShark,
            TygerSharkRMT,
            Oriole,
            OrioleRMT,
            PericoSH,
            PericoSV,
            Reaper,
            ReaperRMT,
            RSaolaSH,
            RSaolaSV,
            MacawCMIO5,
            MacawNahsra,
            MacawOribe,
            AkiraCMIO1,
            // Platforms named by 190 AutoOverclockingModule (BIOS download table, PL1 and benchmark-time tables); numbers follow on.
            Desktop,
            AIO,
            Workstation,
            _4BE1,
            _4BD7,
            _4BDC,
            _8C2E,
            _8BCB,
            _8C77,
            _8BAD,
            _878A,
        }

        /// <summary>
        /// Unlike DeviceType, every member here has an explicit value, and the values run from 0 to
        /// 196 without gaps, so the order of the lines does not affect the numbers. Members are
        /// also compared as text. The feature checks in this document call ToString on a member and
        /// test whether a list of feature strings contains it. Renaming a member therefore changes
        /// what it matches, even though its number stays the same.
        /// </summary>
        public enum DeviceFeature
        {
            /// <summary>
            /// SystemInfo is 0 and so is the default value of DeviceFeature; an unset feature
            /// variable reads as SystemInfo.
            /// </summary>
            SystemInfo = 0, //System Info page
            /// <summary>
            /// Overclocking is 1 here but 0 in DeviceBackgroundFeature, because the two enums do
            /// not share numbers.
            /// </summary>
            Overclocking = 1, //CPU OC
            DragonLighting = 2,
            PerseusLighting = 3,
            TyphonLighting = 4,
            KeyboardLighting = 5,
            KeyboardRemap = 6,
            MouseMacros = 7, // mouse macro
            MouseLighting = 8,
            KeyboardMacros = 9, // keyboard macro
            HeadsetLighting = 10,
            NetworkBooster = 11,
            Macros = 12, //keyboard and mouse macros
            Settings = 13,  //lighting setting page
            Cooling = 14,
            GraphicsSwitcher = 15,
            LCDDisplay = 16,
            FanControl = 17,
            /// <summary>
            /// FourZone shows how far the numbering diverges: it is 18 here, 89 in DeviceType and 9
            /// in DeviceBackgroundFeature.
            /// </summary>
            FourZone = 18,
            PerformanceControl = 19,
            LightSync = 20,
            MouseSetting = 21,
            McCreePower = 22, //RGB
            TracerLighting = 23,
            DrxMirror = 24,
            DisplayLighting = 25,
            DisplayPerformance = 26,
            DisplayPicture = 27,
            TuringLighting = 28,
            DraxLighting = 29,
            DojoLighting = 30,
            TurbulenceLighting = 31,
            TurbulencePerformance = 32,
            TurbulencePicture = 33,
            McCreeSetting = 34,
            McCreeLighting = 35,
            McCreeMacro = 36,
            MousePadLighting = 37,
            Lumiere2Lighting = 38,
            HeadsetZazuLighting = 39,
            HeadsetZazuCooling = 40,
            HeadsetZazuSettings = 41,
            HeadsetAudioLab = 42,
            HeadsetZazuAudioLab = 43,
            HeadsetSombraAudioLab = 44,
            HeadsetFoghornAudioLab = 45,
            SpeakerViperAudioLab = 46,
            SpeakerViperLighting = 47,
            HeadsetPharahPower = 48, //RGB
            HeadsetPharahAudioLab = 49,
            HeadsetPharahLighting = 50,
            HeadsetPharahSettings = 51,
            Woody2Lighting = 52,
            Woody2Macro = 53,
            JawaDisplay = 54,
            JawaLighting = 55,
            JawaPicture = 56,
            MemoryLighting = 57,
            Daffy2Lighting = 58,
            Daffy2Macro = 59,
            Daffy2Setting = 60,
            Drake2Lighting = 61,
            Drake2Macro = 62,
            Drake2Setting = 63,
            EwokPicture = 64,
            EwokDisplay = 65,
            OrisaLighting = 66,
            EwokLighting = 67,
            WinstonPower = 68, //RGB
            WinstonLighting = 69,
            WinstonMacro = 70,
            WinstonSetting = 71,
            CirrusDisplay = 72,
            CirrusPicture = 73,
            JolteonPower = 74, //RGB
            JolteonLighting = 75,
            JolteonMacro = 76,
            JolteonSetting = 77,
            RathPicture = 78,
            RathDisplay = 79,
            Undervolting = 80,
            HypnoPicture = 81,
            HypnoSettings = 82,
            HypnoOverlay = 83,
            ReddPicture = 84,
            ReddSettings = 85,
            ReddOverlay = 86,
            NookPicture = 87,
            NookSettings = 88,
            NookOverlay = 89,
            KKSliderPicture = 90,
            KKSliderSettings = 91,
            KKSliderOverlay = 92,
            GulliverPicture = 93,
            GulliverSettings = 94,
            GulliverOverlay = 95,
            IsabellePicture = 96,
            IsabelleSettings = 97,
            IsabelleOverlay = 98,
            BlathersPicture = 99,
            BlathersSettings = 100,
            BlathersOverlay = 101,
            ResettiPicture = 102,
            ResettiSettings = 103,
            ResettiOverlay = 104,
            JynxPicture = 105,
            JynxSettings = 106,
            JynxOverlay = 107,
            MewPicture = 108,
            MewLighting = 109,
            MewSettings = 110,
            MewOverlay = 111,
            PowerOption = 112,
            ArticunoLighting = 113,
            SystemOptimizer = 114,
            ArticunoChassisLighting = 115,
            /// <summary>
            /// The memory overclocking check in this document looks for the exact text MemoryOC in
            /// the per-system and platform feature lists, so this spelling is what it matches.
            /// </summary>
            MemoryOC=116,
            BIOSUndervolting = 117,
            CurveOptimizer = 118,
            RaidenPicture = 119,
            RaidenSettings = 120,
            RaidenOverlay = 121,
            SpyroPicture = 122,
            SpyroSettings = 123,
            SpyroOverlay = 124,
            PaRappaPicture = 125,
            PaRappaSettings = 126,
            PaRappaOverlay = 127,
            RatchetPicture = 128,
            RatchetSettings = 129,
            RatchetOverlay = 130,
            ClankPicture = 131,
            ClankSettings = 132,
            ClankOverlay = 133,
            DrakePicture = 134,
            DrakeAudio = 135,
            DrakeSettings = 136,
            DrakeOverlay = 137,
            CrashPicture = 138,
            CrashLighting = 139,
            CrashSettings = 140,
            CrashOverlay = 141,
            CrashAudio = 142,
            SpikePicture = 143,
            SpikeLighting = 144,
            SpikeSettings = 145,
            SpikeOverlay = 146,
            SpikeAudio = 147,
            SlyPicture = 148,
            SlyLighting = 149,
            SlySettings = 150,
            SlyOverlay = 151,
            SlyAudio = 152,
            GameStore = 153,
            MegaDrivePicture = 154,
            MegaDriveLighting = 155,
            MegaDriveSettings = 156,
            MegaDriveOverlay = 157,
            MegaDriveAudio = 158,
            MegaDriveGearSwitch = 159,
            SackboyPicture = 160,
            SackboySettings = 161,
            SackboyOverlay = 162,
            PlatformLighting = 163,
            DaisyChainFanControl= 164,
            DaisyChainLighting =165,
            /// <summary>
            /// The CPU overclocking check accepts either this name or Overclocking in a feature
            /// list, and both count the same for that check.
            /// </summary>
            OMENOverclocking = 166,
            UMAmode = 167,
            Scenes = 168,
            MultiZone5 = 169,
            Zone3 = 170,
            MultiZone22 = 171,
            ThermalUndervolting = 172,
            SoftwareUndervolt = 173,
            RemapKeys = 174,
            MultiZone4 = 175,
            LEDZone = 176,
            DrugDetection = 177,
            WindowMirror = 178,
            DrugLighting = 179,
            ArticunoOne = 180,
            ArticunoTwo = 181,
            ArticunoThree = 182,
            GpuSwitcher = 183,
            PowerModeControl = 184,
            AMDCurveOptimizer = 185,
            FanV2PowerMode = 186,
            IntelPowerButtonControlVoodoo = 187,
            LegacyPowerButtonControl = 188,
            NonHyPowerButtonControlVoodoo = 189,
            OmenOptionalUnifiedSettings = 190,
            PowerButtonControl = 191,
            PowerButtonControlVoodoo = 192,
            TUFX = 193,
            OverclockingControl = 194,
            IntelPerformanceTuningProtection = 195,
            // BIOS-based Intel overclocking, named by 071 OverclockingModule and 190 AutoOverclockingModule (features are matched by name); number follows on.
            OverclockingBIOS = 196,
        }

        /// <summary>
        /// A separate set of background features, numbered explicitly from 0 to 40. Several names
        /// repeat from DeviceFeature with other values, so converting between the two enums through
        /// the integer lands on a different member. For example, DeviceFeature.DragonLighting is 2,
        /// and casting 2 to DeviceBackgroundFeature gives PerseusLighting. Converting by name keeps
        /// the meaning; converting by number does not.
        /// </summary>
        public enum DeviceBackgroundFeature
        {
            /// <summary>
            /// Overclocking is 0 and so is the default value of this enum.
            /// </summary>
            Overclocking = 0,
            DragonLighting = 1,
            PerseusLighting = 2,
            TyphonLighting = 3,
            MouseLighting = 4,
            HeadsetLighting = 5,
            NetworkBooster = 6,
            MarlinsMacro = 7,
            DragonKBMcu = 8,
            FourZone = 9,
            OmenKey = 10,
            PerformanceControl = 11,
            DragonChassisLighting = 12,
            TyphonLightingBg = 13,
            TracerLightingBg = 14,
            TuringBg = 15,
            DraxLightingBg = 16,
            DraxSettingBg = 17,
            Lumiere2LightingBg = 18,
            MemoryLightingBg = 19,
            OrisaLightingBg = 20,
            PowerOptionBg = 21,
            FanControlBg = 22,
            OverclockingAMDBg = 23,
            ArticunoLightingBg =24,
            SnowballLightingBg = 25,
            EasterEggBg = 26,
            NoctaliLightingBg = 27,
            DojoLightingBg = 28,
            HpseuDetectionBg = 29,
            VirtualCamera = 30,
            VirtualAudioBg = 31,
            OverlayBg = 32,
            KeyboardRemapBg = 33,
            LCDDisplayBg = 34,
            CalvaVel = 35,
            DaisyChainFanBg = 36,
            DaisyChainLightingBg =37,
            ChassisLighting = 38,
            ChargingStation = 39,
            /// <summary>
            /// ChargingStationLighting has the highest value, 40, and has no trailing comma, so a
            /// member added after it needs a comma here.
            /// </summary>
            ChargingStationLighting = 40
        }



    }
}
