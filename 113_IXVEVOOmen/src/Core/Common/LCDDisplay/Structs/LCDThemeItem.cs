/*
 * Holds bindable values for drawing an LCD theme: a usage number with menu text and font sizes, a
 * list of storage entries, and second, minute and hour values. StorageDataMenuItem is one entry of
 * that list, pairing an id with a numeric value and its display text. Every property goes through
 * SetProperty, so setting a value equal to the current one raises no notification, for example
 * Usage from 50 to 50.
 */
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDThemeItem : BindableBase
    {
        private int _usage = 0;
        /// <summary>
        /// All three font sizes default to 12.
        /// </summary>
        private double _menuFontSize = 12.0;

        private string _menuPercentage = string.Empty;

        private double _menuDescriptionFontSize = 12.0;

        private string _menuDescription = string.Empty;

        private double _menuDetailFontSize = 12.0;

        private string _menuDetail = string.Empty;

        /// <summary>
        /// The detail line starts hidden and takes no layout space until it is set to Visible.
        /// </summary>
        private Visibility _menuDetailVisibility = Visibility.Collapsed;

        /// <summary>
        /// Adding or removing entries raises collection notifications through ObservableCollection;
        /// replacing the whole collection raises a property notification instead.
        /// </summary>
        private ObservableCollection<StorageDataMenuItem> _menuDataItemList = new ObservableCollection<StorageDataMenuItem>();

        /// <summary>
        /// Clock values start at 0 and are doubles, so fractional values such as 30.5 seconds are
        /// kept as given.
        /// </summary>
        private double _second = 0;
        private double _minute = 0;
        private double _hour = 0;

        public int Usage
        {
            get { return _usage; }
            set { SetProperty(ref _usage, value); }
        }

        public double MenuFontSize
        {
            get { return _menuFontSize; }
            set { SetProperty(ref _menuFontSize, value); }
        }

        public string MenuPercentage
        {
            get { return _menuPercentage; }
            set { SetProperty(ref _menuPercentage, value); }
        }

        public double MenuDescriptionFontSize
        {
            get { return _menuDescriptionFontSize; }
            set { SetProperty(ref _menuDescriptionFontSize, value); }
        }

        public string MenuDescription
        {
            get { return _menuDescription; }
            set { SetProperty(ref _menuDescription, value); }
        }


        public double MenuDetailFontSize
        {
            get { return _menuDetailFontSize; }
            set { SetProperty(ref _menuDetailFontSize, value); }
        }

        public string MenuDetail
        {
            get { return _menuDetail; }
            set { SetProperty(ref _menuDetail, value); }
        }

        public Visibility MenuDetailVisibility
        {
            get { return _menuDetailVisibility; }
            set { SetProperty(ref _menuDetailVisibility, value); }
        }

        public ObservableCollection<StorageDataMenuItem> MenuDataItemList
        {
            get { return _menuDataItemList; }
            set { SetProperty(ref _menuDataItemList, value); }
        }

        public double Second
        {
            get { return _second; }
            set { SetProperty(ref _second, value); }
        }

        public double Minute
        {
            get { return _minute; }
            set { SetProperty(ref _minute, value); }
        }

        public double Hour
        {
            get { return _hour; }
            set { SetProperty(ref _hour, value); }
        }

        public LCDThemeItem()
        {
        }
    }

    /// <summary>
    /// Value and ValueText are set independently; nothing here keeps the text in step with the
    /// number.
    /// </summary>
    public class StorageDataMenuItem : BindableBase
    {
        private string _id = string.Empty;

        private string _valueText = string.Empty;

        private double _value;

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public double Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }
        public string ValueText
        {
            get { return _valueText; }
            set { SetProperty(ref _valueText, value); }
        }
    }
}
