using System;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Media;

/// <summary>Defines color constants.</summary>
/// <remarks>Thread safe.</remarks>
public static class Colors
{
    /// <summary>
    /// Every palette entry is built through Lazy, which by default runs its factory once even when
    /// threads race. This keeps the class thread safe while colours are built on first use. Color
    /// is a struct, so each property read returns its own copy, and callers cannot change the
    /// shared palette. All entries use alpha 0xFF, so every colour is fully opaque and
    /// ToArgbHexString always starts with "#FF". The blue family runs from Blue through Dark,
    /// Darker and Darkest, then Light, Lighter and Lightest. Keep this order of members when adding
    /// a shade so each family stays grouped.
    /// </summary>
    private static readonly Lazy<Color> LazyBlue = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x0D, 0x7B, 0xFC));
    /// <summary>
    /// In each Dark step every channel goes down; for example, the blue red channel falls from 0x0D
    /// in Blue to 0x09 in BlueDarkest.
    /// </summary>
    private static readonly Lazy<Color> LazyBlueDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x13, 0x60, 0xBA));
    private static readonly Lazy<Color> LazyBlueDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x0E, 0x48, 0x8C));
    private static readonly Lazy<Color> LazyBlueDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x09, 0x2E, 0x59));
    /// <summary>
    /// In each Light step the channels rise toward the Lightest shade. BlueLight, BlueLighter and
    /// BlueLightest all keep blue at 0xE2 and raise red and green instead.
    /// </summary>
    private static readonly Lazy<Color> LazyBlueLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x4A, 0x90, 0xE2));
    private static readonly Lazy<Color> LazyBlueLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x78, 0xA9, 0xE2));
    private static readonly Lazy<Color> LazyBlueLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xA5, 0xC1, 0xE2));
    /// <summary>
    /// The gold family follows the same seven-step Dark/Light layout as blue. The Light shades keep
    /// red at 0xFB and raise green and blue.
    /// </summary>
    private static readonly Lazy<Color> LazyGold = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xB2, 0x16));
    private static readonly Lazy<Color> LazyGoldDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xC7, 0x8D, 0x11));
    private static readonly Lazy<Color> LazyGoldDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xA8, 0x77, 0x0F));
    private static readonly Lazy<Color> LazyGoldDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x75, 0x53, 0x0A));
    private static readonly Lazy<Color> LazyGoldLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xCA, 0x62));
    private static readonly Lazy<Color> LazyGoldLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xDA, 0x94));
    private static readonly Lazy<Color> LazyGoldLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xEA, 0xC6));
    /// <summary>
    /// The green family keeps red at 0x00 in the base and dark shades and gives it a value only in
    /// the light shades.
    /// </summary>
    private static readonly Lazy<Color> LazyGreen = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x00, 0xD9, 0x63));
    private static readonly Lazy<Color> LazyGreenDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x00, 0xBA, 0x55));
    private static readonly Lazy<Color> LazyGreenDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x00, 0x9C, 0x47));
    private static readonly Lazy<Color> LazyGreenDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x00, 0x69, 0x30));
    private static readonly Lazy<Color> LazyGreenLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x49, 0xF2, 0x96));
    private static readonly Lazy<Color> LazyGreenLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x8A, 0xF2, 0xBA));
    private static readonly Lazy<Color> LazyGreenLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xBA, 0xF2, 0xD4));
    /// <summary>
    /// GreenSpring stands outside the seven-step Dark/Light pattern of the green family. It is an
    /// extra named hue, not a shade of Green.
    /// </summary>
    private static readonly Lazy<Color> LazyGreenSpring = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x0F, 0xFA, 0x84));
    /// <summary>
    /// The Black variants get darker as the suffix grows: 0x21, then 0x18, then 0x12 on all three
    /// channels. This is the opposite of the naming for the other families, so keep it when adding
    /// entries.
    /// </summary>
    private static readonly Lazy<Color> LazyGreyBlack = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x21, 0x21, 0x21));
    private static readonly Lazy<Color> LazyGreyBlacker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x18, 0x18, 0x18));
    private static readonly Lazy<Color> LazyGreyBlackest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x12, 0x12, 0x12));
    /// <summary>
    /// The Dark, Light and White greys have equal R, G and B values, so they are neutral. Dark
    /// through Darkest go down from 0x48 to 0x30, and Light through Lightest go up from 0x5C to
    /// 0x9B.
    /// </summary>
    private static readonly Lazy<Color> LazyGreyDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x48, 0x48, 0x48));
    private static readonly Lazy<Color> LazyGreyDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x3C, 0x3C, 0x3C));
    private static readonly Lazy<Color> LazyGreyDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x30, 0x30, 0x30));
    private static readonly Lazy<Color> LazyGreyLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x5C, 0x5C, 0x5C));
    private static readonly Lazy<Color> LazyGreyLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x75, 0x75, 0x75));
    private static readonly Lazy<Color> LazyGreyLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x9B, 0x9B, 0x9B));
    /// <summary>
    /// The White variants get lighter as the suffix grows, from 0xD8 to 0xEE. Together with the
    /// Black variants, this gives a neutral ramp from 0x12 up to 0xEE.
    /// </summary>
    private static readonly Lazy<Color> LazyGreyWhite = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xD8, 0xD8, 0xD8));
    private static readonly Lazy<Color> LazyGreyWhiter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xE3, 0xE3, 0xE3));
    private static readonly Lazy<Color> LazyGreyWhitest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEE, 0xEE, 0xEE));
    /// <summary>
    /// The orange family uses the same seven-step Dark/Light layout.
    /// </summary>
    private static readonly Lazy<Color> LazyOrange = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xF8, 0x6C, 0x10));
    private static readonly Lazy<Color> LazyOrangeDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xC7, 0x53, 0x06));
    private static readonly Lazy<Color> LazyOrangeDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xA1, 0x43, 0x05));
    private static readonly Lazy<Color> LazyOrangeDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x78, 0x33, 0x04));
    private static readonly Lazy<Color> LazyOrangeLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFA, 0x8F, 0x49));
    private static readonly Lazy<Color> LazyOrangeLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xB2, 0x82));
    private static readonly Lazy<Color> LazyOrangeLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFE, 0xE1, 0xCF));
    /// <summary>
    /// The pink family uses the same seven-step Dark/Light layout. Its Light shades keep red at
    /// 0xEE.
    /// </summary>
    private static readonly Lazy<Color> LazyPink = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEE, 0x5B, 0xA0));
    private static readonly Lazy<Color> LazyPinkDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xB2, 0x44, 0x78));
    private static readonly Lazy<Color> LazyPinkDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x80, 0x31, 0x56));
    private static readonly Lazy<Color> LazyPinkDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x4D, 0x15, 0x30));
    private static readonly Lazy<Color> LazyPinkLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEE, 0x8A, 0xB9));
    private static readonly Lazy<Color> LazyPinkLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEE, 0xBA, 0xD2));
    private static readonly Lazy<Color> LazyPinkLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEE, 0xD6, 0xE1));
    /// <summary>
    /// The red family uses the same seven-step Dark/Light layout. RedLighter has red at 0xFF, which
    /// is higher than in Red itself.
    /// </summary>
    private static readonly Lazy<Color> LazyRed = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEC, 0x1F, 0x2E));
    private static readonly Lazy<Color> LazyRedDark = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xA1, 0x2D, 0x35));
    private static readonly Lazy<Color> LazyRedDarker = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x85, 0x11, 0x1A));
    private static readonly Lazy<Color> LazyRedDarkest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0x59, 0x08, 0x0E));
    private static readonly Lazy<Color> LazyRedLight = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xEC, 0x4E, 0x59));
    private static readonly Lazy<Color> LazyRedLighter = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFF, 0x9C, 0xA3));
    private static readonly Lazy<Color> LazyRedLightest = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFB, 0xD4, 0xD7));
    /// <summary>
    /// RedOrange stands outside the seven-step Dark/Light pattern of the red family. It is an extra
    /// named hue.
    /// </summary>
    private static readonly Lazy<Color> LazyRedOrange = new Lazy<Color>(static () => Color.FromArgb(0xFF, 0xFF, 0x33, 0x33));

    /// <summary>Gets the Blue color.</summary>
    /// <value>The color.</value>
    public static Color Blue => LazyBlue.Value;

    /// <summary>Gets the Blue Dark color.</summary>
    /// <value>The color.</value>
    public static Color BlueDark => LazyBlueDark.Value;

    /// <summary>Gets the Blue Darker color.</summary>
    /// <value>The color.</value>
    public static Color BlueDarker => LazyBlueDarker.Value;

    /// <summary>Gets the Blue Darkest color.</summary>
    /// <value>The color.</value>
    public static Color BlueDarkest => LazyBlueDarkest.Value;

    /// <summary>Gets the Blue Light color.</summary>
    /// <value>The color.</value>
    public static Color BlueLight => LazyBlueLight.Value;

    /// <summary>Gets the Blue Lighter color.</summary>
    /// <value>The color.</value>
    public static Color BlueLighter => LazyBlueLighter.Value;

    /// <summary>Gets the Blue Lightest color.</summary>
    /// <value>The color.</value>
    public static Color BlueLightest => LazyBlueLightest.Value;

    /// <summary>Gets the Gold color.</summary>
    /// <value>The color.</value>
    public static Color Gold => LazyGold.Value;

    /// <summary>Gets the Gold Dark color.</summary>
    /// <value>The color.</value>
    public static Color GoldDark => LazyGoldDark.Value;

    /// <summary>Gets the Gold Darker color.</summary>
    /// <value>The color.</value>
    public static Color GoldDarker => LazyGoldDarker.Value;

    /// <summary>Gets the Gold Darkest color.</summary>
    /// <value>The color.</value>
    public static Color GoldDarkest => LazyGoldDarkest.Value;

    /// <summary>Gets the Gold Light color.</summary>
    /// <value>The color.</value>
    public static Color GoldLight => LazyGoldLight.Value;

    /// <summary>Gets the Gold Lighter color.</summary>
    /// <value>The color.</value>
    public static Color GoldLighter => LazyGoldLighter.Value;

    /// <summary>Gets the Gold Lightest color.</summary>
    /// <value>The color.</value>
    public static Color GoldLightest => LazyGoldLightest.Value;

    /// <summary>Gets the Green color.</summary>
    /// <value>The color.</value>
    public static Color Green => LazyGreen.Value;

    /// <summary>Gets the Green Dark color.</summary>
    /// <value>The color.</value>
    public static Color GreenDark => LazyGreenDark.Value;

    /// <summary>Gets the Green Darker color.</summary>
    /// <value>The color.</value>
    public static Color GreenDarker => LazyGreenDarker.Value;

    /// <summary>Gets the Green Darkest color.</summary>
    /// <value>The color.</value>
    public static Color GreenDarkest => LazyGreenDarkest.Value;

    /// <summary>Gets the Green Light color.</summary>
    /// <value>The color.</value>
    public static Color GreenLight => LazyGreenLight.Value;

    /// <summary>Gets the Green Lighter color.</summary>
    /// <value>The color.</value>
    public static Color GreenLighter => LazyGreenLighter.Value;

    /// <summary>Gets the Green Lightest color.</summary>
    /// <value>The color.</value>
    public static Color GreenLightest => LazyGreenLightest.Value;

    /// <summary>Gets the Green Spring color.</summary>
    /// <value>The color.</value>
    public static Color GreenSpring => LazyGreenSpring.Value;

    /// <summary>Gets the Grey Black color.</summary>
    /// <value>The color.</value>
    public static Color GreyBlack => LazyGreyBlack.Value;

    /// <summary>Gets the Grey Blacker color.</summary>
    /// <value>The color.</value>
    public static Color GreyBlacker => LazyGreyBlacker.Value;

    /// <summary>Gets the Grey Blackest color.</summary>
    /// <value>The color.</value>
    public static Color GreyBlackest => LazyGreyBlackest.Value;

    /// <summary>Gets the Grey Dark color.</summary>
    /// <value>The color.</value>
    public static Color GreyDark => LazyGreyDark.Value;

    /// <summary>Gets the Grey Darker color.</summary>
    /// <value>The color.</value>
    public static Color GreyDarker => LazyGreyDarker.Value;

    /// <summary>Gets the Grey Darkest color.</summary>
    /// <value>The color.</value>
    public static Color GreyDarkest => LazyGreyDarkest.Value;

    /// <summary>Gets the Grey Light color.</summary>
    /// <value>The color.</value>
    public static Color GreyLight => LazyGreyLight.Value;

    /// <summary>Gets the Grey Lighter color.</summary>
    /// <value>The color.</value>
    public static Color GreyLighter => LazyGreyLighter.Value;

    /// <summary>Gets the Grey Lightest color.</summary>
    /// <value>The color.</value>
    public static Color GreyLightest => LazyGreyLightest.Value;

    /// <summary>Gets the Grey White color.</summary>
    /// <value>The color.</value>
    public static Color GreyWhite => LazyGreyWhite.Value;

    /// <summary>Gets the Grey Whiter color.</summary>
    /// <value>The color.</value>
    public static Color GreyWhiter => LazyGreyWhiter.Value;

    /// <summary>Gets the Grey Whitest color.</summary>
    /// <value>The color.</value>
    public static Color GreyWhitest => LazyGreyWhitest.Value;

    /// <summary>Gets the Orange color.</summary>
    /// <value>The color.</value>
    public static Color Orange => LazyOrange.Value;

    /// <summary>Gets the Orange Dark color.</summary>
    /// <value>The color.</value>
    public static Color OrangeDark => LazyOrangeDark.Value;

    /// <summary>Gets the Orange Darker color.</summary>
    /// <value>The color.</value>
    public static Color OrangeDarker => LazyOrangeDarker.Value;

    /// <summary>Gets the Orange Darkest color.</summary>
    /// <value>The color.</value>
    public static Color OrangeDarkest => LazyOrangeDarkest.Value;

    /// <summary>Gets the Orange Light color.</summary>
    /// <value>The color.</value>
    public static Color OrangeLight => LazyOrangeLight.Value;

    /// <summary>Gets the Orange Lighter color.</summary>
    /// <value>The color.</value>
    public static Color OrangeLighter => LazyOrangeLighter.Value;

    /// <summary>Gets the Orange Lightest color.</summary>
    /// <value>The color.</value>
    public static Color OrangeLightest => LazyOrangeLightest.Value;

    /// <summary>Gets the Pink color.</summary>
    /// <value>The color.</value>
    public static Color Pink => LazyPink.Value;

    /// <summary>Gets the Pink Dark color.</summary>
    /// <value>The color.</value>
    public static Color PinkDark => LazyPinkDark.Value;

    /// <summary>Gets the Pink Darker color.</summary>
    /// <value>The color.</value>
    public static Color PinkDarker => LazyPinkDarker.Value;

    /// <summary>Gets the Pink Darkest color.</summary>
    /// <value>The color.</value>
    public static Color PinkDarkest => LazyPinkDarkest.Value;

    /// <summary>Gets the Pink Light color.</summary>
    /// <value>The color.</value>
    public static Color PinkLight => LazyPinkLight.Value;

    /// <summary>Gets the Pink Lighter color.</summary>
    /// <value>The color.</value>
    public static Color PinkLighter => LazyPinkLighter.Value;

    /// <summary>Gets the Pink Lightest color.</summary>
    /// <value>The color.</value>
    public static Color PinkLightest => LazyPinkLightest.Value;

    /// <summary>Gets the Red color.</summary>
    /// <value>The color.</value>
    public static Color Red => LazyRed.Value;

    /// <summary>Gets the Red Dark color.</summary>
    /// <value>The color.</value>
    public static Color RedDark => LazyRedDark.Value;

    /// <summary>Gets the Red Darker color.</summary>
    /// <value>The color.</value>
    public static Color RedDarker => LazyRedDarker.Value;

    /// <summary>Gets the Red Darkest color.</summary>
    /// <value>The color.</value>
    public static Color RedDarkest => LazyRedDarkest.Value;

    /// <summary>Gets the Red Light color.</summary>
    /// <value>The color.</value>
    public static Color RedLight => LazyRedLight.Value;

    /// <summary>Gets the Red Lighter color.</summary>
    /// <value>The color.</value>
    public static Color RedLighter => LazyRedLighter.Value;

    /// <summary>Gets the Red Lightest color.</summary>
    /// <value>The color.</value>
    public static Color RedLightest => LazyRedLightest.Value;

    /// <summary>Gets the Red Orange color.</summary>
    /// <value>The color.</value>
    public static Color RedOrange => LazyRedOrange.Value;
}
