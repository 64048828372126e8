namespace IXVEVO.Omen.Features.Services.Login.Management
{
    internal class Constants
    {
        /// <summary>
        /// The region name comes from the x:Name of the ContentControl in ProfileViewV3View, so
        /// renaming that element changes this string and the module's registrations with it.
        /// </summary>
        public const string AccountManagementDetailsRegion = nameof(Views.ProfileViewV3View.AccountManagementDetailsRegion);

        public const string InvalidEntryString = "InvalidEntry";

        public const string ModalErrorMessageKey = "ErrorMessage";

        // USERNAME ERROR CONDITION
        public const string ExistingUsernameErrorCondition = "ScimType:uniqueness";
        /// <summary>
        /// Same condition with a space after the colon; both spellings are kept because a plain
        /// string match would miss either one alone.
        /// </summary>
        public const string ExistingUsernameHPBPErrorCondition = "ScimType: uniqueness";

        // SCIM Descriptions
        public const string GamerHandleInvalidWordsErrorCode = "10001"; // if the user selects any combination of the words the backend says no to.
        public const string GamerHandleMexLengthErrorCode = "10002"; // gamer handle exceeds the maximum length, will error out
        public const string GamerHandleNotUniqueErrorCode = "10003"; // gamer handle is not unique, try again with different words i.e. Cool-Zebra to Cool-Rhino

        /// <summary>
        /// Pack URIs resolve only while the UnifiedLogin assembly holds these assets as resources.
        /// </summary>
        public const string AvatarDefaultImageMediumUri = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/img-avatar-default-medium.png";
        public const string AvatarDefaultImageSmallUri = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/img-avatar-default-small.png";
    }
}
