/*
 * Turns a dictionary of eligible chip types and their counts into an observable collection of
 * filter chips for binding. Each key picks a localized title and the fixed set of list types the
 * chip filters on, and its value becomes the chip's count. Chips come out in the dictionary's
 * enumeration order, and a key with no case here produces no chip.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class GameFilteringChipList : IGameFilteringChipList
    {
        /// <summary>
        /// Discover spans several list types, which is why its chip is the only one built as a
        /// collection of categories. Each read builds a new list, so chips never share one
        /// instance.
        /// </summary>
        public IEnumerable<ListType> DiscoverCategories => new List<ListType>()
        {
            ListType.Discover,
            ListType.AllGames,
            ListType.OmenAI,
            ListType.OwnedAndOnGFN,
            ListType.GFNFreeToPlay,
            ListType.GFNFullCatalog

        };
        /// <summary>
        /// The remaining category sets each hold the single list type that matches their chip.
        /// </summary>
        private IEnumerable<ListType> MyLibraryCategories => new List<ListType>()
        {
            ListType.AllGames
        };

        private IEnumerable<ListType> GeForceNowAllCategories => new List<ListType>()
        {
            ListType.GFNFullCatalog
        };

        private IEnumerable<ListType> GeForceNowFreeToPlayCategories => new List<ListType>()
        {
            ListType.GFNFreeToPlay
        };

        private IEnumerable<ListType> InstalledCategories => new List<ListType>()
        {
            ListType.Installed
        };

        private IEnumerable<ListType> FavoritesCategories => new List<ListType>()
        {
            ListType.Favorites
        };

        private IEnumerable<ListType> OwnedAndOnGeForceNowCategories => new List<ListType>()
        {
            ListType.OwnedAndOnGFN
        };
        private IEnumerable<ListType> OmenAICategories => new List<ListType>()
        {
            ListType.OmenAI
        };

        /// <summary>
        /// An empty dictionary yields an empty collection; a count of zero is kept on the chip and
        /// only hides its count suffix.
        /// </summary>
        public ObservableCollection<GameFilteringChip> GetGameFilteringChips(IDictionary<GameFilteringChipType, int> eligibleChips)
        {
            ObservableCollection<GameFilteringChip> chips = new ObservableCollection<GameFilteringChip>();
            // Dictionary keys are unique, so each chip type appears at most once.
            foreach (var chip in eligibleChips)
            {
                switch (chip.Key)
                {
                    // Only Discover passes true for isCollectionOfCategories; every other case
                    // marks its chip as a single category.
                    case GameFilteringChipType.Discover:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.Discover, Resources.DiscoverFilterChip, true, DiscoverCategories, chip.Value));
                        break;
                    case GameFilteringChipType.MyLibrary:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.MyLibrary, Resources.MyLibrary, false, MyLibraryCategories, chip.Value));
                        break;
                    case GameFilteringChipType.GeForceNowAll:
                        // GeForceNowAll filters on the full GFN catalog list type alone, not on
                        // every GFN list type.
                        chips.Add(new GameFilteringChip(GameFilteringChipType.GeForceNowAll, Resources.GFN, false, GeForceNowAllCategories, chip.Value));
                        break;
                    case GameFilteringChipType.GeForceNowFreeToPlay:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.GeForceNowFreeToPlay, Resources.GFNFreeToPlayHeader, false, GeForceNowFreeToPlayCategories, chip.Value));
                        break;
                    case GameFilteringChipType.Installed:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.Installed, Resources.InstalledFilterChip, false, InstalledCategories, chip.Value));
                        break;
                    case GameFilteringChipType.Favorites:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.Favorites, Resources.FAVORITES, false, FavoritesCategories, chip.Value));
                        break;
                    case GameFilteringChipType.OwnedAndOnGeForceNow:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.OwnedAndOnGeForceNow, Resources.OwnedGamesAvailableOnGeForceNOW, false, OwnedAndOnGeForceNowCategories, chip.Value));
                        break;
                    case GameFilteringChipType.OMENAI:
                        chips.Add(new GameFilteringChip(GameFilteringChipType.OMENAI, Resources.OmenAIToggleText, false, OmenAICategories, chip.Value));
                        break;
                }
            }
            // New chips all start unselected, so callers set IsSelected themselves.
            return chips;
        }
    }
}
