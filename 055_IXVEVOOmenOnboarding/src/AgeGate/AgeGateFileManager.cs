using IXVEVO.Omen.Onboarding.AgeGate.Events;
using IXVEVO.Omen.Onboarding.AgeGate.Model;
using IXVEVO.Omen.Onboarding.Utilities;
using Newtonsoft.Json;
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Onboarding.AgeGate
{
    /// <summary>
    /// Handles the age gate file through different operations.
    /// </summary>
    public sealed class AgeGateFileManager : IAgeGateFileManager
    {
        /// <summary>
        /// Marks a missing age, and also marks "read the minimum age from the file" in
        /// DetermineStatusAsync.
        /// </summary>
        private const int NO_AGE_PROVIDED = -1;

        private readonly AgeGateDataHandler _ageGateDataHandler;
        private readonly string _appName;
        private readonly string _appVersion;
        private readonly Action<string> _logCallback;

        /// <summary>
        /// Creates a new instance of the <see cref="AgeGateFileManager"/> class.
        /// </summary>
        public static Task<AgeGateFileManager> Create(string appName, string appVersion, Action<string> logCallback, string folderPath, string fileName = "sharedagegate.json", IFileSystem fileSystem = null)
        {
            fileSystem ??= new FileSystem();
            var ageGateFile = new AgeGateFile(appName, appVersion, fileName, folderPath);
            var ageGateDataHandler = AgeGateDataHandler.Create(fileSystem, fileName, folderPath, logCallback);
            var mgr = new AgeGateFileManager(ageGateFile, ageGateDataHandler, logCallback);
            return Task.FromResult(mgr);
        }

        private AgeGateFileManager(AgeGateFile ageGateFile, AgeGateDataHandler ageGateDataHandler, Action<string> logCallback)
        {
            _appName = ageGateFile.AppName;
            _appVersion = ageGateFile.AppVersion;
            _logCallback = logCallback;
            _ageGateDataHandler = ageGateDataHandler;
        }

        private void Log(string msg)
        {
            _logCallback(msg);
        }

        private void LogError(string msg)
        {
            _logCallback($"AgeGateFileManager Error: {msg}");
        }

        /// <summary>
        /// Sets the date of birth for the specified user.
        /// </summary>
        public async Task<string> SetUserDateOfBirthAsync(string userId, DateTime dob)
        {
            // Age is worked out from local today and stored alongside the birth date, so it goes
            // stale; the status check works it out again from the birth date.
            var age = CommonUtilities.CalculateAge(dob, DateTime.Today);
            var fileResult = await _ageGateDataHandler.WriteUserDataToFile(userId, age, dob, _appName, _appVersion);
            // Raised even when the write failed.
            AgeGateEvents.RaiseUserSetDateOfBirth(new AgeGateUserSetDateOfBirthEventArgs(userId));
            return HandleFileResult(fileResult);
        }

        /// <summary>
        /// Sets the date of birth for the specified user and raises the event if specified.
        /// </summary>
        public async Task<string> SetUserDateOfBirthAsync(string userId, DateTime dob, bool shouldRaiseDateOfBirthChangedEvent)
        {
            var age = CommonUtilities.CalculateAge(dob, DateTime.Today);
            var fileResult = await _ageGateDataHandler.WriteUserDataToFile(userId, age, dob, _appName, _appVersion);
            if (shouldRaiseDateOfBirthChangedEvent)
            {
                AgeGateEvents.RaiseUserSetDateOfBirth(new AgeGateUserSetDateOfBirthEventArgs(userId));
            }
            return HandleFileResult(fileResult);
        }

        /// <summary>
        /// Gets the user's age if they have provided a date of birth.
        /// </summary>
        public async Task<int> GetUserAgeAsync(string userId)
        {
            var userAgeAsString = await _ageGateDataHandler.GetUserAgeAsync(userId);
            var userAge = NO_AGE_PROVIDED;
            try
            {
                if (int.TryParse(userAgeAsString, out var parsedUserAge))
                {
                    userAge = parsedUserAge;
                }
            }
            catch (FormatException exception)
            {
                LogError(exception.Message);
            }

            return userAge;
        }

        /// <summary>
        /// Gets the user's date of birth if they have provided one.
        /// </summary>
        public async Task<DateTime> GetUserDateOfBirthAsync(string userId)
        {
            // DateTime.MaxValue means no birth date was found.
            var userDOB = DateTime.MaxValue;
            try
            {
                var userDateOfBirthAsString = await _ageGateDataHandler.GetUserDateOfBirthAsync(userId);
                if (DateTime.TryParse(userDateOfBirthAsString, out var dob))
                {
                    userDOB = dob;
                }
            }
            catch (Exception exception)
            {
                LogError(exception.ToString());
            }

            return userDOB;
        }

        /// <summary>
        /// Gets the time the user data was updated.
        /// </summary>
        public async Task<DateTime> GetTimeUserDataWasUpdatedAsync(string userId)
        {
            var timeUserDataWasUpdatedAsString = await _ageGateDataHandler.GetTimeUserDataWasUpdated(userId);
            var timeUserDataWasUpdated = DateTime.MaxValue;
            try
            {
                timeUserDataWasUpdated = DateTime.Parse(timeUserDataWasUpdatedAsString);
            }
            catch (FormatException exception)
            {
                LogError(exception.Message);
            }

            return timeUserDataWasUpdated;
        }

        private bool IsOfAge(int minimumAgeOfConsent, int userAge)
        {
            return userAge >= minimumAgeOfConsent;
        }

        /// <summary>
        /// Gets the user's age status - NotOfAge, AskForAge, AgeOfConsent, Unknown.
        /// </summary>
        public async Task<AgeStatus> GetAgeStatusAsync(string userId)
        {
            return await DetermineStatusAsync(userId, NO_AGE_PROVIDED);
        }

        /// <summary>
        /// Gets the user's age status against the given minimum age instead of MINAGE from the
        /// file, as rewards does with its own minimum age.
        /// </summary>
        public Task<AgeStatus> GetAgeStatusAsync(string userId, int minAge)
        {
            return DetermineStatusAsync(userId, minAge);
        }

        /// <summary>
        /// True when the user is the one stored as the current rewards user.
        /// </summary>
        public async Task<bool> IsCurrentRewardsUserAsync(string userId)
        {
            var currentRewardsUser = await _ageGateDataHandler.GetCurrentRewardsUser();
            return !string.IsNullOrEmpty(userId) && userId == currentRewardsUser;
        }

        /// <summary>
        /// Stores the user as the current rewards user.
        /// </summary>
        public async Task<string> SetCurrentRewardsUserAsync(string userId)
        {
            var fileResult = await _ageGateDataHandler.WriteCurrentRewardsUser(userId);
            return HandleFileResult(fileResult);
        }

        /// <summary>
        /// A minAge of -1 means use MINAGE from the file; if that is "null" or not a number,
        /// int.Parse throws and the status is Unknown.
        /// </summary>
        private async Task<AgeStatus> DetermineStatusAsync(string userId, int minAge)
        {
            try
            {
                var userAge = NO_AGE_PROVIDED;
                var userDateOfBirth = await GetUserDateOfBirthAsync(userId);
                if (userDateOfBirth != DateTime.MaxValue)
                {
                    // Uses UTC now, while SetUserDateOfBirthAsync uses local today, so the two
                    // ages can differ near midnight.
                    userAge = CommonUtilities.CalculateAge(userDateOfBirth, DateTime.UtcNow);
                }

                var minimumAgeFromFile = await _ageGateDataHandler.GetMinimumAge();
                if (minAge == NO_AGE_PROVIDED)
                {
                    minAge = int.Parse(minimumAgeFromFile);
                }

                // A missing birth date gives -1, which is never of age when the minimum is
                // positive, so the result falls through to the re-ask check.
                if (IsOfAge(minAge, userAge))
                {
                    return AgeStatus.AgeOfConsent;
                }

                // minAge or userAge did not work
                return await CanAskForAge(userId).ConfigureAwait(false) ? AgeStatus.AskForAge : AgeStatus.NotOfAge;
            }
            catch (Exception exception)
            {
                LogError(exception.Message);
                return AgeStatus.Unknown;
            }
        }

        /// <summary>
        /// Determines if the user has provided a date of birth and if the time since they provided one is greater then the time out value in the age gate file. Returns true if greater then the time out value, false otherwise.
        /// </summary>
        public async Task<bool> CanAskForAge(string userId)
        {
            // Any failure in parsing gives false, which turns into NotOfAge.
            var canAskForAge = false;
            try
            {
                var timeOutFromFile = await _ageGateDataHandler.GetTimeOut();
                var timeOut = double.Parse(timeOutFromFile);
                var timeUserDataWasUpdatedAsString = await _ageGateDataHandler.GetTimeUserDataWasUpdated(userId);
                var timeUserDataWasUpdated = DateTime.Parse(timeUserDataWasUpdatedAsString);

                // The MaxValue "never updated" marker means the user was never asked, so asking is
                // allowed.
                if (Math.Abs((DateTime.MaxValue - timeUserDataWasUpdated).TotalMinutes) < 1)
                {
                    return true;
                }
                // Example: with timeout "48" and an update 50 hours ago, the update is older than
                // now minus 48 hours, so the result is true.
                var ageAskValue = DateTime.UtcNow.AddHours(-timeOut);
                canAskForAge = timeUserDataWasUpdated < ageAskValue;
            }
            catch (Exception exception)
            {
                LogError(exception.Message);
            }

            return canAskForAge;
        }

        /// <summary>
        /// Writes the minimum age and time out values to the age gate file.
        /// </summary>
        public async Task<string> WriteMinDataToAgeGateFileAsync(int minAge, string timeOut)
        {
            var fileResult = await _ageGateDataHandler.WriteMinDataToFile(minAge, timeOut, _appName, _appVersion);
            return HandleFileResult(fileResult);
        }

        private string HandleFileResult(string result)
        {
            // Any result other than exactly "Success" is logged and collapsed to "Error".
            if (string.IsNullOrEmpty(result) || !result.Equals("Success"))
            {
                LogError(result);
                return "Error";
            }
            return result;
        }
    }
}
