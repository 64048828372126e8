/*
 * Supplies the default settings: counter off, location TopLeft, response time Lv02. The instance
 * is built on first access, and the same object is returned on every later access. A caller that
 * changes its properties therefore changes the defaults for all later callers.
 */
using IXVEVO.Omen.TurbulencePerformanceModule.Enums;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public class TurbulencePerformanceHelper
    {
        private static PerformanceData _defaultPerformanceData;
        public static PerformanceData DefaultPerformanceData
        {
            get
            {
                if(_defaultPerformanceData == null)
                {
                    _defaultPerformanceData = new PerformanceData()
                    {
                        FPSCounterEnable = false,
                        FPSCounterLocation = FPSCounterLocation.TopLeft,
                        ResponseTime = ResponseTime.Lv02
                    };
                }

                return _defaultPerformanceData;
            }
        }
    }
}
