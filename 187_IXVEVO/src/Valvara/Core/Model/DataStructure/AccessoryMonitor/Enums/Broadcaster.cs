namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum Broadcaster
    {
        /// <summary>
        /// Parent and Child are the only values.
        /// </summary>
        Parent,
        Child,
        All_Broadcaster = 2,
        None,
    }
}
