namespace IXVEVO.Omen.Background.CalvaVel.Commons
{
    /// <summary>
    /// Function types the CPU Intel background pipe server receives. 0 is left free: the
    /// overclocking module's first request (CPU_INTEL, 0) must refresh the support state and get
    /// a reply, which every type except GetXTUPlatformSupportType does.
    /// </summary>
    public enum PipeAPIRevFun
    {
        GetXTUPlatformSupportType = 1,
    }

    /// <summary>
    /// Function types the CPU Intel background sends back. 0 carries the XTUPlatformSupport value;
    /// the module ignores replies of type 1 and 2.
    /// </summary>
    public enum PipeAPISendFun
    {
        XTUPlatformSupportTypeSend = 0,
    }
}
