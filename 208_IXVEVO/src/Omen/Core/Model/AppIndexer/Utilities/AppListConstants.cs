/*
 * Holds the all-users and current-user Start Menu folder paths, read once from the environment
 * when the class is first used.
 */
namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities
{
    using System;

    public static class AppListConstants
    {
        public static readonly string COMMON_START_MENU_PATH_RAW = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
        public static readonly string USER_START_MENU_PATH_RAW = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
    }
}
