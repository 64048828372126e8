/*
 * Picks the item template for search results from each item's SearchGroupType. Wallpaper,
 * collection, author and title items carry that group type. The five header types map to
 * HeaderTemplate, and tag, game name and wallpaper title map to WallpaperTemplate. Collection and
 * Author each get their own template. The four templates are set from outside through their
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;


namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search
{
    public class SearchResultItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }

        public DataTemplate WallpaperTemplate { get; set; }

        public DataTemplate CollectionTemplate { get; set; }

        public DataTemplate AuthorTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Kept as the fallback for items of any other type and for group types no case lists,
            // such as None.
            var template = base.SelectTemplate(item, container);
            var type = SearchGroupType.None;
            // The group type, not the item's class, decides the template: a WallpaperTitleModel
            // with WallpaperTitleHeader gets HeaderTemplate.
            switch (item)
            {
                case WallpaperViewModel wallpaper:
                    type = wallpaper.GroupType;
                    break;
                case WallpaperCollectionModel collection:
                    type = collection.GroupType;
                    break;
                case AuthorInfoViewModel author:
                    type = author.GroupType;
                    break;
                case WallpaperTitleModel title:
                    type = title.GroupType;
                    break;
            }
            switch (type)
            {
                case SearchGroupType.TagHeader:
                case SearchGroupType.GameNameHeader:
                case SearchGroupType.WallpaperTitleHeader:
                case SearchGroupType.CollectionHeader:
                case SearchGroupType.AuthorHeader:
                    template = this.HeaderTemplate;
                    break;
                case SearchGroupType.Tag:
                case SearchGroupType.GameName:
                case SearchGroupType.WallpaperTitle:
                    template = this.WallpaperTemplate;
                    break;
                case SearchGroupType.Collection:
                    template = this.CollectionTemplate;
                    break;
                case SearchGroupType.Author:
                    template = this.AuthorTemplate;
                    break;
            }


            return template;
        }
    }
}
