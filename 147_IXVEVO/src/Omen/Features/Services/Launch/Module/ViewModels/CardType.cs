/*
 * The three card kinds: hero, dynamic and carousel.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;

public enum CardType
{
    hero,
    dynamic,
    carousel
}
