using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Represents a specialized type of slider control that extends the functionality of the SliderControlViewModel.
    /// This class is designed to manage a slider control with additional capabilities such as enabling or disabling the control and handling range text collections.
    /// </summary>
    public class SliderControlV2ViewModel : SliderControlViewModel
    {
        /// <summary>
        /// This defaults to false, so the control starts disabled until set.
        /// </summary>
        private bool _isControlEnable;

        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.
        /// This property determines if the control responds to user interactions and is active.
        /// </summary>
        public bool IsControlEnable 
        {
            get => _isControlEnable;
            set
            {
                // SetProperty raises PropertyChanged only when the value actually differs.
                SetProperty(ref _isControlEnable, value);
            }
        }


        /// <summary>
        /// A property that represents a collection of objects implementing the IMenuItem interface.
        /// </summary>
        public ObservableCollection<IMenuItem> RangeTextCollection
        {
            // This auto-property raises no change notification. Replacing the collection after
            // binding will not reach the view, though edits to an existing ObservableCollection
            // will.
            get;
            set;
        }

        /// <summary>
        /// A property that defines the visual style and default properties of the slider control in the application's user interface.
        /// </summary>
        public Style SliderStyle
        {
            // This also raises no notification, so set it before the view binds.
            get;
            set;
        }
    }
}
