namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    public enum FanType
    {
        /// <summary>
        /// Unsupported is 0 and covers machines that do not report fan signals.
        /// </summary>
        Unsupported, // 不支持风扇信号上报的机器
        Cpu, // cpu 风扇
        Gpu, // 显卡风扇
        Exhaust, // 出风口风扇
        Pump, // 水泵
        Intake, //进风口风扇
        LightingBoard, // 灯板
        PCH,
        AUX,
        OTHER
    }
}
