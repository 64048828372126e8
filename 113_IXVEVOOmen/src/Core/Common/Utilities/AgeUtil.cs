using IXVEVO.Omen.Onboarding.AgeGate;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.IO.Abstractions;
using Windows.Storage;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static class AgeUtil
    {
        private static readonly string AGE_GATE_FOLDER = "OMEN";

        /// <summary>
        /// Calculates the age in years of a given date of birth from the given "today" 
        /// </summary>
        /// <param name="dateOfBirth">birthday date</param>
        /// <param name="today">date now</param>
        /// <returns></returns>
        public static int CalculateAge(DateTime dateOfBirth, DateTime today)
        {
            int age;
            // Counts a birthday in the current year as reached; it is reduced by one below if that
            // has not happened yet.
            age = today.Year - dateOfBirth.Year;

            // Example: born 2000-06-15 and today 2024-06-14 gives 24, and 2000-06-15 is after
            // 2000-06-14, so the age is 23.
            if (dateOfBirth.Date > today.AddYears(-age))
            {
                age--;
            }

            return age;
        }

        /// <summary>
        /// Converts a given age in years to a DateTime.  This returns the subtraction of the given age in years
        /// to the "today" DateTime given
        /// </summary>
        /// <param name="age"></param>
        /// <param name="today">date now</param>
        /// <returns></returns>
        public static DateTime ConvertAgeToDate(int age, DateTime today)
        {
            // AddYears clamps Feb 29 to Feb 28 in non-leap years.
            DateTime birthday = today.AddYears(-age);
            return birthday;
        }

        public static Task<AgeGateFileManager> GetFileManager(Action<string> logCallback, string appName = "", string appVersion = "")
        {
            if (Application.Current != null)
            {
                //set to default
                if (string.IsNullOrEmpty(appName))
                {
                    // Defaults are filled only when a WPF Application exists; otherwise empty
                    // strings are passed on.
                    appName = Application.ResourceAssembly.GetName().Name;
                }

                if (string.IsNullOrEmpty(appVersion))
                {
                    appVersion = Application.ResourceAssembly.GetName().Version.ToString();
                }
            }

            string cacheFolderPath = string.Empty;

            // Needs package identity and a publisher cache folder declared in the manifest;
            // without them this throws.
            cacheFolderPath = ApplicationData.Current.GetPublisherCacheFolder(AGE_GATE_FOLDER).Path;

            return AgeGateFileManager.Create(appName, appVersion, logCallback, cacheFolderPath, "sharedagegate.json", null); //first we will default the file system to null since only our host is using it
        }
    }
}
