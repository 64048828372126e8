/*
 * Holds the fixed sizes, close-button visibility, region names, navigation parameter keys and
 * avatar values shared by the login modals. Region names and keys must match exactly wherever they
 * are written and read.
 */
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Login.Modal;

/// <summary>
/// Defines the Constants
/// </summary>
public class Constants
{
    public const int CloseIconRowHeight = 32;
    public const int ErrorModalWidth = 448;
    public const int ErrorModalHeight = 550;
    public const Visibility ErrorModalCloseVisibility = Visibility.Hidden;
    public const string BaseModalRegionName = "BaseModalRegion";
    public const string ViewParamsKey = "ViewEnum";
    public const string ModalErrorMessageKey = "ErrorMessage";

    public const int SignOutModalWidth = 488;
    public const int SignOutModalHeight = 288;
    public const Visibility SignOutModalCloseVisibility = Visibility.Hidden;

    public const int ChooseAvatarModalWidth = 700;
    public const int ChooseAvatarModalHeight = 700;
    public const Visibility ChooseAvatarModalCloseVisibility = Visibility.Visible;
    /// <summary>
    /// The module registers AvatarSelectView into this region name, and ChooseAvatarView gives the
    /// name to its host control, so both sides must use the same string.
    /// </summary>
    public const string AvatarBottomRegionName = "AvatarBottomRegion";

    public static int[] LogoutPorts = new int[] { 9080, 9081, 9082, 9083, 9084 };
    public static string DefaultAvatarImage = "AvatarDefaultImage";
    public static readonly string AvatarImageSizeLarge = "L";
    public static readonly string AvatarImageSizeMedium = "M";
    public static readonly string AvatarImageSizeSmall = "S";
}
