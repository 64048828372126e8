/*
 * Prism pub/sub events for the deals home page. Each type fixes the payload carried by Publish,
 * and the last two carry none.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using Prism.Events;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Events
{
    public class UpdateNewMetaDataEvent : PubSubEvent<DealsResponseDataConfig>
    {
    }

    public class UpdateCatCategoryDescriptions : PubSubEvent<List<string>>
    {
    }

    public class UpdateBanner : PubSubEvent<List<DealsContentItem>>
    {
    }

    public class UpdateCategoryEvent : PubSubEvent<DealsCategory>
    {
    }

    /// <summary>
    /// These payload-free events are signals only. Subscribers receive no data.
    /// </summary>
    public class DealsVisitAllItemEvent : PubSubEvent
    {
    }

    public class UnloadedEvent : PubSubEvent
    {
    }
}
