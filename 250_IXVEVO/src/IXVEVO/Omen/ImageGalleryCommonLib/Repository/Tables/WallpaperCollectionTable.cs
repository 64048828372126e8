/*
 * Describes the columns, primary key and unique constraints of two repository tables through
 * ITable: one for game titles and one for wallpaper collections. Each property builds a new
 * collection on every read. The wallpaper table's column set depends on a schema version stored on
 * ImageGalleryStore, so changing that version changes which columns later reads return.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using IXVEVO.Omen.Core.Model.DataRepository;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Tables
{
    internal class GameNameTable : ITable
    {
        /// <summary>
        /// Table name that stores the known game titles
        /// </summary>
        public string Name => "GameName";

        /// <summary>
        /// No unique constraints are declared; each read returns a new empty list.
        /// </summary>
        public List<string> UniqueContraints => new List<string>() { };

        /// <summary>
        /// The expression body creates a new dictionary on each read, so changes a caller makes to
        /// it are not seen by other reads.
        /// </summary>
        public Dictionary<string, Type> Columns => new Dictionary<string, Type>
        {
            { "ID", typeof(string) },
            { "Title", typeof(string) },
            { "AlternativeTitles", typeof(string) },
            { "Genre", typeof(string) },
        };


        //Primary Keys
        public List<string> PrimaryKeyNames => new List<string> { "ID" };
    }

    internal class WallpaperCollectionTable : ITable
    {
        /// <summary>
        /// Table name that stores the wallpaper collections
        /// </summary>
        public string Name => "WallpaperCollections";

        public List<string> UniqueContraints => new List<string>() { };

        /// <summary>
        /// Reads and writes go straight to ImageGalleryStore. Being virtual, a subclass can supply
        /// its own version without touching that store.
        /// </summary>
        internal virtual int WallpapersCollectionTableSchemaVersion
        {
            get => ImageGalleryStore.WallpapersCollectionTableSchemaVersion;
            set => ImageGalleryStore.WallpapersCollectionTableSchemaVersion = value;
        }

        public Dictionary<string, Type> Columns
        { 
            get
            {
                // The dictionary is rebuilt on each read, so the version check below always uses
                // the current value. Version 1 yields these 12 columns, and version 2 or higher
                // yields 13.
                var collectionTableDictionary = new Dictionary<string, Type>();
                collectionTableDictionary.Add("ID", typeof(string));
                collectionTableDictionary.Add("Name", typeof(string));
                collectionTableDictionary.Add("Type", typeof(string));
                collectionTableDictionary.Add("Author", typeof(string));
                // The date and timestamp columns are typed as long, not DateTime.
                collectionTableDictionary.Add("VisibilityStartDate", typeof(long));
                collectionTableDictionary.Add("VisibilityEndDate", typeof(long));
                collectionTableDictionary.Add("DeleteDate", typeof(long));
                collectionTableDictionary.Add("CoverPicture", typeof(string));
                collectionTableDictionary.Add("TitleTileColor", typeof(string));
                collectionTableDictionary.Add("ImageCount", typeof(int));
                collectionTableDictionary.Add("CreatedAt", typeof(long));
                collectionTableDictionary.Add("UpdatedAt", typeof(long));
                // Any version below 2, including 0, keeps only the base columns.
                if (WallpapersCollectionTableSchemaVersion >= 2)
                {
                    AddColumnsVersion_2(collectionTableDictionary);
                }                
                return collectionTableDictionary;
            }
        }

        /// <summary>
        /// Each later schema version adds its columns only to the dictionary passed in.
        /// </summary>
        private void AddColumnsVersion_2(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.Add("CoverPictureURL", typeof(string));
        }


        //Primary Keys
        public List<string> PrimaryKeyNames => new List<string> { "ID" };
    }
}
