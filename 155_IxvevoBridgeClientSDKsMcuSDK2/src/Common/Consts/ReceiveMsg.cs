namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts
{
    /// <summary>
    /// Receives a message from a device: sender is the IO or helper that raised it, msg the
    /// payload.
    /// </summary>
    public delegate void ReceiveMsg(object sender, object msg);
}
