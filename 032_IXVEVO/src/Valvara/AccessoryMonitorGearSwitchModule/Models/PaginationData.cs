/*
 * Bindable content for one page of a paged view: its margin, a current-page flag, the page number,
 * a title, an image path, two content texts and a button label. Each property setter raises
 * PropertyChanged through SetProperty when the value changes.
 */
using System.Windows;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class PaginationData : BindableBase
    {
        /// <summary>
        /// These backing fields are public; writing to them directly bypasses SetProperty, so bound
        /// controls are not updated.
        /// </summary>
        public Thickness _margin;
        public Thickness Margin
        {
            get => _margin;
            set => SetProperty(ref _margin, value);
        }

        /// <summary>
        /// Only the setter tells the view which page is current; any exclusivity between pages is
        /// not enforced here.
        /// </summary>
        public bool _isCurrentPage;
        public bool IsCurrentPage
        {
            get => _isCurrentPage;
            set => SetProperty(ref _isCurrentPage, value);
        }

        public int _pageNumber;
        public int PageNumber
        {
            get => _pageNumber;
            set => SetProperty(ref _pageNumber, value);
        }

        public string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string _imageSource;
        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string _content1;
        public string Content1
        {
            get => _content1;
            set => SetProperty(ref _content1, value);
        }

        public string _content2;
        public string Content2
        {
            get => _content2;
            set => SetProperty(ref _content2, value);
        }

        public string _buttonText;
        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }
    }
}
