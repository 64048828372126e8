using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using IXVEVO.Omen.Shared.UI.Extensions;
using IXVEVO.Omen.Shared.UI.Accessibility; // Custom namespace for screenreader logic
using IXVEVO.Omen.Shared.UI.DPI;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;
using IXVEVO.Omen.Shared.UI.Enums;
using System.Diagnostics.CodeAnalysis;


namespace IXVEVO.Omen.Shared.UI.Tutorials
{
	/// <summary>
	/// Interaction logic for TutorialTip.xaml
	/// </summary>
	public partial class TutorialTip : UserControl
    {
		// Using a DependencyProperty as the backing store for IsOpen.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty s_isOpenProperty = DependencyProperty.Register(
			"IsOpen",
			typeof(bool),
			typeof(TutorialTip),
			new PropertyMetadata(false, OnIsOpenChanged));


        /// <summary>
        /// Set each time the tip opens, from ScreenReader.IsScreenReaderActive(); it decides
        /// whether initial focus goes to the description or the navigation controls.
        /// </summary>
        public static readonly DependencyProperty s_isScreenReaderActiveProperty = DependencyProperty.Register(
            "IsScreenReaderActive",
            typeof(bool),
            typeof(TutorialTip),
            new PropertyMetadata(false));


        /// <summary>
        /// Added to the computed Left after placement, so a positive value moves the tip right in
        /// every placement mode.
        /// </summary>
        public static readonly DependencyProperty s_relativeHorizontalOffsetProperty = DependencyProperty.Register(
            "RelativeHorizontalOffset",
            typeof(double),
            typeof(TutorialTip),
            new PropertyMetadata(0D));

		/// <summary>
		/// Added to the computed Top after placement, so a positive value moves the tip down in
		/// every placement mode.
		/// </summary>
		public static readonly DependencyProperty s_relativeVerticalOffsetProperty = DependencyProperty.Register(
			"RelativeVerticalOffset",
			typeof(double),
            typeof(TutorialTip),
			new PropertyMetadata(0D));

		/// <summary>
		/// Recreated on each open while null or flagged, and set back to null when closing, so a
		/// closed tip never keeps a window.
		/// </summary>
		private TipWindow _popup;
        private bool _createNewPopupOnOpen;
        private readonly RoutedEventHandler _targetLoadedEventHandler;
        private readonly EventHandler _popupClosedEventHandler;
        private const int VERTICAL_OFFSET = 121;
        private const int HORIZONTAL_OFFSET = 65;
        /// <summary>
        /// Bounds used by the last PositionPopup; RepositionPopup only moves the tip when the
        /// target's current bounds differ from these.
        /// </summary>
        private Rect _lastUsedTargetBounds;

		/// <summary>Backing store for Image dependency property.</summary>
		public static readonly DependencyProperty s_imageProperty = DependencyProperty.Register(
			"Image",
			typeof(ImageSource),
			typeof(TutorialTip));

		/// <summary>Backing store for Heading dependency property.</summary>
		public static readonly DependencyProperty s_headingProperty = DependencyProperty.Register(
			"Heading",
			typeof(string),
			typeof(TutorialTip));

		/// <summary>Backing store for Description dependency property.</summary>
		public static readonly DependencyProperty s_descriptionProperty = DependencyProperty.Register(
			"Description",
			typeof(string),
			typeof(TutorialTip));

		/// <summary>Backing store for Target dependency property.</summary>
		public static readonly DependencyProperty s_targetProperty = DependencyProperty.Register(
			"Target",
			typeof(FrameworkElement),
			typeof(TutorialTip),
			new FrameworkPropertyMetadata(OnTargetChanged));

		/// <summary>Backing store for PreferredPlacement dependency property.</summary>
		public static readonly DependencyProperty s_preferredPlacementProperty = DependencyProperty.Register(
			"PreferredPlacement",
			typeof(TutorialTipPlacementMode),
			typeof(TutorialTip));

		/// <summary>
		/// Registered with FrameworkElement as owner type, not TutorialTip; it receives initial
		/// focus when no screen reader is active.
		/// </summary>
		public static readonly DependencyProperty s_navigationControlsProperty = DependencyProperty.Register(
			"NavigationControls",
			typeof(FrameworkElement),
			typeof(FrameworkElement));

		/// <summary>
		/// Using a DependencyProperty as the backing store for IsOpen.  This enables animation, styling, binding, etc...
		/// </summary>
		public bool IsOpen
		{
			get { return (bool)GetValue(s_isOpenProperty); }
			set { SetValue(s_isOpenProperty, value); }
		}

        public bool IsScreenReaderActive
        {
            get { return (bool)GetValue(s_isScreenReaderActiveProperty); }
            set { SetValue(s_isScreenReaderActiveProperty, value); }
        }

        public double RelativeHorizontalOffset
        {
            get { return (double)GetValue(s_relativeHorizontalOffsetProperty); }
            set { SetValue(s_relativeHorizontalOffsetProperty, value); }
        }

		public double RelativeVerticalOffset
		{
			get { return (double)GetValue(s_relativeVerticalOffsetProperty); }
			set { SetValue(s_relativeVerticalOffsetProperty, value); }
		}



		/// <summary>Raised when the tutorial tip is showing.</summary>
		public static readonly RoutedEvent ShowingEvent = EventManager.RegisterRoutedEvent(
			"Showing",
			RoutingStrategy.Direct,
			typeof(EventHandler),
			typeof(TutorialTip));

		/// <summary>Raised when the tutorial tip is departing.</summary>
		public static readonly RoutedEvent DepartingEvent = EventManager.RegisterRoutedEvent(
			"Departing",
			RoutingStrategy.Direct,
			typeof(EventHandler),
			typeof(TutorialTip));

		/// <summary>Raised when the tutorial tip is showing with the current target element.</summary>
		public static readonly RoutedEvent ShowingWithTargetEvent = EventManager.RegisterRoutedEvent(
			"ShowingWithTarget",
			RoutingStrategy.Direct,
			typeof(EventHandler),
			typeof(TutorialTip));


		/// <summary>Backing store for CloseCommand dependency property.</summary>
		public static readonly DependencyProperty s_closeCommandProperty = DependencyProperty.Register(
			"CloseCommand",
			typeof(ICommand),
			typeof(TutorialTip));

		/// <summary>Commmand for closing the tutorial tip.</summary>
		public ICommand CloseCommand
		{
			get { return (ICommand)GetValue(s_closeCommandProperty); }
			set { SetValue(s_closeCommandProperty, value); }
		}

		/// <summary>Call to close the popup.</summary>
		private void Close()
		{
			IsOpen = false;
			Closed?.Invoke();
		}

		/// <summary>The image of the tutorial tip.</summary>
		public ImageSource Image
		{
			get { return (ImageSource)GetValue(s_imageProperty); }
			set { SetValue(s_imageProperty, value); }
		}

		/// <summary>The heading of the tutorial tip.</summary>
		public string Heading
		{
			get { return (string)GetValue(s_headingProperty); }
			set { SetValue(s_headingProperty, value); }
		}

		/// <summary>The description of the tutorial tip.</summary>
		public string Description
		{
			get { return (string)GetValue(s_descriptionProperty); }
			set { SetValue(s_descriptionProperty, value); }
		}

		/// <summary>The target element of the tutorial tip.</summary>
		public FrameworkElement Target
		{
			get { return (FrameworkElement)GetValue(s_targetProperty); }
			set { SetValue(s_targetProperty, value); }
		}


		/// <summary>The preferred placement of the TutorialTip.</summary>
		public TutorialTipPlacementMode PreferredPlacement
		{
			get { return (TutorialTipPlacementMode)GetValue(s_preferredPlacementProperty); }
			set { SetValue(s_preferredPlacementProperty, value); }
		}

		public FrameworkElement NavigationControls
		{
			get { return (FrameworkElement)GetValue(s_navigationControlsProperty); }
			set { SetValue(s_navigationControlsProperty, value); }
		}

		/// <summary>Raised when the tutorial tip is showing.</summary>
		public event EventHandler Showing
		{
			add { AddHandler(ShowingEvent, value); }
			remove { RemoveHandler(ShowingEvent, value); }
		}

		/// <summary>Raises the Showing event.</summary>
		internal void RaiseShowing()
		{
			RaiseEvent(new RoutedEventArgs { RoutedEvent = ShowingEvent });
			RaiseShowingWithTarget();
		}

		/// <summary>Raised when the tutorial tip is departing.</summary>
		public event EventHandler Departing
		{
			add { AddHandler(DepartingEvent, value); }
			remove { RemoveHandler(DepartingEvent, value); }
		}

		/// <summary>Raises the Departing event.</summary>
		internal void RaiseDeparting()
		{
			RaiseEvent(new RoutedEventArgs { RoutedEvent = DepartingEvent });
		}

		/// <summary>Raised when the tutorial tip is showing the current target.</summary>
		public event EventHandler ShowingWithTarget
		{
			add { AddHandler(ShowingWithTargetEvent, value); }
			remove { RemoveHandler(ShowingWithTargetEvent, value); }
		}

		/// <summary>Raises the ShowingWithTarget event.</summary>
		internal void RaiseShowingWithTarget()
		{
			if (Target != null)
				RaiseEvent(new RoutedEventArgs { RoutedEvent = ShowingWithTargetEvent });
		}

		/// <summary>Closed event to be injected into from the VM level.</summary>
		public event Action Closed; 



		/// <summary>
		/// Runs placement once at construction with the stored scale; PositionPopup only happens if
		/// Target is already set, otherwise RepositionPopup returns while closed.
		/// </summary>
		public TutorialTip()
		{
			InitializeComponent();

			CloseCommand = new DelegateCommand(Close);

			_popupClosedEventHandler = OnPopupClosed;

			_targetLoadedEventHandler = OnTargetLoaded;

			RootElement.DataContext = this;

			ChangeTutorialTipScaleAndPosition(TutorialTipScale, true);
		}

		/// <summary>
		/// Same as the default constructor but seeds TutorialTipScale with initialScale before the
		/// first placement.
		/// </summary>
		public TutorialTip(double initialScale)
		{
			InitializeComponent();

			CloseCommand = new DelegateCommand(Close);

			_popupClosedEventHandler = OnPopupClosed;

			_targetLoadedEventHandler = OnTargetLoaded;

			RootElement.DataContext = this;

			ChangeTutorialTipScaleAndPosition(initialScale, true);
		}

		public static readonly DependencyProperty s_TutorialTipRenderTransformOriginProperty = DependencyProperty.Register(
            "TutorialTipRenderTransformOrigin",
            typeof(Point),
            typeof(TutorialTip));

        /// <summary>
        /// The RenderTransformOrigin of the tutorial tip.
        /// </summary>
        public Point TutorialTipRenderTransformOrigin
		{
			get { return (Point)GetValue(s_TutorialTipRenderTransformOriginProperty); }
			set { SetValue(s_TutorialTipRenderTransformOriginProperty, value); }
		}

		public static readonly DependencyProperty s_TutorialTipScaleProperty = DependencyProperty.Register(
            "TutorialTipScale",
            typeof(double),
            typeof(TutorialTip));

		/// <summary>
		/// Scaling for the tutorial tip.
		/// </summary>
		internal double TutorialTipScale
		{
			// Zero or negative values, including the unset default of 0, read as 1, so position
			// maths never multiplies target size by zero.
			get
			{
				var size = (double)GetValue(s_TutorialTipScaleProperty);
				if (size > 0)
					return size;
				return 1;
			}
			set { SetValue(s_TutorialTipScaleProperty, value); }
		}


		/// <summary>
		/// Sets the scale of the tutorial tip and
		/// adjusts the tip's position.
		/// </summary>
		/// <param name="scale">Scale to go from 1 (default) to a new scaled value for the tutorial tip.</param>
		/// <param name="needsInitialSetup">Optional bool that will the <see cref="PositionPopup"/> should be ran ever if the tutorial tip is hidden.</param>
		internal void ChangeTutorialTipScaleAndPosition(double scale, bool needsInitialSetup = false)
        {
			// Stored before positioning because the Bottom and Right placements multiply target
			// size by this scale.
			TutorialTipScale = scale;

			//Check if beginning add (the tutorial tip is hidden), run
			if (needsInitialSetup && Target != null)
				PositionPopup();
            else
				RepositionPopup();
		}

		/// <summary>
		/// Called when the IsOpen property changes.
		/// </summary>
		private static void OnIsOpenChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
		{
			// The cast is not null-checked; the callback only ever fires for TutorialTip because
			// the property is registered on that type.
			var tutorialTip = depObj as TutorialTip;
            if (tutorialTip.IsOpen)
                tutorialTip.IsOpenChangedToOpen();
            else
                tutorialTip.IsOpenChangedToClosed();
        }

        /// <summary> Sets name and automation id properties on popup. </summary>
        private void SetPopupAutomationProperties()
        {

            if (_popup != null)
            {
                // inherit name from parent
                var name = AutomationProperties.GetName(this);
                // Falls back to the heading so the tip window always gets a readable name when the
                // control has none.
                if (string.IsNullOrEmpty(name))
                    name = Heading;

                AutomationProperties.SetName(_popup, name);
                AutomationProperties.SetAutomationId(_popup, AutomationProperties.GetAutomationId(this));
            }
        }

        /// <summary>Creates a new popup each time tutorial tip is launched (ensures focus is fully returned to app)</summary>
        private void CreateNewPopup()
        {
            // The old window's Closed handler is detached first so a later close of that window
            // cannot clear the content of the new one.
            if (_popup != null)
            {
                _popup.Closed -= _popupClosedEventHandler;
            }

            RootElement.DataContext = this;

            // RootElement becomes the window content, owned by the target control's host window.
            _popup = new TipWindow(this.GetWindow(), RootElement);
            _popup.Closed += _popupClosedEventHandler;

            _createNewPopupOnOpen = false;
        }

		/// <summary>
		/// Calculates the size of the tip element.
		/// </summary>
		private Size GetTipSize()
		{
			if (RootElement == null)
				return new Size(0, 0);

			var tipHeight = RootElement.ActualHeight;
			var tipWidth = RootElement.ActualWidth;
			// Before first layout both sizes are 0; an unconstrained measure and arrange gives
			// real sizes so Top and Left placements can subtract them.
			if (tipHeight == 0 && tipWidth == 0)
			{
				RootElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
				RootElement.Arrange(new Rect(0, 0, RootElement.DesiredSize.Width, RootElement.DesiredSize.Height));
			}

			return new Size(RootElement.ActualWidth, RootElement.ActualHeight);
		}

		/// <summary>
		/// Positions the popup depending on our initial PreferredPlace.
		/// This method no longer changes the placement, it only positons the tutorial tip.
		/// </summary>
		private void PositionPopup()
        {
            // Target is required; every placement mode is computed from its screen bounds.
            if (Target == null)
                throw new InvalidOperationException("Tutorial tip must have a target.");

            var tipSize = GetTipSize();

			if (_popup != null)
            {
                var targetBounds = GetTargetBounds();
                // Null while Target is not connected to a presentation source; the popup then
                // stays where it was and the stored bounds stay unchanged.
                if (targetBounds != null)
                {
                    var targetBoundsValue = targetBounds.GetValueOrDefault();

                    switch (PreferredPlacement)
					{
                        case TutorialTipPlacementMode.Bottom:
                            // Shifts the tip 65 units left of the target so the tail, at 23.5% of
                            // its width per the transform origin, points at the target.
                            _popup.Left = targetBoundsValue.X - HORIZONTAL_OFFSET + RelativeHorizontalOffset;
                            _popup.Top = (targetBoundsValue.Y + targetBoundsValue.Height * TutorialTipScale) + RelativeVerticalOffset;
                            TutorialTipRenderTransformOrigin = new Point(0.235, 0);
                            break;
                        case TutorialTipPlacementMode.Top:
                            _popup.Left = targetBoundsValue.X - HORIZONTAL_OFFSET + RelativeHorizontalOffset;
                            // Tip sits fully above the target: Top is target Y minus the measured
                            // tip height. Example: Y 400, height 150 gives Top 250.
                            _popup.Top = (targetBoundsValue.Y - tipSize.Height) + RelativeVerticalOffset;
                            TutorialTipRenderTransformOrigin = new Point(0.235, 1);
                            break;
                        case TutorialTipPlacementMode.Left:
                            _popup.Left = (targetBoundsValue.X - tipSize.Width) + RelativeHorizontalOffset;
                            //To stay consistent with the design, add a 121px offset to the top (height of the tutorial tip)
                            _popup.Top = (targetBoundsValue.Y - VERTICAL_OFFSET) + RelativeVerticalOffset;
                            TutorialTipRenderTransformOrigin = new Point(1, 0.235);
                            break;
                        case TutorialTipPlacementMode.Right:
                            // Right edge of the target is X plus scaled width, e.g. X 100, width
                            // 40, scale 1.5 gives Left 160.
                            _popup.Left = (targetBoundsValue.X + targetBoundsValue.Width * TutorialTipScale) + RelativeHorizontalOffset;
                            _popup.Top = (targetBoundsValue.Y - VERTICAL_OFFSET) + RelativeVerticalOffset;
                            TutorialTipRenderTransformOrigin = new Point(0, 0.235);
                            break;
                        case TutorialTipPlacementMode.LeftBottom:
                            _popup.Left = (targetBoundsValue.X - tipSize.Width) + RelativeHorizontalOffset;
                            // Top is one target height above the target's top, e.g. Top 300,
                            // height 50 gives 250.
                            _popup.Top = (targetBoundsValue.Top - targetBoundsValue.Height) + RelativeVerticalOffset;
							TutorialTipRenderTransformOrigin = new Point(1, 0.235);
							break;
                    }
                    // Recorded only after a successful placement so the next reposition check
                    // compares against the position actually shown.
                    _lastUsedTargetBounds = targetBoundsValue;
                }
            }
        }

		/// <summary>
		/// Handle the IsOpen of the popup changing to open.
		/// </summary>
		private void IsOpenChangedToOpen()
		{
			// Create a new popup if required
			if (_popup == null || _createNewPopupOnOpen)
			{
				// A fresh window on each open makes focus return to the app fully when the modal
				// window closes.
				CreateNewPopup();
			}



			// Placement runs before ShowDialog because ShowDialog blocks until the popup closes.
			PositionPopup();

            // Listen for changes to the target window's position or its closing to keep the popup positioned correctly
            Window targetWindow = Target.GetWindow();
            if (targetWindow != null)
            {
                // Handlers added here are removed in IsOpenChangedToClosed; opening twice without
                // closing would add them twice.
                targetWindow.LocationChanged += OnWindowLocationChanged;
                targetWindow.Closed += OnWindowClosed;
            }

            // Once we start to reposition the popup, whenever the target layout is updated, check to see if we need to reposition the popup
            Target.LayoutUpdated += OnTargetLayoutUpdated;

            // Runs after CreateNewPopup so the name and automation id land on the current window.
            SetPopupAutomationProperties();

            // Window needs focus before the it can be used, so use its Loaded event to set initial focus on one of its NavButtons
            IsScreenReaderActive = ScreenReader.IsScreenReaderActive();
            // With a screen reader focus goes to the description so it is read out first;
            // otherwise to the navigation controls.
            _popup.InitialFocusElement = IsScreenReaderActive ? DescriptionElement : NavigationControls;

            if (targetWindow != null && targetWindow.IsVisible)
            {
                // Blocks this call until the window closes. When the host window is hidden nothing
                // is shown, but the tip still counts as open.
                _popup.ShowDialog(); // Show in a modal way so it doesn't need to be TopMost
            }

        }

        /// <summary>
        /// Handle the IsOpen of the popup changing to close.
        /// </summary>
        private void IsOpenChangedToClosed()
        {
            if (_popup != null)
            {
                _popup.InitialFocusElement = null;
                _popup.Close();
                // Cleared so the next open always builds a new window.
                _popup = null;
            }

            // Target is dereferenced without a null check, so closing needs a target set.
            Window targetWindow = Target.GetWindow();
            if (targetWindow != null)
            {
                targetWindow.LocationChanged -= OnWindowLocationChanged;
                targetWindow.Closed -= OnWindowClosed;
            }

            // Stop checking whether the popup needs repositioning when the target layout is updated
            Target.LayoutUpdated -= OnTargetLayoutUpdated;
        }

        /// <summary>
        /// Handle the target elementreceiving a LayoutUpdated event.
        /// </summary>
        private void OnTargetLayoutUpdated(object sender, EventArgs e)
        {
            RepositionPopup();
        }

        /// <summary>
        /// Handle the target window being closed.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            // Goes through Close so the Closed event also reaches subscribers, not only IsOpen.
            this.Close();
        }

        /// <summary>
        /// Handle the target window being moved.
        /// </summary>
        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
            RepositionPopup();
        }

        /// <summary>
        /// Handle the popup being closed.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs args)
        {

            _popup.Closed -= _popupClosedEventHandler;

            if (_popup != null)
            {
                // Detaches RootElement from the closed window so it can be the content of the next
                // window.
                _popup.Content = null;
            }
        }

        /// <summary>
        /// Called when the Target property changes.
        /// </summary>
        private static void OnTargetChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            var tutorialTip = depObj as TutorialTip;
            tutorialTip?.OnTargetChanged(args);
		}

		/// <summary>
		/// Raised when the target changes.
		/// </summary>
		public event EventHandler<FrameworkElement> TargetChangedEvent;

		/// <summary>
		/// Raise <see cref="TargetChangedEvent"/> when tutorial action changes.
		/// </summary>
		/// <param name="tutorialActionEventArgs">Tutorial's event arguments.</param>
		internal void RaiseTutorialActionEvent(FrameworkElement tutorialActionEventArgs)
        {
            // ShowingWithTarget is only raised while the tip is visible; TargetChangedEvent is
            // always raised.
            if (IsOpen)
			    RaiseShowingWithTarget();

			// The sender is always null, so handlers must use the event argument.
			TargetChangedEvent?.Invoke(null,
				tutorialActionEventArgs);
		}

        private void OnTargetChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldTarget = args.OldValue as FrameworkElement;
            // Loaded is unhooked from the old target so an element no longer targeted cannot move
            // the tip.
            if (oldTarget != null)
                oldTarget.Loaded -= _targetLoadedEventHandler;

            var newTarget = args.NewValue as FrameworkElement;
            if (newTarget != null)
            {
                newTarget.Loaded += _targetLoadedEventHandler;
                RaiseTutorialActionEvent(newTarget);
			}

            // An open tip moves to the new target at once instead of waiting for a layout or move
            // event.
            if (IsOpen)
                PositionPopup();
        }

        /// <summary>
        /// Handle the target element being loaded.
        /// </summary>
        private void OnTargetLoaded(object sender, EventArgs args)
        {
            RepositionPopup();
        }

        /// <summary>
        /// Returns the bounds of the target element relative to the screen.
        /// </summary>
        private Rect? GetTargetBounds()
        {
            // No presentation source means the target is not on screen, so PointToScreen would
            // fail.
            if (PresentationSource.FromVisual(Target) == null)
            {
                return null;
            }

            Point location = Target.PointToScreen(new Point(0, 0));

            // PointToScreen returns physical pixels; dividing by the monitor DPI scale gives
            // device-independent units like Window.Left. Example: 288 px at 1.5 gives 192.
            double screenScale = Utilities.GetScreenScale(System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(Target.GetWindow()).Handle));
            // Render size is already in device-independent units and is not divided by the scale.
            Size transformSize = new Size(Target.RenderSize.Width, Target.RenderSize.Height);
            return new Rect(new Point(location.X / screenScale, location.Y / screenScale), transformSize);
        }

        /// <summary>
        /// Recalculates the popup position.
        /// </summary>
        private void RepositionPopup()
        {
            // Layout and move events may come while closed; nothing moves until the tip is open.
            if (IsOpen)
            {
                var targetBounds = GetTargetBounds();
                if (targetBounds != null)
                {
                    var targetBoundsValue = targetBounds.GetValueOrDefault();

                    //if the target has moved then we need to reposition to ensure that it still lines up
                    if (targetBoundsValue != _lastUsedTargetBounds)
                    {
                        PositionPopup();
                    }
                }
            }
        }
    }
}
