namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums
{
    /// <summary>
    /// Defines the fan mode of the product.
    /// </summary>
    public enum FanMode
    {
        Quiet,
        Normal,
        Turbo
    };
}
