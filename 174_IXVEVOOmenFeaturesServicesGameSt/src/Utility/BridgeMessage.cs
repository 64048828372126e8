/*
 * Carries a text payload and the time it was sent across the page bridge.
 */
using System;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
[Serializable]
public class BridgeMessage
{
    public string Text { get; set; }

    public DateTime Sent { get; set; }
}
