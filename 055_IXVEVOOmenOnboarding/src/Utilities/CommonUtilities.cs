using System;
using System.IO;


namespace IXVEVO.Omen.Onboarding.Utilities
{
    /// <summary>
    /// Common utilities class that all projects could reference.
    /// </summary>
    public static class CommonUtilities
    {
        #region common methods
        /// <summary>
        /// Get station folder path.
        /// </summary>
        /// <returns>the station debug folder path.</returns>
        public static string GetDebugFolderPath()
        {
            string debugFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                  Constants.SHARED_DIRECTORY,
                                                  Constants.AGE_GATE_FOLDER_DEBUG);
            return debugFolderPath;
        }

        /// <summary>
        /// Accurately calculate the age, compare to DateTime.AddYears.
        /// Consider leap year matters.
        /// </summary>
        /// <param name="dateOfBirth">given date of birth.</param>
        /// <returns>given age.</returns>
        public static int CalculateAge(DateTime dateOfBirth, DateTime today)
        {
            int givenAge = today.Year - dateOfBirth.Year;
            if (dateOfBirth.Date > today.AddYears(-givenAge))
            {
                givenAge--;
            }

            return givenAge;
        }

        /// <summary>
        /// Convert age to related date of birth.
        /// </summary>
        public static DateTime ConvertAgeToDate(int age, DateTime today)
        {
            return today.AddYears(-age);
        }
        #endregion
    }
}
