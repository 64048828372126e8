/*
 * Three service states; None is zero, the default value.
 */
namespace SystemCleanerLib.WindowsService
{
    public enum ServiceState
    {
        None,
        Running,
        Stop
    }
}
