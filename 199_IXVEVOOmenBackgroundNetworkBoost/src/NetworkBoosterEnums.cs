/*
 * Groups the network booster's shared types: app priorities, a per-app record, and the dual-force
 * info with its booster modes.
 */
namespace IXVEVO.Omen.Background.NetworkBooster
{
   public class NetworkBoosterEnums
    {

        /// <summary>
        /// The numbers do not follow rank (High is 1, Medium is 3), so comparing the values does
        /// not order apps by priority.
        /// </summary>
        public enum Priority
        {
            Low = 0,
            Medium = 3,
            High = 1,
            
        }

        public struct AppInfo
        {
            public string appName;
            public string appIcon;
            public uint downloadSpeed;
            public uint uploadSpeed;
            public Priority appPriority;
            public bool appBlock;
            public uint appBandwidthUsage;
            public long appOrder;
            public int mode;
        }

        public struct NetworkDualForceInfo
        {
            /// <summary>
            /// Entry casts the registry Mode value straight to this enum and runs its loop only for
            /// Auto (1).
            /// </summary>
            public enum BoosterMode
            {
                Off = 0,
                Auto = 1,
                Custom = 2
            }
            public int Supported;
            public int High;
            public int Medium;
            public int Low;
        }


    }
}
