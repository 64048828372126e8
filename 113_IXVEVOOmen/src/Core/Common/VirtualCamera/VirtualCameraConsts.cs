/*
 * Registry root, module name and other fixed virtual camera settings.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera;

public static class VirtualCameraConsts
{
    /// <summary>
    /// The root ends in a backslash, so appending ModuleName gives a path that ends in
    /// VirtualCamera.
    /// </summary>
    public const string RegRootPath = "Software\\IXVEVO\\OMEN Ally\\";
    public const string ModuleName = "VirtualCamera";
    public const int ImagePathLimit = 14;
    public const string ButtonTypeString = "Button";
}
