namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// ViewModel class for managing the ContentCardsReverse App Feature or SubFeature Card
    /// </summary>
    public class ContentCardReverseViewModel : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// Feature is pinned to 0, so a new CardTypeChanged-less instance defaults to Feature and
        /// resolves the feature background style.
        /// </summary>
        public enum CardTypes
        {
            Feature = 0,
            Subfeature
        }

        private string? cardHeader;
        private string? cardBody;
        private string? cardSubheader;
        private CardTypes cardType;
        private System.Windows.Style? cardStyle;

        /// <summary>
        /// Gets or sets the header text for the content card reverse.
        /// </summary>
        public string? CardHeader { get => cardHeader; set => SetProperty(ref cardHeader, value); }

        /// <summary>
        /// Gets or sets the body text for the content card reverse.
        /// </summary>
        public string? CardBody { get => cardBody; set => SetProperty(ref cardBody, value); }

        /// <summary>
        /// Gets or sets the subheader text for the content card reverse.
        /// </summary>
        public string? CardSubheader { get => cardSubheader; set => SetProperty(ref cardSubheader, value); }

        /// <summary>
        /// Gets the current card style based on the CardType.
        /// </summary>
        public System.Windows.Style? CardStyle
        {
            get
            {
                // The style is refreshed on every read, so it always follows CardType even when
                // CardType was set directly rather than through CardTypeChanged.
                UpdateStyleBasedOnCardType();
                return cardStyle;
            }
            set => SetProperty(ref cardStyle, value);
        }

        /// <summary>
        /// Gets or sets the type of the content card reverse.
        /// </summary>
        public CardTypes CardType { get => cardType; set => SetProperty(ref cardType, value); }

        /// <summary>
        /// Method to set the card type i.e. Feature or Subfeature from the xaml.
        /// </summary>
        public void CardTypeChanged(object cardType)
        {
            // The unboxing cast throws InvalidCastException unless the argument is a boxed
            // CardTypes or a boxed int; a string from XAML would not convert.
            CardType = (CardTypes)cardType;
            UpdateStyleBasedOnCardType();
        }

        /// <summary>
        /// FindResource throws ResourceReferenceKeyNotFoundException if the key is missing from the
        /// application resources, and the "as" cast yields null if the resource is not a Style.
        /// </summary>
        private void UpdateStyleBasedOnCardType()
        {
            // Values outside Feature and Subfeature match no case, so CardStyle keeps its previous
            // value.
            switch (CardType)
            {
                case CardTypes.Feature:
                    CardStyle = System.Windows.Application.Current.FindResource("NewFeatureCardReverseBackground") as System.Windows.Style;
                    break;
                case CardTypes.Subfeature:
                    CardStyle = System.Windows.Application.Current.FindResource("NewSubFeatureCardReverseBackground") as System.Windows.Style;
                    break;
            }
        }
    }
}
