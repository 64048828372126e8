using IXVEVO.Omen.RewardsModule.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Controls
{
    /// <summary>
    /// Represents a Grid layout for highlighting one or more prizes.
    /// </summary>
    public partial class RewardsHeroGrid : Grid
    {
        /// <summary>
        /// The default collection instance is shared by every grid that never sets ChallengeItems.
        /// </summary>
        public static readonly DependencyProperty ChallengeItemsProperty = DependencyProperty.Register(
            nameof(ChallengeItems),
            typeof(ObservableCollection<AvailablePrizeChallenges>),
            typeof(RewardsHeroGrid),
            new PropertyMetadata(new ObservableCollection<AvailablePrizeChallenges>(), OnChallengeItemsChanged));

        public ObservableCollection<AvailablePrizeChallenges> ChallengeItems
        {
            get => (ObservableCollection<AvailablePrizeChallenges>)GetValue(ChallengeItemsProperty);
            set => SetValue(ChallengeItemsProperty, value);
        }

        public static readonly DependencyProperty ChallengeTemplateProperty = DependencyProperty.Register(
            nameof(ChallengeTemplate),
            typeof(DataTemplate),
            typeof(RewardsHeroGrid));

        public DataTemplate ChallengeTemplate
        {
            get => (DataTemplate)GetValue(ChallengeTemplateProperty);
            set => SetValue(ChallengeTemplateProperty, value);
        }

        public ObservableCollection<ContentControl> HeroItems { get; } = new ObservableCollection<ContentControl>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RewardsHeroGrid"/> class.
        /// </summary>
        public RewardsHeroGrid()
        {
            InitializeComponent();

            // Subscribes to the default collection, because no property-changed callback runs for
            // a default value.
            ChallengeItems.CollectionChanged += OnChallengeItemsCollectionChanged;
        }

        /// <summary>
        /// Handler invoked when a value for the <see cref="ChallengeItemsProperty"/> dependency property
        /// has changed.
        /// </summary>
        /// <param name="dependencyObject">Dependency object for which the
        /// <see cref="ChallengeItemsProperty"/> dependency property has changed.</param>
        /// <param name="dependencyPropertyChangedEventArgs">Event-related arguments that include the
        /// old and new values of the <see cref="ChallengeItemsProperty"/> dependency property.</param>
        private static void OnChallengeItemsChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var challengeGrid = dependencyObject as RewardsHeroGrid;

            challengeGrid?.OnChallengeItemsChanged(dependencyPropertyChangedEventArgs.OldValue as ObservableCollection<AvailablePrizeChallenges>,
                dependencyPropertyChangedEventArgs.NewValue as ObservableCollection<AvailablePrizeChallenges>);
        }

        /// <summary>
        /// Method to handle changes to the <see cref="ChallengeItems"/> property.
        /// </summary>
        /// <param name="oldCollection">Old collection of challenge items.</param>
        /// <param name="newCollection">New collection of challenge items.</param>
        private void OnChallengeItemsChanged(ObservableCollection<AvailablePrizeChallenges> oldCollection,
            ObservableCollection<AvailablePrizeChallenges> newCollection)
        {
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= OnChallengeItemsCollectionChanged;
                // Clears children, columns and hero items only when there was an old collection.
                HeroItems.Clear();
                Children.Clear();
                ColumnDefinitions.Clear();
            }

            if (newCollection == null)
            {
                // A null new collection is replaced with an empty one so the handler subscription
                // below always has a target.
                newCollection = new ObservableCollection<AvailablePrizeChallenges>();
            }

            newCollection.CollectionChanged += OnChallengeItemsCollectionChanged;

            foreach (var item in newCollection)
            {
                CreateHeroChallengeItem(item);
            }
        }

        /// <summary>
        /// Adds one equal-width star column per challenge, so all highlighted challenges share the
        /// width evenly.
        /// </summary>
        private void CreateHeroChallengeItem(AvailablePrizeChallenges challengeItem)
        {
            ColumnDefinition columnDefinition = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            // The new column's index is read before it is added, e.g. with two columns the new
            // item goes to column 2.
            int columnIndex = ColumnDefinitions.Count;
            ColumnDefinitions.Add(columnDefinition);

            ContentControl challenge = new ContentControl
            {
                Content = challengeItem,
                ContentTemplate = ChallengeTemplate,
            };

            challenge.SetValue(Grid.ColumnProperty, columnIndex);

            HeroItems.Add(challenge);
            Children.Add(challenge);
        }

        /// <summary>
        /// Handler for changes to the <see cref="ChallengeItems"/> collection.
        /// </summary>
        /// <param name="sender">Collection in which the change occurred.</param>
        /// <param name="notifyCollectionChangedEventArgs">Event-related arguments that contain
        /// the collection change action performed.</param>
        private void OnChallengeItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                HeroItems.Clear();
                Children.Clear();
                ColumnDefinitions.Clear();
            }

            if (notifyCollectionChangedEventArgs.NewItems != null)
            {
                foreach (object item in notifyCollectionChangedEventArgs.NewItems)
                {
                    CreateHeroChallengeItem(item as AvailablePrizeChallenges);
                }
            }

            if (notifyCollectionChangedEventArgs.OldItems != null)
            {
                // Iterates a copy because matching hero items are removed from HeroItems inside
                // the loop.
                foreach (ContentControl heroItem in HeroItems.ToList())
                {
                    foreach (object item in notifyCollectionChangedEventArgs.OldItems)
                    {
                        if (item.Equals(heroItem.Content))
                        {
                            int columnIndex = (int)heroItem.GetValue(Grid.ColumnProperty);
                            // Relies on column index equalling child index, which the renumbering
                            // pass below keeps true.
                            ColumnDefinitions.RemoveAt(columnIndex);
                            Children.RemoveAt(columnIndex);
                            HeroItems.Remove(heroItem);
                            break;
                        }
                    }
                }
            }

            // Renumbers columns after removals and gives every item but the last a 16-unit right
            // gap between items.
            for (int i = 0; i < Children.Count; i++)
            {
                ContentControl child = (ContentControl)Children[i];
                child.SetValue(Grid.ColumnProperty, i);
                if (i == Children.Count - 1)
                {
                    child.SetValue(MarginProperty, new Thickness(0, 8, 0, 8));
                }
                else
                {
                    child.SetValue(MarginProperty, new Thickness(0, 8, 16, 8));
                }
            }
        }
    }
}
