/*
 * Backs a content card with a header, a body, an image, a "new" button visibility and a background
 * style chosen from the card type. CardTypeChanged sets the type and reapplies the matching style.
 * Reading CardStyle also reapplies it, so the style always follows the current type.
 * GetImageSource turns a path or URI string into a fully loaded bitmap for CardImageSource.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Prism.Mvvm;


namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ContentCardFaceViewModel : BindableBase
    {
        #region Properties 

        public enum CardTypes
        {
            Feature,
            Subfeature,
        }

        public string CardHeader
        {
            get => cardHeader; set { SetProperty(ref cardHeader, value); }
        }
        public string CardBody
        {

            get => cardBody; set { SetProperty(ref cardBody, value); }

        }
        public ImageSource CardImageSource
        {
            get => cardImageSource;
            set
            {
                SetProperty(ref cardImageSource, value);
            }
        }

        public Style CardStyle
        {
            // Each read looks the style up again and stores it. SetProperty raises a change only
            // when the style it finds differs, so repeated reads do not notify.
            get
            {
                UpdateStyleBasedOnCardType();
                return cardStyle;
            }
            set
            {
                SetProperty(ref cardStyle, value);
            }
        }

        public CardTypes CardType
        {
            get => cardType;
            set
            {
                SetProperty(ref cardType, value);
            }
        }
        public Visibility NewButtonVisibility
        {
            get => newButtonVisibility; set
            {
                SetProperty(ref newButtonVisibility, value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// OnLoad reads the whole image during EndInit, so the source is not held open afterwards.
        /// Strings that are not absolute are treated as relative URIs, and a malformed string makes
        /// the Uri constructor throw.
        /// </summary>
        public ImageSource GetImageSource(string source)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new System.Uri(source, System.UriKind.RelativeOrAbsolute);
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>
        /// The argument must unbox to CardTypes, otherwise the cast throws.
        /// </summary>
        public void CardTypeChanged(object cardType)
        {
            CardType = (CardTypes)cardType;
            UpdateStyleBasedOnCardType();
        }

        /// <summary>
        /// FindResource throws if the named style is missing.
        /// </summary>
        private void UpdateStyleBasedOnCardType()
        {
            switch (CardType)
            {
                case CardTypes.Feature:
                    CardStyle = Application.Current.FindResource("NewFeatureCardBackground") as Style;
                    break;
                case CardTypes.Subfeature:
                    CardStyle = Application.Current.FindResource("NewSubFeatureCardBackground") as Style;
                    break;
            }
        }

        #endregion

        #region Fields and Constructors
        private string cardHeader;
        private string cardBody;
        private ImageSource cardImageSource;
        /// <summary>
        /// Defaults to Visible, the zero value of Visibility.
        /// </summary>
        private Visibility newButtonVisibility;
        /// <summary>
        /// Defaults to Feature, so the first read of CardStyle returns the feature background.
        /// </summary>
        CardTypes cardType;
        Style cardStyle;
        #endregion
    }
}
