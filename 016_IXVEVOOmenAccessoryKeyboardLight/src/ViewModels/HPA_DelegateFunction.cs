namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    /// <summary>
    /// 自定义委托
    /// </summary>
    public delegate void HPA_DelegateFunction(object obj);
}
