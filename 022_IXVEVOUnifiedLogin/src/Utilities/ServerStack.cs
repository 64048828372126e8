namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum ServerStack
    {
        Dev = 1,
        Staging,
        Production
    }
}
