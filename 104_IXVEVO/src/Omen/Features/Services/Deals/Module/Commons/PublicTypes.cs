/*
 * Declares the platform kinds sent in the deals request header and two kinds of deals content
 * item.
 */
namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public enum ContentPlatformType { PC_OMEN=0, PAVILION, HP_OTHER, OTHER }
    
    public enum DealsContentItemType { BannerItem=0, HomePageItem }
}
