/*
 * Drives a frame-by-frame loading animation. The constructor hands a fixed sequence of embedded
 * PNG frames to the XAML-declared Loader element and starts it if IsLoading is already true. After
 * construction, every change to the IsLoading dependency property, whether from code, a binding or
 * a style, goes through OnLoadingChanged, which starts or stops the same element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.ReleaseNotes.Controls
{
    /// <summary>
    /// Interaction logic for OmenLoader.xaml
    /// </summary>
    public partial class OmenLoader : UserControl
    {
        private static readonly DependencyProperty s_loadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(OmenLoader), new PropertyMetadata(false, new PropertyChangedCallback(OnLoadingChanged)));

        public OmenLoader()
        {
            InitializeComponent();

            this.Loader.ImageList = BuildImageSequence();
            if (this.IsLoading)
            {
                this.Loader.Start();
            }    
        }

        public bool IsLoading
        {
            get => (bool)this.GetValue(s_loadingProperty);
            set => this.SetValue(s_loadingProperty, value);
        }

        private static IReadOnlyList<System.Windows.Media.ImageSource> BuildImageSequence()
        {
            var images = new List<System.Windows.Media.ImageSource>();

            // Builds 29 frames, OmenLoader_0.png through OmenLoader_28.png, as application pack
            // URIs into this assembly's Assets/OmenLoader folder.
            for (var i = 0; i < 29; i++)
            {
                images.Add(new BitmapImage(new Uri($"pack://application:,,,/IXVEVO.Omen.ReleaseNotes;component/Assets/OmenLoader/OmenLoader_{i}.png")));
            }

            return images;
        }

        private static void OnLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is OmenLoader loader))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // The null-conditional calls cover a property change that arrives before
                // InitializeComponent has created the Loader element.
                loader.Loader?.Start();
            }
            else
            {
                loader.Loader?.Stop();
            }
        }
    }
}
