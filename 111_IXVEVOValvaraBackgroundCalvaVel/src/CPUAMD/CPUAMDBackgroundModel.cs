/*
 * Holds one lazily created shared instance of a class with no other members; the first read of
 * Instance constructs it.
 */
namespace IXVEVO.Omen.Background.CalvaVel.CPUAMD
{
    internal class CPUAMDBackgroundModel
    {
        private static CPUAMDBackgroundModel _instance;

        public static CPUAMDBackgroundModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CPUAMDBackgroundModel();
                }
                return _instance;
            }
        }
    }
}
