/*
 * Two read-only data holders: WidgetImageData keeps the source, game name, image name, id and
 * gallery category of one image, and WidgetWallpaperData pairs a database section and gallery
 * category with a TimeSpan. Every value is set once in the constructor and never changes, with no
 * checks for null or empty strings.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using System;


namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    internal class WidgetImageData
    {
        public string Source { get; }
        public string GameName { get; }
        public string ImageName { get; }
        public string Id { get; }
        public string GalleryCategory { get; }

        public WidgetImageData(string source, string gameName, string imageName, string id, string galleryCategory)
        {
            Source = source;
            GameName = gameName;
            ImageName = imageName;
            Id = id;
            GalleryCategory = galleryCategory;
        }
    }

    internal class WidgetWallpaperData
    {
        /// <summary>
        /// The timeSpanToLoadFromDatabase argument is stored unchanged as TimeSpanToLoadFrom; zero
        /// or negative spans are accepted.
        /// </summary>
        public WidgetWallpaperData(string databaseSection, string galleryCategory, TimeSpan timeSpanToLoadFromDatabase)
        {
            DatabaseSection = databaseSection;
            GalleryCategory = galleryCategory;
            TimeSpanToLoadFrom = timeSpanToLoadFromDatabase;
        }

        public string DatabaseSection { get; }
        public string GalleryCategory { get; }
        public TimeSpan TimeSpanToLoadFrom { get; }
    }
}
