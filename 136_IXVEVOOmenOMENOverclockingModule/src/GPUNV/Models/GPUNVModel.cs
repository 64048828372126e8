/*
 * Empty model type with a parameterless constructor and no state.
 */
namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.Models
{
    public class GPUNVModel
    {

        public GPUNVModel()
        {

        }
    }
}
