/*
 * Contract for a background project: Initial and Dispose report success as a bool, and the other
 * methods receive session, power and WMI notifications.
 */
namespace IXVEVO.Omen.Core.Background.Basic
{
    public interface IBackgroundProject
    {
        bool Initial();

        bool Dispose();

        void UserLogon();

        void UserLogout();

        void RemoteLogon();

        void RemoteLogout();

        void UserUnlock();

        void UserLock();

        void PowerEvent(object arg);

        void WmiEvent(object eventId, object eventData);
    }
}
