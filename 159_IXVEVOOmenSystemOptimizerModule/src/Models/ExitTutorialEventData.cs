/*
 * Carries no data; only its type identifies the event.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class ExitTutorialEventData
    {
        public ExitTutorialEventData()
        {

        }
    }

}
