using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Singleton to ensure only one instance of the IOneCloudHelper is created and shared across
    /// services in the application.
    /// </summary>
    public static class OneCloudHelperManager
    {
        private static OneCloudHelper _instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// Singleton instance of IOneCloudHelper.
        /// </summary>
        public static OneCloudHelper Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once an instance
                // exists.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new OneCloudHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Not subscribed anywhere shown, so Dispose must be called explicitly.
        /// </summary>
        private static void OnApplicationExit(object sender, ExitEventArgs e)
        {
            Dispose();
        }


        /// <summary>
        /// Method to Dispose Dispose the singleton instance of IOneCloudHelper if it exists.
        /// Make sure to call this method if you are manually managing the lifecycle of the singleton instance in 
        /// the event you do not wish to subscribe to the Application.Exit lifecycle event.
        /// </summary>
        public static void Dispose()
        {
            // After this, Instance creates a fresh helper on the next access; callers holding the
            // old reference keep a disposed object.
            lock (_lock)
            {
                if (_instance != null)
                {
                    _instance.Dispose();
                    _instance = null;
                }
            }
        }
    }
}
