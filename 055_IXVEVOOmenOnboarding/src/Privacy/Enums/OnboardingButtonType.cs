namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    public enum OnboardingButtonType
    {
        /// <summary>
        /// Numbers run across pages; each button keeps one fixed value.
        /// </summary>
        Undefined=0,

        // Information page:
        AcceptAll=1,
        DeclineAll=2,
        ManageOptions=3,
        RestrictedOk=4,

        // Configuration page:
        Continue=5,

        // Skip page:
        Back=6,

        // Done page:
        Ok=7,

        // Also named by callers of the library.
        ConfirmOptions = 8,
        Learn = 9,
        ReadNoticeLink = 10,
        Save = 11,
        Next = 12,
        ClosePrivacy = 13,
    }
}
