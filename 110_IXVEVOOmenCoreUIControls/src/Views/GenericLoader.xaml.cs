/*
 * Shows a looping loader animation in one of two colours by giving a list of image frames to the
 * Loader element from the XAML and starting or stopping it. Each instance builds two 29-frame
 * lists from packed resource images, one for Red and one for White. The Loading dependency
 * property drives playback through its change callback. The Loaded handler picks the frame list
 * from LoaderColor and starts playback if Loading is already true. The frame list is only assigned
 * in that handler, so LoaderColor must be set before the control loads, and a Loading value set
 * earlier is acted on again there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Core.UI.Controls.Views
{
    /// <summary>
    /// Interaction logic for GenericLoader.xaml
    /// </summary>
    public partial class GenericLoader : UserControl
    {
        /// <summary>
        /// Chooses which frame list UserControl_Loaded gives to Loader: Red uses _pngSequence and
        /// White uses _pngSequenceWhite.
        /// </summary>
        public enum loaderColor
        {
            Red,
            White,
        }
        /// <summary>
        /// Red frames run from loader_00010 to loader_00038, which is 29 images in play order. The
        /// list is an instance field, so every GenericLoader creates its own BitmapImage objects
        /// for these resources. The pack URIs point into the IXVEVO.Omen.Core.UI.Controls assembly,
        /// so the files must be built into that assembly as resources.
        /// </summary>
        private List<ImageSource> _pngSequence = new List<ImageSource>
        {
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00010.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00011.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00012.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00013.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00014.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00015.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00016.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00017.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00018.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00019.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00020.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00021.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00022.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00023.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00024.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00025.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00026.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00027.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00028.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00029.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00030.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00031.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00032.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00033.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00034.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00035.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00036.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00037.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/loader_00038.png")),
        };
        /// <summary>
        /// White frames use the same numbering, 00010 to 00038, as the Red list, so both colours
        /// play 29 frames per pass.
        /// </summary>
        private List<ImageSource> _pngSequenceWhite = new List<ImageSource>
        {
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00010.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00011.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00012.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00013.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00014.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00015.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00016.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00017.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00018.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00019.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00020.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00021.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00022.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00023.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00024.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00025.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00026.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00027.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00028.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00029.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00030.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00031.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00032.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00033.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00034.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00035.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00036.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00037.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Controls;component/Resources/Images/GenericLoader/White/mosaic 3_00038.png")),
        };

        /// <summary>
        /// InitializeComponent creates the named Loader element. The Loading callback uses ?.
        /// because it can run while Loader is still null.
        /// </summary>
        public GenericLoader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over the Loading dependency property. Setting it here or through a binding
        /// both end up in OnLoadingChanged.
        /// </summary>
        public bool Loading
        {
            get { return (bool)GetValue(_loadingProperty); }
            set { SetValue(_loadingProperty, value); }
        }

        /// <summary>
        /// Registered with a default of false and OnLoadingChanged as the change callback. WPF
        /// calls the callback only when the effective value really changes, so setting true twice
        /// starts Loader only once.
        /// </summary>
        public static readonly DependencyProperty _loadingProperty =
            DependencyProperty.Register("Loading", 
                typeof(bool), 
                typeof(GenericLoader), 
                new PropertyMetadata(false, OnLoadingChanged));

        /// <summary>
        /// Starts Loader when Loading becomes true and stops it when Loading becomes false.
        /// Stopping leaves the assigned frame list in place, so a later true plays the same colour
        /// again.
        /// </summary>
        private static void OnLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as GenericLoader;
            if ((bool)e.NewValue)
            {
                control.Loader?.Start();
            }
            else
            {
                control.Loader?.Stop();
            }
        }

        /// <summary>
        /// This is a plain CLR property, not a dependency property, so it cannot be a binding
        /// target and raises no change notification. It is read only in UserControl_Loaded, so it
        /// must be set beforehand, for example as a XAML attribute. A change made after that is
        /// ignored until the handler runs again. Defaults to White.
        /// </summary>
        public loaderColor LoaderColor { get;set; } = loaderColor.White;

        /// <summary>
        /// Assigns the frame list before any Start call in this handler, so Loader has frames when
        /// it is started here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each enum value has its own case. A value outside the enum leaves Loader.ImageList
            // as it was.
            switch (LoaderColor)
            {
                case loaderColor.Red:
                Loader.ImageList = _pngSequence;
                break;

                case loaderColor.White:
                Loader.ImageList = _pngSequenceWhite;
                break;
            }
            // Covers Loading being set to true before this handler runs. The callback may have
            // started Loader before it had any frames, so Loader is started again now that the
            // list is assigned.
            if (Loading)
            {
                Loader.Start();
            }
        }
    }
}
