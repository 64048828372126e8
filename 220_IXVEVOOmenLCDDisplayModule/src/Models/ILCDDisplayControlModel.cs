namespace IXVEVO.Omen.LCDDisplayModule.Models;
/// <summary>
/// The model the LCD view models are given; it declares no members (LCDDisplayControlModel holds
/// no state). The module registers LCDDisplayControlModel as its one shared instance.
/// </summary>
public interface ILCDDisplayControlModel
{
}
