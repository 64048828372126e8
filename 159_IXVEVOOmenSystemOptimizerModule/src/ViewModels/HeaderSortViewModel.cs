/*
 * Keeps two sortable column headers, name and memory usage, as menu items, and turns clicks on
 * them or sort requests from outside into one sort value passed to a callback. A lookup table maps
 * each ascending and descending sort value to the header that owns it, so both directions of a
 * column share one item. Clicking a header enables it and disables the other, and its checked
 * state picks which direction is reported.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public class HeaderSortViewModel : BindableBase
    {
        /// <summary>
        /// Holds four entries, two per header. The integer stepping in MarkAnotherHeaderInvisible
        /// needs every value it reaches to be a key here.
        /// </summary>
        private Dictionary<HEAD_SORT, MenuItem> SortItemTable = new Dictionary<HEAD_SORT, MenuItem>();

        public delegate void SortMethodChangeEvent(HEAD_SORT logic);

        private DataTemplate _Template;

        public DataTemplate Template
        {
            get => this._Template;
            set => this.SetProperty(ref this._Template, value, nameof(Template));
        }

        private MenuItem _headerName;

        public MenuItem HeaderName
        {
            get => this._headerName;
            set => this.SetProperty(ref this._headerName, value, nameof(HeaderName));
        }

        private MenuItem _headerSize;

        public MenuItem HeaderSize
        {
            get => this._headerSize;
            set => this.SetProperty(ref this._headerSize, value, nameof(HeaderSize));
        }

        private DelegateCommand<string> _sortCommand;

        public DelegateCommand<string> SortCommand =>
            this._sortCommand ??
            (this._sortCommand = new DelegateCommand<string>(SortCommandClick));

        private SortMethodChangeEvent _sortMethodChangeHandler;

        public HeaderSortViewModel(SortMethodChangeEvent callback)
        {
            // Name starts enabled and size disabled. Each item's MenuData holds the enum name that
            // SortCommandClick parses, always the increase value of its column.
            HeaderName = new MenuItem()
            {
                MenuName = Resources.Text_DataHeaderName,
                MenuData = HEAD_SORT.NAME_INCREASE.ToString(),
                MenuCommand = SortCommand,
                MenuEnabled = true,
            };
            HeaderSize = new MenuItem()
            {
                MenuName = Resources.Text_DataHeaderMemoryUsage,
                MenuData = HEAD_SORT.MEM_SIZE_INCREASE.ToString(),
                MenuCommand = SortCommand,
                MenuEnabled = false,
            };
            SortItemTable.Add(HEAD_SORT.NAME_DECREASE, HeaderName);
            SortItemTable.Add(HEAD_SORT.NAME_INCREASE, HeaderName);
            SortItemTable.Add(HEAD_SORT.MEM_SIZE_DECREASE, HeaderSize);
            SortItemTable.Add(HEAD_SORT.MEM_SIZE_INCREASE, HeaderSize);
            // With a null callback the handler stays empty, so sort changes are still worked out
            // but reported to no one.
            if (callback != null)
            {
                _sortMethodChangeHandler += callback;
            }
        }

        public void SortCommandControl(HEAD_SORT logic)
        {
            // Runs later on the UI dispatcher because it changes bound menu state. A value missing
            // from the table is ignored.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (SortItemTable.ContainsKey(logic))
                {
                    MenuItem target = SortItemTable[logic];
                    // An odd enum value unchecks the header and an even one checks it.
                    // SortCommandClick then turns an unchecked header into its parsed value plus
                    // one.
                    if (((int)logic) % 2 == 1)
                    {
                        target.MenuChecked = false;
                    }
                    else
                    {
                        target.MenuChecked = true;
                    }
                    SortCommandClick(target.MenuData);
                }
            }));
        }


        /// <summary>
        /// Parses the enum name from a header's MenuData. A checked header reports the parsed value
        /// and an unchecked one reports the next value, so a parsed value of 2 gives the callback 2
        /// or 3. A name that is not a HEAD_SORT member makes Enum.Parse throw.
        /// </summary>
        private void SortCommandClick(string obj)
        {
            HEAD_SORT res = (HEAD_SORT)Enum.Parse(typeof(HEAD_SORT), obj);
            MarkAnotherHeaderInvisible((int)res);
            if (!SortItemTable.ContainsKey(res))
            {
                return;
            }
            if (!SortItemTable[res].MenuChecked)
            {
                res = (HEAD_SORT)((int)res + 1);
            }
            if (this._sortMethodChangeHandler != null)
            {
                this._sortMethodChangeHandler(res);
            }
        }
        /// <summary>
        /// Enables the entry at the given value, then walks in steps of two, wrapping at the table
        /// count, and disables each entry it meets until it is back at the start. With four entries
        /// and a start of 1 it disables entry 3 and stops. Each value reached must be a key or the
        /// indexer throws.
        /// </summary>
        private void MarkAnotherHeaderInvisible(int theVisibleIndex)
        {
            int index;
            bool isEnabled;
            SortItemTable[(HEAD_SORT)theVisibleIndex].MenuEnabled = isEnabled = true;
            index = (theVisibleIndex + 2) % SortItemTable.Count;
            while (index != theVisibleIndex)
            {
                SortItemTable[(HEAD_SORT)index].MenuEnabled = isEnabled = false;
                index = (index + 2) % SortItemTable.Count;
            }
        }
    }
}
