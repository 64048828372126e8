 /*
  * Chooses which kernel namespace prefix, if any, a lock name receives.
  */
 namespace IXVEVO.Shared.Enums
{
    public enum LockType
    {
        Local,
        Global,
        Verbatim
    }
}
