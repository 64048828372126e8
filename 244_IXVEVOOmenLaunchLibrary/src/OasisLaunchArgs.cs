/*
 * Constants shared by the launcher when it builds launch URIs: the protocol prefix, the query keys
 * and the source values written into them.
 */
namespace IXVEVO.Omen.LaunchLibrary
{
  public static class OasisLaunchArgs
  {
    public enum LAUNCH_SOURCE { OGHDCStart, OGHDCJoin }
    public const string OASIS_PROTOCOL_NAME = "spectate://";
    public readonly static string OASIS_PROCESS_NAME = "IXVEVO.Omen.OasisApp";

    public const string PARTY_ID_KEY   = "partyId";
    public const string USER_IDS_KEY   = "userIds";
    public const string SOURCE_APP_KEY = "source";
  }
}
