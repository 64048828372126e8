using System;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// 図表コントロールのデータ
    /// </summary>
    public struct BarChartDATA
    {
        /// <summary>
        /// Y軸の値
        /// </summary>
        public double Yvalue { get; set; }

        /// <summary>
        /// x軸の日付
        /// </summary>
        public DateTime YDT { get; set; }
    }
}
