/*
 * Declares nine hash kinds whose values follow declaration order, from GLOBAL_IMAGE as 0 to
 * USER_IMAGE as 8.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    public enum ImageHashType
    {
        GLOBAL_IMAGE,
        FEATURE_COLLECTION_IMAGE,
        COMMUNITY_ARTWORK_IMAGE,
        DYNAMIC_ALL,
        FEATURE_COLLECTION_SET,
        IMAGE_TAGS,
        GAME_LIST,
        USER_ACTION,
        USER_IMAGE
    };
}
