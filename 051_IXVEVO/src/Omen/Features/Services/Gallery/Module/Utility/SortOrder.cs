namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// Sort order of the wallpaper lists, as the int kept in the sort settings. Asc (0, the
    /// default) lists newest first and A to Z; Desc (1) lists oldest first and Z to A.
    /// </summary>
    public enum SortOrder
    {
        Asc = 0,
        Desc = 1
    }

    /// <summary>
    /// Sort column of the wallpaper lists, as the int kept in the sort settings: 0 date added,
    /// 1 likes, 2 game name (section key), 3 image title.
    /// </summary>
    public enum SortColumn
    {
        CreatedTime = 0,
        HottestArtwork = 1,
        Section = 2,
        Subtitle = 3
    }
}
