namespace IXVEVO.Omen.RewardsModule.Properties
{
    /// <summary>
    /// Text of the static rewards notices (not-eligible and not-this-location pages), read by the
    /// views through x:Static and looked up in Properties/Strings.resx.
    /// </summary>
    public class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("IXVEVO.Omen.RewardsModule.Properties.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Rewards_Sorry_Not_Eligible => ResourceManager.GetString("Rewards_Sorry_Not_Eligible", Culture);

        public static string Rewards_Sorry_Not_This_Location => ResourceManager.GetString("Rewards_Sorry_Not_This_Location", Culture);
    }
}
