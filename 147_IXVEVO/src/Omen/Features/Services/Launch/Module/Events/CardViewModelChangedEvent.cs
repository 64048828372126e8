/*
 * Prism pub/sub event whose payload is a CardViewModel, delivered to subscribers through an event
 * aggregator.
 */
using Prism.Events;
namespace IXVEVO.Omen.Features.Services.Launch.Module.Events;

using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;

public class CardViewModelChangedEvent : PubSubEvent<CardViewModel>
{
}
