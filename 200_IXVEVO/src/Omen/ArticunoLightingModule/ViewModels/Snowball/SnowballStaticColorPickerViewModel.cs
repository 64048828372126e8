/*
 * Adds a dragging flag to the static color picker, driven by mouse commands. Pressing the left
 * button marks the slider as being dragged, and releasing it clears the flag and then calls the
 * action given to the constructor.
 */
using System.Windows.Controls;
using Prism.Commands;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class SnowballStaticColorPickerViewModel : StaticColorPickerViewModel
    {
        public bool IsSliderDragging => _isSliderDragging;

        /// <summary>
        /// Created on first read and cached in the backing field, so bindings always get the same
        /// command instance.
        /// </summary>
        public DelegateCommand MouseLeftButtonDownCommand => _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand(MouseLeftButtonDown));

        public DelegateCommand MouseLeftButtonUpCommand => _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand(MouseLeftButtonUp));

        /// <summary>
        /// The completion action is stored as given; a null action makes mouse-up throw at Invoke.
        /// </summary>
        public SnowballStaticColorPickerViewModel(System.Action sliderChangedCompletedAction,
            string groupNamePrefix,
            Orientation orientation = Orientation.Vertical) : base(groupNamePrefix, orientation)
        {
            _sliderChangedCompletedAction = sliderChangedCompletedAction;
        }

        private void MouseLeftButtonDown()
        {
            _isSliderDragging = true;
        }

        private void MouseLeftButtonUp()
        {
            // The flag is cleared before the callback, so the action sees IsSliderDragging as
            // false.
            _isSliderDragging = false;
            _sliderChangedCompletedAction.Invoke();
        }

        private System.Action _sliderChangedCompletedAction;

        private bool _isSliderDragging;

        private DelegateCommand _mouseLeftButtonDownCommand;

        private DelegateCommand _mouseLeftButtonUpCommand;
    }
}
