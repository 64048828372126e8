/*
 * Defines an empty ILCDDisplayControlModel implementation with only a parameterless constructor.
 */
namespace IXVEVO.Omen.LCDDisplayModule.Models;
public class LCDDisplayControlModel : ILCDDisplayControlModel
{
    public LCDDisplayControlModel()
    {
    }
}
