namespace IXVEVO.Omen.Core.Common.AppCenter
{
    public interface IAppCenterProvider
    {
        /// <summary>
        /// Reports a cloud REST API failure as a usage event.
        /// </summary>
        void SendRestApiEvent(string message);
    }
}
