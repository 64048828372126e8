/*
 * Validates account field values through one shared instance, returning an error message for a bad
 * value and an empty string for a good one. Only the gamer handle is checked: first against the
 * length limit, then against a server-side error stored in GamerHandlerBackendError. That stored
 * error keeps being reported until it is set back to null or empty. Because the instance is
 * shared, every caller sees the same stored error.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Validator for the UnifiedAccountInfo.
    /// This is a Singleton pattern.
    /// </summary>
    public sealed class UnifiedAccountInfoValidator
    {
        /// <summary>
        /// Length is counted in UTF-16 characters: 20 passes and 21 returns the max-length message.
        /// </summary>
        public readonly int gamerHandlelengthValidMaxLength = 20;

        private string _gamerHandleBackendError;

        public string GamerHandlerBackendError { get => _gamerHandleBackendError; set => _gamerHandleBackendError = value; }

        public string CheckFieldsValueIsValid(UnifiedAccountInfoFields field, string value)
        {
            // Null fails for every field with the literal "InvalidEntry", not a localized
            // resource.
            if (value == null)
            {
                return "InvalidEntry";
            }

            if (field == UnifiedAccountInfoFields.GamerHandle)
            {
                if (value.Length > gamerHandlelengthValidMaxLength)
                {
                    return IXVEVO.UnifiedLogin.Properties.Resources.ErrorMessage_Max_Length;
                }

                // The length check runs before this one, so an over-long handle shows the length
                // message even while a server error is stored.
                if (GamerHandlerBackendError != null && GamerHandlerBackendError.Length > 0)
                {
                    return GamerHandlerBackendError;
                }

                return "";
            }
            else
            {
                // Every field other than GamerHandle is rejected and logged.
                Log.Error("CheckFieldsValueIsValid: Invalid field:" + "InvalidEntry");
                return "InvalidEntry";
            }
                
        }

        /// <summary>
        /// Created once, when the type is first used; the runtime makes this static initialization
        /// thread-safe.
        /// </summary>
        private static readonly UnifiedAccountInfoValidator instance = new UnifiedAccountInfoValidator();

        /// <summary>
        /// provides global access to instance(i.e. UnifiedAccountInfoValidator.Instance)
        /// </summary>
        public static UnifiedAccountInfoValidator Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
