/*
 * Builds and keeps up to date the collection of expandable game sections shown in the library.
 * AddOrUpdateCustomList splits a source view into groups through GameGroupingAlgo. It turns each
 * group into an ExpandableListGroup with its header, GFN recall badge and recently added count.
 * Each group is then either inserted or copied into an existing section with the same Id. Recently
 * added badges appear only when a per-list settings flag is on and alerts-and-events notifications
 * are enabled. RemoveNonDefaultListHeaders prunes every section whose header is not one of the
 * built-in localized headers.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class GameCategorizedList : IGameCategorizedListHelper
    {
        private readonly INotificationsSettingsProvider _notificationSettingsProvider;
        private readonly GameGroupingAlgo _gameGroupingAlgo;
        /// <summary>
        /// These six localized headers are the section names that RemoveNonDefaultListHeaders
        /// keeps. Comparison against them ignores case.
        /// </summary>
        private readonly List<string> _defaultListHeaders = new List<string> { Resources.FAVORITES, Resources.MyGames, Resources.OwnedGamesAvailableOnGeForceNOW, Resources.GFNFreeToPlayHeader, Resources.GFNFullCatalogHeader, Resources.TopGooglePlayGamesCatalogHeader};

        public GameCategorizedList(INotificationsSettingsProvider notificationsSettingsProvider)
        {
            _notificationSettingsProvider = notificationsSettingsProvider;
            _gameGroupingAlgo = new GameGroupingAlgo();
        }

        /// <summary>
        /// With GameGroup.NoGroup, each section takes localizedHeader; otherwise the section is
        /// titled by its group key. The GFN recall badge is Visible only for GFNFullCatalog,
        /// GFNFreeToPlay and OwnedAndOnGFN lists, and only while the internet is reachable.
        /// </summary>
        public void AddOrUpdateCustomList(ListType id, ListCollectionView sourceList, string localizedHeader, ObservableCollection<ExpandableListGroup> categorizedGameList, GameGroup gameGroup, bool listVisibility = true)
        {
            ExpandableListGroup newList;
            var groups = _gameGroupingAlgo.GroupedGames(sourceList, gameGroup);
            foreach (var gameFilter in groups)
            {
                newList = new ExpandableListGroup()
                {
                    ListHeader = gameGroup.Equals(GameGroup.NoGroup) ? localizedHeader : gameFilter.Key,
                    GroupList = CollectionViewSource.GetDefaultView(gameFilter.Value) as ListCollectionView,
                    Id = id,
                    Group = gameFilter.Key,
                    GFNRecallVisibility = (id.Equals(ListType.GFNFullCatalog) || id.Equals(ListType.GFNFreeToPlay) || id.Equals(ListType.OwnedAndOnGFN)) && Networking.IsInternetAvailable ? Visibility.Visible : Visibility.Collapsed,
                    RecentlyAddedVisibility = Visibility.Collapsed,
                    ListVisibility = listVisibility ? Visibility.Visible : Visibility.Collapsed
                };
                // Games are counted only when GetRegistryGroupVisibility allows it. Otherwise the
                // count stays 0 and the badge below stays collapsed.
                int recentlyAdded = 0;
                if (GetRegistryGroupVisibility(id))
                {
                    foreach (var item in gameFilter.Value)
                    {
                        if (item.GameNode.IsRecentlyAdded)
                        {
                            recentlyAdded++;
                        }
                    }
                }
                // The text is capped for display but the total is not. For example, 150 new games
                // give "99+" while TotalRecentlyAddedCount holds 150.
                newList.RecentlyAddedCount = recentlyAdded > 99 ? "99+" : $"{recentlyAdded}";
                newList.TotalRecentlyAddedCount = recentlyAdded;
                newList.RecentlyAddedVisibility = GetRegistryGroupVisibility(id) && recentlyAdded > 0 ? Visibility.Visible : Visibility.Collapsed;

                // When no equal section exists yet, a new one is added; otherwise the existing one
                // is updated. The update copies into the first section whose Id matches. Its
                // header, Group and GFN recall badge are left as they were.
                if (!categorizedGameList.Contains(newList))
                {
                    if (newList.Id == ListType.Favorites)
                    {
                        // Favorites go to index 0 so they stay first regardless of when they are
                        // added. Every other list type is appended in call order.
                        categorizedGameList.Insert(0, newList);
                    }
                    else
                    {
                        categorizedGameList.Add(newList);
                    }

                    // Refresh makes the view reapply its sort, filter and grouping to the newly
                    // attached items.
                    newList.GroupList.Refresh();
                }
                else
                {
                    for (int i = 0; i < categorizedGameList.Count; i++)
                    {
                        if (newList.Id == categorizedGameList[i].Id)
                        {
                            categorizedGameList[i].GroupList = newList.GroupList;
                            categorizedGameList[i].RecentlyAddedCount = newList.RecentlyAddedCount;
                            categorizedGameList[i].TotalRecentlyAddedCount = newList.TotalRecentlyAddedCount;
                            categorizedGameList[i].RecentlyAddedVisibility = newList.RecentlyAddedVisibility;
                            categorizedGameList[i].ListVisibility = newList.ListVisibility;
                            categorizedGameList[i].GroupList.Refresh();
                            break;
                        }
                    }
                }
            }
        }

        private bool GetRegistryGroupVisibility(ListType type)
        {
            // The enum name is part of the key; for example, ListType.Favorites reads
            // "GameLauncher_Favorites_Visibility". A missing value counts as false.
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings($"GameLauncher_{type}_Visibility", out bool registryValue, false);

            // Both conditions must hold: a list flag that is on still shows no badge when
            // alerts-and-events notifications are disabled.
            return registryValue && _notificationSettingsProvider.IsNotificationTypeEnabled("ALERTS_AND_EVENTS");
        }

        public void RemoveNonDefaultListHeaders(ObservableCollection<ExpandableListGroup> categorizedGameList)
        {
            // ToList takes a snapshot first, because removing items while enumerating the live
            // collection would throw InvalidOperationException.
            foreach (var group in categorizedGameList.Where(x => !_defaultListHeaders.Contains(x.ListHeader, StringComparer.OrdinalIgnoreCase)).ToList())
            {
                categorizedGameList.Remove(group);
            }
        }

    }
}
