using System;
using System.Collections.Generic;
using System.Drawing;

namespace SolveVia
{
    /// <summary>
    /// 风扇信息
    /// </summary>
    public class Fan
    {
        /// <summary>
        /// 接口编号
        /// </summary>
        public int PortNumber { get; private set; }

        /// <summary>
        /// 风扇编号
        /// </summary>
        public int FanNumber { get; private set; }

        /// <summary>
        /// 转速
        /// </summary>
        public int Speed { get; set; }

        /// <summary>
        /// PWM 规格
        /// </summary>
        public int PWM { get; set; }

        /// <summary>
        /// 主板同步
        /// </summary>
        public bool IsMainboardSync { get; set; }

        /// <summary>
        /// 是否从非易失存储里获取信息
        /// </summary>
        public bool IsBoot { get; set; }

        /// <summary>
        /// 转向（0：顺时针，1：逆时针，2：自适应）
        /// </summary>
        public int Direction { get; set; }

        /// <summary>
        /// 群光控制模式
        /// </summary>
        public bool IsGroupLightings { get; set; }

        /// <summary>
        /// 群光级联编号
        /// </summary>
        public int GroupNumber { get; set; }

        /// <summary>
        /// 灯光信息
        /// </summary>
        public Light light { get; set; }

        /// <summary>
        /// 光组开关状态
        /// </summary>
        public Dictionary<int, int> ledState { get; set; }

        /// <summary>
        /// 光组颜色
        /// </summary>
        public Dictionary<int, Color> ledColor { get; set; }

        /// <summary>
        /// 固件信息
        /// </summary>
        public FirmwareInfo slave { get; private set; }

        /// <summary>
        /// Sets defaults of PWM 0x0F, clockwise direction, no mainboard sync, no group lighting,
        /// and firmware info of type 1; the LED state and colour maps start empty.
        /// </summary>
        public Fan(int portNum, int fanNum)
        {
            this.PortNumber = portNum;
            this.FanNumber = fanNum;
            this.light = new Light();
            IsGroupLightings = false;
            this.PWM = 0x0F;
            this.IsMainboardSync = false;
            this.IsBoot = false;
            Direction = 0;
            ledState = new Dictionary<int, int>();
            ledColor = new Dictionary<int, Color>();
            // Type 1 marks the firmware info as coming from non-volatile storage, as listed on
            // FirmwareInfo.Type.
            slave = new FirmwareInfo(1);
        }
    }

    /// <summary>
    /// 固件信息
    /// </summary>
    public class FirmwareInfo
    {
        /// <summary>
        /// 0：硬盘引导区，1：非易失性存储许
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 芯片代码
        /// </summary>
        public string ChipCode { get; set; }

        /// <summary>
        /// 引导区代码
        /// </summary>
        public string BootCode { get; set; }

        /// <summary>
        /// 芯片类型
        /// </summary>
        public string ChipType { get; set; }

        /// <summary>
        /// 公司信息
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 产品型号
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// 产品版本
        /// </summary>
        public string Version { get; set; }

        public string OEMVersion { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// The type alone is set; every string stays null and Time stays DateTime.MinValue until a
        /// caller fills them.
        /// </summary>
        public FirmwareInfo(int type)
        {
            Type = type;
        }
    }
}
