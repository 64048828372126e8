/*
 * Bindable model of one country entry in a phone-code list: name, numeric dialing code,
 * abbreviation and a selection flag. Each setter raises change notification through Prism's
 * SetProperty, which raises it only when the value actually changes.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public sealed class PhoneCode : BindableBase
    {
        private string _countryName;
        public string CountryName
        {
            get { return _countryName; }
            set { SetProperty(ref _countryName, value); }
        }
        private int _countryCode;
        public int CountryCode
        {
            get { return _countryCode; }
            set { SetProperty(ref _countryCode, value); }
        }
        /// <summary>
        /// Built from CountryCode on each read; for example 44 becomes "+44".
        /// </summary>
        public string CountryCodeDisplay
        {
            get
            {
                return "+" + CountryCode;
            }
        }
        private string _countryAbbreviation;
        public string CountryAbbreviation
        {
            get { return _countryAbbreviation; }
            set { SetProperty(ref _countryAbbreviation, value); }
        }
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        /// Text conversion gives the country name, so anything that shows the item as a string
        /// displays that name.
        /// </summary>
        public override string ToString()
        {
            return CountryName;
        }
    }
}
