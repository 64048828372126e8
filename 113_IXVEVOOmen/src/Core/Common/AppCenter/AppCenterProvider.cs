namespace IXVEVO.Omen.Core.Common.AppCenter
{
    /// <summary>
    /// Passes events on to VSAppCenterLogger, which sends them only when analytics are allowed.
    /// </summary>
    public class AppCenterProvider : IAppCenterProvider
    {
        private const string REST_API_EVENT = "RestApi";

        public void SendRestApiEvent(string message)
        {
            VSAppCenterLogger.Instance.SendEvent(REST_API_EVENT, message);
        }
    }
}
