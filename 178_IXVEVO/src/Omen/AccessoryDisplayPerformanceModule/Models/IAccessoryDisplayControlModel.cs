namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    /// <summary>
    /// 属性设置control，分层方式与输出与显示器交互
    /// </summary>
    public interface IAccessoryDisplayControlModel
    {
        /// <summary>
        /// 获取默认值（将比对实际值进行分比）
        /// </summary>
        PerformanceData GetDefaultData();

        /// <summary>
        /// 当前显示器的值
        /// </summary>
        PerformanceData GetCurrentData();

        /// <summary>
        /// 将右侧按钮操作结果同步到显示器上
        /// </summary>
        /// <param name="data"></param>
        void SetPerformanceData(PerformanceData data);

        /// <summary>
        /// 设置恢复到默认值
        /// </summary>
        void ResetToDefault();
    }
}
