/*
 * Power controller that adds nothing to PowerControlBase beyond calling its constructor.
 */
namespace IXVEVO.Omen.Background.PerformanceControl
{
    public class DummyPowerControl: PowerControlBase
    {
        public DummyPowerControl() : base()
        { 
           
        }
    }
}
