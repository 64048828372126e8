/*
 * Commands to start or stop synchronized lighting or announce a lighting change.
 */
namespace IXVEVO.Omen.Core.Background.Basic
{
    using System;

    [Serializable]
    public enum SyncLightingCommand
    {
        StartSyncLighting,

        StopSyncLighting,

        NotifyLightingChange
    }
}
