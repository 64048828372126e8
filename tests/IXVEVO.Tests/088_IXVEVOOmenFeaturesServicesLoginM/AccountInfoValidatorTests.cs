using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using Xunit;

namespace IXVEVO.Tests.LoginManagement
{
    /// <summary>
    /// Checks of the values a user enters on the account panel (AccountInfoValidator.CheckFieldsValueIsValid).
    /// An empty result means valid; any other text is the message shown.
    /// </summary>
    public class AccountInfoValidatorTests
    {
        [Fact]
        public void GamerHandle_AcceptsUpTo20Chars_RejectsLonger_AndShowsBackendErrorUntilCleared()
        {
            var validator = new AccountInfoValidator();

            Assert.Equal("", validator.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, new string('a', 20)));
            Assert.Equal("ErrorMessage_Max_Length", validator.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, new string('a', 21)));

            // A handle the server refused stays refused until the error is cleared.
            validator.GamerHandlerBackendError = "Handle taken";
            Assert.Equal("Handle taken", validator.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, "Player1"));
            // The length error is reported first.
            Assert.Equal("ErrorMessage_Max_Length", validator.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, new string('a', 21)));
            validator.GamerHandlerBackendError = "";
            Assert.Equal("", validator.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, "Player1"));
        }

        [Fact]
        public void Names_AreRequired_AndLimitedTo256Chars_NullIsInvalid()
        {
            var validator = new AccountInfoValidator();

            var field = AccountInfoFields.FirstName;
            Assert.Equal("", validator.CheckFieldsValueIsValid(field, new string('n', 256)));
            Assert.Equal("FieldRequired", validator.CheckFieldsValueIsValid(field, ""));
            Assert.Equal("ErrorTextNameTooLong", validator.CheckFieldsValueIsValid(field, new string('n', 257)));
            Assert.Equal("InvalidEntry", validator.CheckFieldsValueIsValid(field, null));
        }
    }
}
