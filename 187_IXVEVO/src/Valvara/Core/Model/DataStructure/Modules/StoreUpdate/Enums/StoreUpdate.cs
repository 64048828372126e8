/*
 * None is 0, Manndatory is 1 and Error is -1.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.StoreUpdate.Enums
{
    public enum StoreUpdate
    {
        None = 0,
        Manndatory = 1,
        Error = -1
    }
}
