using System;
using System.Collections.Generic;
using System.Drawing;

namespace SolveVia
{
    /// <summary>
    /// 灯光配置
    /// </summary>
    public class Light
    {
        /// <summary>
        /// 灯光信息
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 灯光模式，详细见协议
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// 亮度
        /// </summary>
        public int Brightness { get; set; }

        /// <summary>
        /// 速度
        /// </summary>
        public int Speed { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public int Direction { get; set; }

        /// <summary>
        /// 开关（0：关，1：开）
        /// </summary>
        public int Power { get; set; }

        /// <summary>
        /// 颜色信息
        /// </summary>
        public List<Color> Colors { get; set; }

        /// <summary>
        /// 灯光信息配置
        /// </summary>
        public Light()
        {
            // Six default colours in the order red, yellow, green, cyan, blue and magenta; Mode,
            // Brightness, Speed, Direction and Power keep their zero default.
            Type = 0;
            Colors = new List<Color>();
            Colors.Add(Color.FromArgb(255, 0, 0));
            Colors.Add(Color.FromArgb(255, 255, 0));
            Colors.Add(Color.FromArgb(0, 255, 0));
            Colors.Add(Color.FromArgb(0, 255, 255));
            Colors.Add(Color.FromArgb(0, 0, 255));
            Colors.Add(Color.FromArgb(255, 0, 255));
        }
    }

    /// <summary>
    /// 风扇信息
    /// </summary>
    public class FanStateInfo
    {
        public int Type { get; set; }

        /// <summary>
        /// 风扇通讯线程状态
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// 风扇数量修改
        /// </summary>
        public bool FansChanged { get; set; }

        /// <summary>
        /// 写入的数据
        /// </summary>
        public byte[] data { get; set; }

        /// <summary>
        /// 传输进度
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// 风扇状态信息
        /// </summary>
        public FanStateInfo()
        {
            // A new state reports no running thread, no change in fan count and no progress, and
            // data stays null.
            State = false;
            FansChanged = false;
            Progress = 0;
        }
    }
}
