/*
 * Holds the region name constant used by the updater module.
 */
namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Common;

public class UpdaterConstants
{
    public const string UPDATER_REGION_NAME = "StoreUpdateRegion";
}
