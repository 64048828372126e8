using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using ProfileResource = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources;
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    public enum AccountInfoFields
    {
        FirstName,
        LastName,
        Email,
        GamerHandle
    }

    /// <summary>
    /// Shared through Instance, so the two backend error properties persist across calls. A backend
    /// error stays returned for its field until it is set to null or empty.
    /// </summary>
    public sealed class AccountInfoValidator
    {
        private string _gamerHandleBackendError;
        private string _emailBackendError;

        private readonly string EmailRegEx = @"^[A-Za-z0-9.$&'+=_-]{1,249}@[A-Za-z0-9-]{1,249}\.[\.A-Za-z0-9]{2,249}$";
        private readonly string TwoPeriodsRegEx = @".*\.\..*"; //checks for 2 periods in a row
        private readonly string DomainStartsWithHyphenRegex = @"^.*@-.+\..*$"; //the domain name, the text between the @symbol and the first period, cannot start with a hypen
        private readonly string DomainEndsWithHyphenRegex = @"^.*@.+-\..*$"; //the domain name, the text between the @symbol and the first period, cannot end with a hyphen

        public readonly int gamerHandlelengthValidMaxLength = 20;

        public AccountInfoValidator()
        {
        }

        public string GamerHandlerBackendError
        {
            get
            {
                return _gamerHandleBackendError;
            }
            set
            {
                _gamerHandleBackendError = value;
            }
        }

        public string EmailBackendError
        {
            get
            {
                return _emailBackendError;
            }
            set
            {
                _emailBackendError = value;
            }
        }

        // Verify the value is valid. Returns an empty string when it is,
        // otherwise the error message
        public string CheckFieldsValueIsValid(AccountInfoFields field, string value)
        {
            // The caller treats any non-empty result as an error, so this literal is shown as the
            // message.
            if (value == null)
            {
                // Null value = invalid entry
                return "InvalidEntry";
            }

            switch (field)
            {   //Gamer Handle only valid if it is 20 characters or less. 
                case AccountInfoFields.GamerHandle:
                    // Up to 20 characters passes and 21 fails. An empty handle passes this check.
                    if (value.Length > gamerHandlelengthValidMaxLength)
                        return Resources.ErrorMessage_Max_Length;
                    // Checked after the length check, so a length error hides any backend error.
                    if (GamerHandlerBackendError != null && GamerHandlerBackendError.Length > 0)
                    {
                        return GamerHandlerBackendError;
                    }
                    break;

                //Field is valid if length is greater than zero and less then max length
                case AccountInfoFields.FirstName:
                    // Only an empty string fails here. Whitespace-only names pass, and 256
                    // characters is still valid.
                    if (value.Length <= 0)
                        return Resources.FieldRequired;
                    if (value.Length > 256)
                        return ProfileResource.ErrorTextNameTooLong;
                    break;
                //Field is valid if length is greater than zero and less then max length
                case AccountInfoFields.LastName:
                    if (value.Length <= 0)
                        return Resources.FieldRequired;
                    if (value.Length > 256)
                        return ProfileResource.ErrorTextNameTooLong;
                    break;
                //Email is valid if fits the following criteria:
                //1-249 alphanumeric character and special characters ($&'+=_-.) before @ symbol
                //1-249 alphanumeric characters after the @ symbol
                //period between alphanumeric(s) in domain
                //2-249 alphanumeric characters after period
                //One email maximum, cannot have two emails in one string (total of exactly one @ symbol)
                //Total character count of email cannot exceed 254 characters.
                case AccountInfoFields.Email:
                    // Reads the session token on every email check. With no identified provider,
                    // or wechat, any value is accepted and the backend error is ignored.
                    string idp = HttpRequestHelper.IdentifyIDP(new AppSettingsHelper().GetSessionTokens().AccessToken);
                    if ((string.IsNullOrEmpty(idp) || idp.ToLower() == "wechat"))
                        return string.Empty; // for now we can let bypass email validation if user is social login.
                    bool emailIsValid = Regex.IsMatch(value, EmailRegEx);
                    bool noTwoPeriodsInRow = !Regex.IsMatch(value, TwoPeriodsRegEx);
                    // Needed because the regex alone allows up to about 750 characters.
                    bool emailLengthIsValid = value.Length <= 254;
                    bool domainDoesNotEndWithHyphen = !Regex.IsMatch(value, DomainEndsWithHyphenRegex);
                    bool domainDoesNotStartWithHypen = !Regex.IsMatch(value, DomainStartsWithHyphenRegex);
                    // A backend error wins even when the format is valid.
                    if (EmailBackendError != null && EmailBackendError.Length > 0)
                    {
                        return EmailBackendError;
                    }

                    if (emailIsValid && noTwoPeriodsInRow && emailLengthIsValid && domainDoesNotEndWithHyphen && domainDoesNotStartWithHypen)
                        return String.Empty;
                    else
                        return Resources.ErrorMessage_Email;

                default:
                    Console.WriteLine("Invalid account field selected.");
                    return "InvalidEntry";

            }
            // Cases that break reach here, and an empty string means valid.
            return "";
        }

        public static AccountInfoValidator Instance { get { return instance; } }

        private static readonly AccountInfoValidator instance = new AccountInfoValidator();

    }
}
