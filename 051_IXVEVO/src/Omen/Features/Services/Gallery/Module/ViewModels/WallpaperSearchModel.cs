/*
 * Declares two search enums: RelatedkeywordType names keyword kinds, and SearchGroupType pairs
 * each kind with a Header member and adds an Author pair; None is zero in both.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public enum RelatedkeywordType
    {
        None = 0,
        Tag,
        GameName,
        WallpaperTitle,
        CollectionName
    }

    /// <summary>
    /// WallpaperCollectionModel.GroupType holds a value of this type; an unset field defaults to
    /// None.
    /// </summary>
    public enum SearchGroupType
    {
        None = 0,
        TagHeader,
        Tag,
        GameNameHeader,
        GameName,
        WallpaperTitleHeader,
        WallpaperTitle,
        CollectionHeader,
        Collection,
        AuthorHeader,
        Author
    }
}
