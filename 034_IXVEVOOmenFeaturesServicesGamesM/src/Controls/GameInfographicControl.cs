/*
 * Extends the infographic control with two WPF dependency properties, EventCategory and
 * SelectedGame, so that bindings can supply analytics context. The constructor subscribes to the
 * base control's InfoIconHovered event. Each hover then sends the current category, the selected
 * game and the YourFps value to GameLauncherAnalytics.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Xaml.Controls.Infographic;

namespace IXVEVO.Omen.Features.Services.Games.Module.Controls
{
    public class GameInfographicControl : InfographicControl
    {
        /// <summary>
        /// Registered as EventCategory with an empty-string default, so the getter returns empty
        /// rather than null until a value is set.
        /// </summary>
        public static readonly DependencyProperty _eventCategoryProperty =
            DependencyProperty.Register("EventCategory", typeof(string), typeof(GameInfographicControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// This property has no default metadata, so SelectedGame reads null until it is bound or
        /// set.
        /// </summary>
        public static readonly DependencyProperty _myGameProperty =
            DependencyProperty.Register("SelectedGame", typeof(MyGame), typeof(GameInfographicControl));

        public GameInfographicControl()
        {
            InfoIconHovered += ExtendedInfographicControl_InfoIconHovered;
        }

        private void ExtendedInfographicControl_InfoIconHovered(object sender, EventArgs e)
        {
            GameLauncherAnalytics.TrackInfographicInfoIconHovered(EventCategory, SelectedGame, YourFps);
        }
        public string EventCategory
        {
            get => (string)GetValue(_eventCategoryProperty);
            set => SetValue(_eventCategoryProperty, value);
        }

        public MyGame SelectedGame
        {
            get => (MyGame)GetValue(_myGameProperty);
            set => SetValue(_myGameProperty, value);
        }
    }
}
