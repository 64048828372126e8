/*
 * Declares a class holding no state, with only an empty public constructor.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class LaunchHelperData
    {
        public LaunchHelperData()
        {

        }
    }
}
