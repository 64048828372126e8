using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Onboarding.AgeGate
{
    /// <summary>
    /// Enum value for the status of the user age.
    /// </summary>
    public enum AgeStatus
    {
        /// <summary>
        /// Represents the unknown state.
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents the ask for age state.
        /// </summary>
        AskForAge,

        /// <summary>
        /// Represents the age of consent state.
        /// </summary>
        AgeOfConsent,

        /// <summary>
        /// Represents the not of age state.
        /// </summary>
        NotOfAge,
    }

    /// <summary>
    /// An interface that provides functions to operate on the age gate file.
    /// </summary>
    public interface IAgeGateFileManager
    {
        /// <summary>
        /// Writes age gate file data.
        /// </summary>
        /// <param name="minAge">The minimum age.</param>
        /// <param name="timeOut">The timeout.</param>
        Task<string> WriteMinDataToAgeGateFileAsync(int minAge, string timeOut);

        /// <summary>
        /// Sets date of birth for the specified user.
        /// </summary>
        Task<string> SetUserDateOfBirthAsync(string userId, DateTime dob);

        /// <summary>
        /// Sets date of birth for the specified user with an option to raise the event.
        /// </summary>
        Task<string> SetUserDateOfBirthAsync(string userId, DateTime dob, bool shouldRaiseDateOfBirthChangedEvent);

        /// <summary>
        /// Gets the age of the specified user.
        /// </summary>
        Task<int> GetUserAgeAsync(string userId);

        /// <summary>
        /// Gets date of birth for the specified user.
        /// </summary>
        Task<DateTime> GetUserDateOfBirthAsync(string userId);

        /// <summary>
        /// Gets the time that the specified user's data was updated.
        /// </summary>
        Task<DateTime> GetTimeUserDataWasUpdatedAsync(string userId);

        /// <summary>
        /// Gets the age status for the specified user.
        /// </summary>
        Task<AgeStatus> GetAgeStatusAsync(string userId);
    }
}
