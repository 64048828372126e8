namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    // State codes carried in CloudGameDurationState.State (an int): the agent sends
    // (int)CloudEngineChangeState, 1 start, 0 stop.
    public static class CloudGameState
    {
        public const int Launching = (int)CloudEngineChangeState.Start;

        public const int Exited = (int)CloudEngineChangeState.End;
    }

    // State codes carried in MobileGameDurationState.State (an int): 1 start (installing),
    // 0 stop (running), as the data struct describes.
    public static class MobileGameState
    {
        public const int MobileGameInstalling = 1;

        public const int MobileGameRunning = 0;
    }
}
