namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    /// <summary>
    /// These values are sent as integers over the pipe, so the background process must use the same
    /// numbering.
    /// </summary>
    public enum PipeFunctionType
    {
        //reset to static mode, stop thread
        ResetLighting = 0,

        //stop thread for sys and music 
        StopThreadLighting
    }
}
