/*
 * Bindable filter chip model: the constructor fixes its type, title, count and the list types it
 * covers. Afterwards only IsSelected changes, and it raises change notification through Prism's
 * SetProperty so bound views update.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Mvvm;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class GameFilteringChip : BindableBase
    {
        private readonly string _categoryTitle;
        private bool _isSelected;

        public GameFilteringChip(GameFilteringChipType type, string title, bool isCollectionOfCategories, IEnumerable<ListType> categoriesFiltered, int count = 0)
        {
            Type = type;
            Count = count;
            _categoryTitle = title;
            IsCollectionOfCategories = isCollectionOfCategories;
            CategoriesFiltered = categoriesFiltered;
            IsSelected = false;
        }

        public GameFilteringChipType Type { get; private set; }

        public int Count { get; private set; }

        /// <summary>
        /// Upper-cased with the current culture on each read; the stored title keeps its original
        /// casing.
        /// </summary>
        public string ChipTitle => _categoryTitle.ToUpper();

        /// <summary>
        /// A count of 5 gives " (5)"; a zero or negative count gives an empty suffix.
        /// </summary>
        public string ChipCount => Count <= 0 ? string.Empty : string.Format(" ({0})", Count);

        public bool IsCollectionOfCategories { get; private set; }

        public IEnumerable<ListType> CategoriesFiltered { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
