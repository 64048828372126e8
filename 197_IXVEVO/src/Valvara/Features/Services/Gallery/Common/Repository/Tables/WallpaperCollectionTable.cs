/*
 * Declares the WallpaperCollections table, whose column set depends on a schema version read from
 * ImageGalleryStore each time Columns is read. Version 1 or below gives the base columns, and
 * version 2 or higher adds CoverPictureURL.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    class WallpaperCollectionTable : Core.Model.DataRepository.ITable
    {
        public string Name => "WallpaperCollections";

        public List<string> UniqueContraints => new List<string>();

        /// <summary>
        /// Reads and writes a static value on ImageGalleryStore, so every instance sees the same
        /// version; it is virtual so a subclass can substitute its own.
        /// </summary>
        internal virtual int WallpapersCollectionTableSchemaVersion { get => ImageGalleryStore.WallpapersCollectionTableSchemaVersion; set => ImageGalleryStore.WallpapersCollectionTableSchemaVersion = value; }

        public Dictionary<string, Type> Columns
        {
            get
            {
                // Built fresh on each read, so the version check runs every time.
                Dictionary<string, Type> columnDictionary = new Dictionary<string, Type>();
                columnDictionary.Add("ID", typeof(string));
                columnDictionary.Add("Name", typeof(string));
                columnDictionary.Add("Type", typeof(string));
                columnDictionary.Add("Author", typeof(string));
                columnDictionary.Add("VisibilityStartDate", typeof(long));
                columnDictionary.Add("VisibilityEndDate", typeof(long));
                columnDictionary.Add("DeleteDate", typeof(long));
                columnDictionary.Add("CoverPicture", typeof(string));
                columnDictionary.Add("TitleTileColor", typeof(string));
                columnDictionary.Add("ImageCount", typeof(int));
                columnDictionary.Add("CreatedAt", typeof(long));
                columnDictionary.Add("UpdatedAt", typeof(long));

                // Example: version 1 yields the 12 base columns, while version 2 or 3 yields 13.
                // Add is used here, so adding a name twice throws ArgumentException.
                if (WallpapersCollectionTableSchemaVersion >= 2)
                {
                    AddColumnsVersion_2(columnDictionary);
                }

                return columnDictionary;
            }
        }


        private void AddColumnsVersion_2(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.Add("CoverPictureURL", typeof(string));
        }

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
