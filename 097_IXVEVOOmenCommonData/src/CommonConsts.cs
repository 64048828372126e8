/*
 * Holds the constants shared by the other classes: registry value names under one key,
 * command-line switches, file names, and paths. The static readonly paths are computed once, when
 * the class is first used. They are built from the location of the running assembly or from
 * Windows known folders, so they follow wherever the executables are deployed. The main and GUI
 * executable paths assume both executables sit in the same directory as this assembly.
 */
namespace IXVEVO.Omen.CommonData
{
    using System;
    using System.IO;
    using System.Reflection;

    public class CommonConsts
    {
        public const string ResultFile = "Intelligent.result";

        public const string AppFolder = "HPOMEN";

        public const string MainAppName = "OmenAutoOC";

        public const string GuiAppName = "OmenAutoOcUI";

        public const string RegPath = @"SOFTWARE\IXVEVO\OMEN Ally\AutoOC";

        public const string ArgFromDesktop = "/d";

        public const string ArgFromLogonScreen = "/s";

        public const string RegNameIsAdjusted = "IsAdjusted";

        public const string RegOcCoreRatio = "OcCoreRatio";

        public const string RegOcCacheRatio = "OcCacheRatio";

        public const string RegOcCoreVoltageOffset = "OcCoreVoltageOffset";

        public const string RegOcBenchmarkScore = "OcBenchmarkScore";

        public const string RegIsAutoOcDone = "IsAutoOcDone";

        public const string RegIsProfileSet = "IsProfileSet";

        public const string RegProfileNo = "ProfileNo";

        public const string RegSettingRatio = "SettingRatio";

        public const string RegProgress = "CurrentProgress";

        public const string RegProfiles = "Profiles";

        public const string ToastFlagFileName = "Toast.flg";

        public static readonly string AppLocalDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public static readonly string ProgramDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Static readonly fields are initialised in textual order, so ExePath must stay above
        /// ExeDir, and ExeDir must stay above the three paths built from it.
        /// </summary>
        public static readonly string ExePath = Assembly.GetExecutingAssembly().Location;

        public static readonly string ExeDir = Path.GetDirectoryName(ExePath);

        public static readonly string MainExePath = Path.Combine(ExeDir, MainAppName + ".exe");

        public static readonly string GuiExePath = Path.Combine(ExeDir, GuiAppName + ".exe");

        public static readonly string ProfileDir = Path.Combine(ExeDir, "Profiles");

        /// <summary>
        /// Built from ProgramData, a fixed subfolder and the GUI app name. ScreenSaver.Install
        /// combines this directory with the GUI executable name and writes the result into the
        /// registry as the screen saver.
        /// </summary>
        public static readonly string GuiAppTargetDir = Path.Combine(ProgramDataDir + @"\IXVEVO", GuiAppName);

        public static readonly string SystemSaveDir = @"C:\SYSTEM.SAV";
    }
}
