namespace SolveVia
{
    /// <summary>
    /// worker线程完成后的回调
    /// </summary>
    public delegate void ThreadCallBackDelegate(FanStateInfo state);
}
