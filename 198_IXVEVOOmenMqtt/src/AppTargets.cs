/*
 * String names of application targets; note that the TESTAPP field holds the shorter value "TEST".
 */
namespace IXVEVO.Omen.Mqtt
{
    public static class AppTargets
    {
        public static readonly string OGH = "OGH";

        public static readonly string OASIS = "OASIS";

        public static readonly string ALL = "ALL";

        public static readonly string TESTAPP = "TEST";
    }
}
