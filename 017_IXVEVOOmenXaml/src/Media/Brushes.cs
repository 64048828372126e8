namespace IXVEVO.Omen.Xaml.Media
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Brushes used in the current application.
    /// </summary>
    public static class Brushes
    {
        #region Lazy Instances

        /// <summary>
        /// Each brush is built by its Lazy&lt;T&gt; on first read of the matching property, never
        /// at type load. The default Lazy&lt;T&gt; mode lets only one thread run the factory, so
        /// every caller gets the same instance. If a factory throws, that exception is cached and
        /// rethrown on every later read.
        /// </summary>
        private static readonly Lazy<SolidColorBrush> LazyBlue
                                                   = new Lazy<SolidColorBrush>(() => Colors.Blue.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueDarkest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyBlueLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.BlueLightest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGold
                                                   = new Lazy<SolidColorBrush>(() => Colors.Gold.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldDarkest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGoldLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GoldLightest.ToFrozenSolidColorBrush());

        /// <summary>
        /// These stop collections are shared by several gradient brushes below and are never
        /// exposed directly. Stop offsets run 0.0 to 1.0: gold at the start, red at the midpoint,
        /// pink at the end. The brushes named PinkRedGold therefore still begin with gold at
        /// StartPoint.
        /// </summary>
        private static readonly Lazy<GradientStopCollection> LazyGoldRedPinkDarkGradientStopCollection
                                                          = new Lazy<GradientStopCollection>(() => new GradientStopCollection
                                                                                                   {
                                                                                                       new GradientStop(Colors.GoldDark, 0.0),
                                                                                                       new GradientStop(Colors.RedDark, 0.5),
                                                                                                       new GradientStop(Colors.PinkDark, 1.0)
                                                                                                   });

        /// <summary>
        /// Used by the 135, 180, 45 and 90 gradients and by PinkRedGoldGradient. Editing a stop
        /// here changes all five of them.
        /// </summary>
        private static readonly Lazy<GradientStopCollection> LazyGoldRedPinkGradientStopCollection
                                                          = new Lazy<GradientStopCollection>(() => new GradientStopCollection
                                                                                                   {
                                                                                                       new GradientStop(Colors.Gold, 0.0),
                                                                                                       new GradientStop(Colors.Red, 0.5),
                                                                                                       new GradientStop(Colors.Pink, 1.0)
                                                                                                   });

        /// <summary>
        /// Uses the light shades in the same gold, red, pink order and at the same offsets as the
        /// base collection.
        /// </summary>
        private static readonly Lazy<GradientStopCollection> LazyGoldRedPinkLightGradientStopCollection
                                                          = new Lazy<GradientStopCollection>(() => new GradientStopCollection
                                                                                                   {
                                                                                                       new GradientStop(Colors.GoldLight, 0.0),
                                                                                                       new GradientStop(Colors.RedLight, 0.5),
                                                                                                       new GradientStop(Colors.PinkLight, 1.0)
                                                                                                   });

        private static readonly Lazy<SolidColorBrush> LazyGreen
                                                   = new Lazy<SolidColorBrush>(() => Colors.Green.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenDarkest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenLightest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreenSpring
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreenSpring.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyBlack
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyBlack.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyBlacker
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyBlacker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyBlackest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyBlackest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyDarkest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyLightest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyWhite
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyWhite.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyWhiter
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyWhiter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyGreyWhitest
                                                   = new Lazy<SolidColorBrush>(() => Colors.GreyWhitest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrange
                                                   = new Lazy<SolidColorBrush>(() => Colors.Orange.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeDarkest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyOrangeLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.OrangeLightest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPink
                                                   = new Lazy<SolidColorBrush>(() => Colors.Pink.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPinkDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPinkDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPinkDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkDarkest.ToFrozenSolidColorBrush());

        /// <summary>
        /// With angle 0.0, WPF runs the gradient from (0,0) to (1,0). That means pink on the left
        /// edge and gold on the right edge.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkGoldGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(Colors.Pink, Colors.Gold, 0.0));

        private static readonly Lazy<SolidColorBrush> LazyPinkLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPinkLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyPinkLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.PinkLightest.ToFrozenSolidColorBrush());

        /// <summary>
        /// With angle 45.0, WPF places StartPoint at (0,0) and EndPoint at about (0.707, 0.707).
        /// Gold starts at the top-left and reaches pink along the diagonal.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGold135Gradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkGradientStopCollection.Value, 45.0));

        /// <summary>
        /// Angle 0.0 gives StartPoint (0,0) and EndPoint (1,0). Gold is on the left, red is at
        /// mid-width and pink is on the right.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGold180Gradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkGradientStopCollection.Value, 0.0));

        /// <summary>
        /// The explicit points replace whatever the angle produced, so the 45.0 has no effect here.
        /// The gradient runs from (1,0) to (0,1): gold at the top-right, pink at the bottom-left.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGold45Gradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkGradientStopCollection.Value,
                                                                                                                             new Point(1.0, 0.0),
                                                                                                                             new Point(0.0, 1.0),
                                                                                                                             45.0));

        /// <summary>
        /// Angle 90.0 gives EndPoint (cos 90°, sin 90°) = (0,1). Gold is along the top edge and
        /// pink is along the bottom edge.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGold90Gradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkGradientStopCollection.Value, 90.0));

        /// <summary>
        /// StartPoint (1,0) and EndPoint (0,0) run right to left. Dark gold is on the right and
        /// dark pink is on the left. The 0.0 angle is overridden by these points.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGoldDarkGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkDarkGradientStopCollection.Value,
                                                                                                                             new Point(1.0, 0.0),
                                                                                                                             new Point(0.0, 0.0),
                                                                                                                             0.0));

        /// <summary>
        /// Same right-to-left layout as the dark variant, using the base shades.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGoldGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkGradientStopCollection.Value,
                                                                                                                             new Point(1.0, 0.0),
                                                                                                                             new Point(0.0, 0.0),
                                                                                                                             0.0));

        /// <summary>
        /// Same right-to-left layout, using the light shades.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGoldLightGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(LazyGoldRedPinkLightGradientStopCollection.Value,
                                                                                                                             new Point(1.0, 0.0),
                                                                                                                             new Point(0.0, 0.0),
                                                                                                                             0.0));

        /// <summary>
        /// Two-colour gradient at angle 0.0: pink at x=0 and red at x=1.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyPinkRedGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(Colors.Pink, Colors.Red, 0.0));

        private static readonly Lazy<SolidColorBrush> LazyRed
                                                   = new Lazy<SolidColorBrush>(() => Colors.Red.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedDark
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedDark.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedDarker
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedDarker.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedDarkest
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedDarkest.ToFrozenSolidColorBrush());

        /// <summary>
        /// Two-colour gradient at angle 0.0: red at x=0 and gold at x=1.
        /// </summary>
        private static readonly Lazy<LinearGradientBrush> LazyRedGoldGradient
                                                       = new Lazy<LinearGradientBrush>(() => CreateFrozenLinearGradientBrush(Colors.Red, Colors.Gold, 0.0));

        private static readonly Lazy<SolidColorBrush> LazyRedLight
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedLight.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedLighter
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedLighter.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedLightest
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedLightest.ToFrozenSolidColorBrush());

        private static readonly Lazy<SolidColorBrush> LazyRedOrange
                                                   = new Lazy<SolidColorBrush>(() => Colors.RedOrange.ToFrozenSolidColorBrush());

        #endregion Lazy Instances

        /// <summary>
        /// Gets the blue color brush.
        /// </summary>
        /// <value>
        /// The blue color brush.
        /// </value>
        public static SolidColorBrush Blue { get { return LazyBlue.Value; } }

        /// <summary>
        /// Gets the blue dark color brush.
        /// </summary>
        /// <value>
        /// The blue dark color brush.
        /// </value>
        public static SolidColorBrush BlueDark { get { return LazyBlueDark.Value; } }

        /// <summary>
        /// Gets the blue darker color brush.
        /// </summary>
        /// <value>
        /// The blue darker color brush.
        /// </value>
        public static SolidColorBrush BlueDarker { get { return LazyBlueDarker.Value; } }

        /// <summary>
        /// Gets the blue darkest color brush.
        /// </summary>
        /// <value>
        /// The blue darkest color brush.
        /// </value>
        public static SolidColorBrush BlueDarkest { get { return LazyBlueDarkest.Value; } }

        /// <summary>
        /// Gets the blue light color brush.
        /// </summary>
        /// <value>
        /// The blue light color brush.
        /// </value>
        public static SolidColorBrush BlueLight { get { return LazyBlueLight.Value; } }

        /// <summary>
        /// Gets the blue lighter color brush.
        /// </summary>
        /// <value>
        /// The blue lighter color brush.
        /// </value>
        public static SolidColorBrush BlueLighter { get { return LazyBlueLighter.Value; } }

        /// <summary>
        /// Gets the blue lightest color brush.
        /// </summary>
        /// <value>
        /// The blue lightest color brush.
        /// </value>
        public static SolidColorBrush BlueLightest { get { return LazyBlueLightest.Value; } }

        /// <summary>
        /// Gets the gold color brush.
        /// </summary>
        /// <value>
        /// The gold color brush.
        /// </value>
        public static SolidColorBrush Gold { get { return LazyGold.Value; } }

        /// <summary>
        /// Gets the gold dark color brush.
        /// </summary>
        /// <value>
        /// The gold dark color brush.
        /// </value>
        public static SolidColorBrush GoldDark { get { return LazyGoldDark.Value; } }

        /// <summary>
        /// Gets the gold darker color brush.
        /// </summary>
        /// <value>
        /// The gold darker color brush.
        /// </value>
        public static SolidColorBrush GoldDarker { get { return LazyGoldDarker.Value; } }

        /// <summary>
        /// Gets the gold darkest color brush.
        /// </summary>
        /// <value>
        /// The gold darkest color brush.
        /// </value>
        public static SolidColorBrush GoldDarkest { get { return LazyGoldDarkest.Value; } }

        /// <summary>
        /// Gets the gold light color brush.
        /// </summary>
        /// <value>
        /// The gold light color brush.
        /// </value>
        public static SolidColorBrush GoldLight { get { return LazyGoldLight.Value; } }

        /// <summary>
        /// Gets the gold lighter color brush.
        /// </summary>
        /// <value>
        /// The gold lighter color brush.
        /// </value>
        public static SolidColorBrush GoldLighter { get { return LazyGoldLighter.Value; } }

        /// <summary>
        /// Gets the gold lightest color brush.
        /// </summary>
        /// <value>
        /// The gold lightest color brush.
        /// </value>
        public static SolidColorBrush GoldLightest { get { return LazyGoldLightest.Value; } }

        /// <summary>
        /// Gets the green color brush.
        /// </summary>
        /// <value>
        /// The green color brush.
        /// </value>
        public static SolidColorBrush Green { get { return LazyGreen.Value; } }

        /// <summary>
        /// Gets the green dark color brush.
        /// </summary>
        /// <value>
        /// The green dark color brush.
        /// </value>
        public static SolidColorBrush GreenDark { get { return LazyGreenDark.Value; } }

        /// <summary>
        /// Gets the green darker color brush.
        /// </summary>
        /// <value>
        /// The green darker color brush.
        /// </value>
        public static SolidColorBrush GreenDarker { get { return LazyGreenDarker.Value; } }

        /// <summary>
        /// Gets the green darkest color brush.
        /// </summary>
        /// <value>
        /// The green darkest color brush.
        /// </value>
        public static SolidColorBrush GreenDarkest { get { return LazyGreenDarkest.Value; } }

        /// <summary>
        /// Gets the green light color brush.
        /// </summary>
        /// <value>
        /// The green light color brush.
        /// </value>
        public static SolidColorBrush GreenLight { get { return LazyGreenLight.Value; } }

        /// <summary>
        /// Gets the green lighter color brush.
        /// </summary>
        /// <value>
        /// The green lighter color brush.
        /// </value>
        public static SolidColorBrush GreenLighter { get { return LazyGreenLighter.Value; } }

        /// <summary>
        /// Gets the green lightest color brush.
        /// </summary>
        /// <value>
        /// The green lightest color brush.
        /// </value>
        public static SolidColorBrush GreenLightest { get { return LazyGreenLightest.Value; } }

        /// <summary>
        /// Gets the green spring color brush.
        /// </summary>
        /// <value>
        /// The green spring color brush.
        /// </value>
        public static SolidColorBrush GreenSpring { get { return LazyGreenSpring.Value; } }

        /// <summary>
        /// Gets the grey black color brush.
        /// </summary>
        /// <value>
        /// The grey black color brush.
        /// </value>
        public static SolidColorBrush GreyBlack { get { return LazyGreyBlack.Value; } }

        /// <summary>
        /// Gets the grey blacker color brush.
        /// </summary>
        /// <value>
        /// The grey blacker color brush.
        /// </value>
        public static SolidColorBrush GreyBlacker { get { return LazyGreyBlacker.Value; } }

        /// <summary>
        /// Gets the grey blackest color brush.
        /// </summary>
        /// <value>
        /// The grey blackest color brush.
        /// </value>
        public static SolidColorBrush GreyBlackest { get { return LazyGreyBlackest.Value; } }

        /// <summary>
        /// Gets the grey dark color brush.
        /// </summary>
        /// <value>
        /// The grey dark color brush.
        /// </value>
        public static SolidColorBrush GreyDark { get { return LazyGreyDark.Value; } }

        /// <summary>
        /// Gets the grey darker color brush.
        /// </summary>
        /// <value>
        /// The grey darker color brush.
        /// </value>
        public static SolidColorBrush GreyDarker { get { return LazyGreyDarker.Value; } }

        /// <summary>
        /// Gets the grey darkest color brush.
        /// </summary>
        /// <value>
        /// The grey darkest color brush.
        /// </value>
        public static SolidColorBrush GreyDarkest { get { return LazyGreyDarkest.Value; } }

        /// <summary>
        /// Gets the grey light color brush.
        /// </summary>
        /// <value>
        /// The grey light color brush.
        /// </value>
        public static SolidColorBrush GreyLight { get { return LazyGreyLight.Value; } }

        /// <summary>
        /// Gets the grey lighter color brush.
        /// </summary>
        /// <value>
        /// The grey lighter color brush.
        /// </value>
        public static SolidColorBrush GreyLighter { get { return LazyGreyLighter.Value; } }

        /// <summary>
        /// Gets the grey lightest color brush.
        /// </summary>
        /// <value>
        /// The grey lightest color brush.
        /// </value>
        public static SolidColorBrush GreyLightest { get { return LazyGreyLightest.Value; } }

        /// <summary>
        /// Gets the grey white color brush.
        /// </summary>
        /// <value>
        /// The grey white color brush.
        /// </value>
        public static SolidColorBrush GreyWhite { get { return LazyGreyWhite.Value; } }

        /// <summary>
        /// Gets the grey whiter color brush.
        /// </summary>
        /// <value>
        /// The grey whiter color brush.
        /// </value>
        public static SolidColorBrush GreyWhiter { get { return LazyGreyWhiter.Value; } }

        /// <summary>
        /// Gets the grey whitest color brush.
        /// </summary>
        /// <value>
        /// The grey whitest color brush.
        /// </value>
        public static SolidColorBrush GreyWhitest { get { return LazyGreyWhitest.Value; } }

        /// <summary>
        /// Gets the orange color brush.
        /// </summary>
        /// <value>
        /// The orange color brush.
        /// </value>
        public static SolidColorBrush Orange { get { return LazyOrange.Value; } }

        /// <summary>
        /// Gets the orange dark color brush.
        /// </summary>
        /// <value>
        /// The orange dark color brush.
        /// </value>
        public static SolidColorBrush OrangeDark { get { return LazyOrangeDark.Value; } }

        /// <summary>
        /// Gets the orange darker color brush.
        /// </summary>
        /// <value>
        /// The orange darker color brush.
        /// </value>
        public static SolidColorBrush OrangeDarker { get { return LazyOrangeDarker.Value; } }

        /// <summary>
        /// Gets the orange darkest color brush.
        /// </summary>
        /// <value>
        /// The orange darkest color brush.
        /// </value>
        public static SolidColorBrush OrangeDarkest { get { return LazyOrangeDarkest.Value; } }

        /// <summary>
        /// Gets the orange light color brush.
        /// </summary>
        /// <value>
        /// The orange light color brush.
        /// </value>
        public static SolidColorBrush OrangeLight { get { return LazyOrangeLight.Value; } }

        /// <summary>
        /// Gets the orange lighter color brush.
        /// </summary>
        /// <value>
        /// The orange lighter color brush.
        /// </value>
        public static SolidColorBrush OrangeLighter { get { return LazyOrangeLighter.Value; } }

        /// <summary>
        /// Gets the orange lightest color brush.
        /// </summary>
        /// <value>
        /// The orange lightest color brush.
        /// </value>
        public static SolidColorBrush OrangeLightest { get { return LazyOrangeLightest.Value; } }

        /// <summary>
        /// Gets the pink color brush.
        /// </summary>
        /// <value>
        /// The pink color brush.
        /// </value>
        public static SolidColorBrush Pink { get { return LazyPink.Value; } }

        /// <summary>
        /// Gets the pink dark color brush.
        /// </summary>
        /// <value>
        /// The pink dark color brush.
        /// </value>
        public static SolidColorBrush PinkDark { get { return LazyPinkDark.Value; } }

        /// <summary>
        /// Gets the pink darker color brush.
        /// </summary>
        /// <value>
        /// The pink darker color brush.
        /// </value>
        public static SolidColorBrush PinkDarker { get { return LazyPinkDarker.Value; } }

        /// <summary>
        /// Gets the pink darkest color brush.
        /// </summary>
        /// <value>
        /// The pink darkest color brush.
        /// </value>
        public static SolidColorBrush PinkDarkest { get { return LazyPinkDarkest.Value; } }

        /// <summary>
        /// Gets the pink gold gradient brush.
        /// </summary>
        /// <value>
        /// The pink gold gradient brush.
        /// </value>
        public static LinearGradientBrush PinkGoldGradient { get { return LazyPinkGoldGradient.Value; } }

        /// <summary>
        /// Gets the pink light color brush.
        /// </summary>
        /// <value>
        /// The pink light color brush.
        /// </value>
        public static SolidColorBrush PinkLight { get { return LazyPinkLight.Value; } }

        /// <summary>
        /// Gets the pink lighter color brush.
        /// </summary>
        /// <value>
        /// The pink lighter color brush.
        /// </value>
        public static SolidColorBrush PinkLighter { get { return LazyPinkLighter.Value; } }

        /// <summary>
        /// Gets the pink lightest color brush.
        /// </summary>
        /// <value>
        /// The pink lightest color brush.
        /// </value>
        public static SolidColorBrush PinkLightest { get { return LazyPinkLightest.Value; } }

        /// <summary>
        /// Gets the pink red gold135 gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold135 gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGold135Gradient { get { return LazyPinkRedGold135Gradient.Value; } }

        /// <summary>
        /// Gets the pink red gold180 gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold180 gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGold180Gradient { get { return LazyPinkRedGold180Gradient.Value; } }

        /// <summary>
        /// Gets the pink red gold45 gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold45 gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGold45Gradient { get { return LazyPinkRedGold45Gradient.Value; } }

        /// <summary>
        /// Gets the pink red gold90 gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold90 gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGold90Gradient { get { return LazyPinkRedGold90Gradient.Value; } }

        /// <summary>
        /// Gets the pink red gold dark gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold dark gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGoldDarkGradient { get { return LazyPinkRedGoldDarkGradient.Value; } }

        /// <summary>
        /// Gets the pink red gold gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGoldGradient { get { return LazyPinkRedGoldGradient.Value; } }

        /// <summary>
        /// Gets the pink red gold light gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gold light gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGoldLightGradient { get { return LazyPinkRedGoldLightGradient.Value; } }

        /// <summary>
        /// Gets the pink red gradient brush.
        /// </summary>
        /// <value>
        /// The pink red gradient brush.
        /// </value>
        public static LinearGradientBrush PinkRedGradient { get { return LazyPinkRedGradient.Value; } }

        /// <summary>
        /// Gets the red color brush.
        /// </summary>
        /// <value>
        /// The red color brush.
        /// </value>
        public static SolidColorBrush Red { get { return LazyRed.Value; } }

        /// <summary>
        /// Gets the red dark color brush.
        /// </summary>
        /// <value>
        /// The red dark color brush.
        /// </value>
        public static SolidColorBrush RedDark { get { return LazyRedDark.Value; } }

        /// <summary>
        /// Gets the red darker color brush.
        /// </summary>
        /// <value>
        /// The red darker color brush.
        /// </value>
        public static SolidColorBrush RedDarker { get { return LazyRedDarker.Value; } }

        /// <summary>
        /// Gets the red darkest color brush.
        /// </summary>
        /// <value>
        /// The red darkest color brush.
        /// </value>
        public static SolidColorBrush RedDarkest { get { return LazyRedDarkest.Value; } }

        /// <summary>
        /// Gets the red gold gradient brush.
        /// </summary>
        /// <value>
        /// The red gold gradient brush.
        /// </value>
        public static LinearGradientBrush RedGoldGradient { get { return LazyRedGoldGradient.Value; } }

        /// <summary>
        /// Gets the red light color brush.
        /// </summary>
        /// <value>
        /// The red light color brush.
        /// </value>
        public static SolidColorBrush RedLight { get { return LazyRedLight.Value; } }

        /// <summary>
        /// Gets the red lighter color brush.
        /// </summary>
        /// <value>
        /// The red lighter color brush.
        /// </value>
        public static SolidColorBrush RedLighter { get { return LazyRedLighter.Value; } }

        /// <summary>
        /// Gets the red lightest color brush.
        /// </summary>
        /// <value>
        /// The red lightest color brush.
        /// </value>
        public static SolidColorBrush RedLightest { get { return LazyRedLightest.Value; } }

        /// <summary>
        /// Gets the red orange color brush.
        /// </summary>
        /// <value>
        /// The red orange color brush.
        /// </value>
        public static SolidColorBrush RedOrange { get { return LazyRedOrange.Value; } }

        /// <summary>
        /// Builds a two-stop horizontal-or-angled gradient and freezes it. The angle is in degrees
        /// and measured from the positive x axis. Example: 0.0 ends at (1,0) and 90.0 ends at
        /// (0,1). Start colour sits at offset 0.0 and end colour at offset 1.0.
        /// </summary>
        private static LinearGradientBrush CreateFrozenLinearGradientBrush(Color startColor, Color endColor, Double angle = 0.0)
        {
            var frozenLinearGradientBrush = new LinearGradientBrush(startColor, endColor, angle);
            // Freezing makes the brush read-only. It can then be shared by every screen and read
            // from threads other than the one that created it. Any attempt to set a property on
            // the returned brush throws InvalidOperationException.
            frozenLinearGradientBrush.Freeze();

            return frozenLinearGradientBrush;
        }

        /// <summary>
        /// Builds a gradient from a shared stop collection and a direction in degrees. StartPoint
        /// stays at (0,0) and EndPoint is (cos angle, sin angle).
        /// </summary>
        private static LinearGradientBrush CreateFrozenLinearGradientBrush(GradientStopCollection gradientStopCollection, Double angle = 0.0)
        {
            var frozenLinearGradientBrush = new LinearGradientBrush(gradientStopCollection, angle);
            // Freezing the brush also freezes the stops it holds. Do not try to edit a stop
            // collection after any brush built from it has been read.
            frozenLinearGradientBrush.Freeze();

            return frozenLinearGradientBrush;
        }

        /// <summary>
        /// Builds a gradient whose direction comes from the two points, given in the brush's
        /// default relative coordinates where (0,0) is top-left and (1,1) is bottom-right. The
        /// angle parameter is only used by the constructor and is then overwritten by the points.
        /// </summary>
        private static LinearGradientBrush CreateFrozenLinearGradientBrush(GradientStopCollection gradientStopCollection, Point startPoint, Point endPoint, Double angle = 0.0)
        {
            // The initializer runs after the constructor, so the points set here win over the
            // angle-derived ones. Both points must be set before Freeze, because a frozen brush
            // rejects property changes.
            var frozenLinearGradientBrush = new LinearGradientBrush(gradientStopCollection, angle)
            {
                EndPoint = endPoint,
                StartPoint = startPoint
            };
            // Freezing happens only after both points are assigned, so the shared brush keeps the
            // chosen direction for its whole life.
            frozenLinearGradientBrush.Freeze();

            return frozenLinearGradientBrush;
        }
    }
}
