/*
 * Extends the animation color picker with a theme list and tracking of slider drags. The
 * constructor fills the theme buttons only if the base has not already set them. It picks the
 * five-entry list when isArcane is true and the four-entry list otherwise. Two commands bracket a
 * drag: left button down raises IsSliderDragging, and left button up clears it and then runs the
 * callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class SnowballAnimationColorPickerViewModel : ArticunoAnimationColorPickerViewModel
    {
        /// <summary>
        /// Invoked on every left button release with no null check, so the constructor must be
        /// given a non-null action.
        /// </summary>
        private Action _sliderChangedCompletedAction;
        private bool _isSliderDragging;
        public bool IsSliderDragging => _isSliderDragging;
        private DelegateCommand _mouseLeftButtonDownCommand;
        /// <summary>
        /// Created on first access and kept, so every binding to this property gets the same
        /// command instance.
        /// </summary>
        public DelegateCommand MouseLeftButtonDownCommand => _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand(MouseLeftButtonDown));
        
        private DelegateCommand _mouseLeftButtonUpCommand;
        public DelegateCommand MouseLeftButtonUpCommand => _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand(MouseLeftButtonUp));
        
        public override ObservableCollection<MenuItem> ThemeButtonCollection
        {
            get => _themeButtonCollection;
            set => SetProperty(ref _themeButtonCollection, value);
        }
        
        private readonly List<CommonAnimationTheme> _defaultThemeList = new List<CommonAnimationTheme>
        {
            CommonAnimationTheme.DEFAULT,
            CommonAnimationTheme.STRONG,
            CommonAnimationTheme.PALE,
            CommonAnimationTheme.VIVID
        };

        /// <summary>
        /// Holds the same themes as the default list, with COSMIC placed first so it leads the
        /// arcane theme buttons.
        /// </summary>
        private readonly List<CommonAnimationTheme> _arcaneThemeList = new List<CommonAnimationTheme>
        {
            CommonAnimationTheme.COSMIC,
            CommonAnimationTheme.DEFAULT,
            CommonAnimationTheme.STRONG,
            CommonAnimationTheme.PALE,
            CommonAnimationTheme.VIVID
        };

        public SnowballAnimationColorPickerViewModel(Action sliderChangedCompletedAction, string groupNamePrefix, Orientation orientation = Orientation.Vertical, bool isArcane = false) : base(groupNamePrefix, orientation)
        {
            _sliderChangedCompletedAction = sliderChangedCompletedAction;
            if (_themeButtonCollection == null)
            {
                List<CommonAnimationTheme> themeList = isArcane ? _arcaneThemeList : _defaultThemeList;
                // Passing null as the second argument leaves that choice to CreateThemeItems in
                // the base class.
                CreateThemeItems(themeList, null);
            }
        }

        private void MouseLeftButtonDown()
        {
            _isSliderDragging = true;
        }

        private void MouseLeftButtonUp()
        {
            _isSliderDragging = false;
            // The flag is cleared before the callback runs, so the callback reads IsSliderDragging
            // as false.
            _sliderChangedCompletedAction();
        }
    }
}
