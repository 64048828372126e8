/*
 * Starts the overlay as a single-instance Prism WPF application. The constructor claims a named
 * mutex and shuts down if another process already owns it. It then builds a DryIoc-backed
 * container and a theme selector. CreateShell hands that selector to MainWindowV2's static
 * property before resolving the window, because the window applies the theme once its handle
 * exists.
 */
using DryIoc;
using IXVEVO.Omen.Core.Utilities;
using Prism.DryIoc;
using Prism.Ioc;
using System;
using System.Threading;
using System.Windows;

namespace OMENOverlay
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        static string Unique_Mutex_Name = "OMENOverlayApplication";
        Mutex mutex;
        private readonly IContainerExtension _containerExtension;

        public App() : base()
        {
            bool isAnotherInstanceOpen;
            // The out flag is true only when this call created the mutex, so false means another
            // process already holds the name. The field keeps the mutex referenced for as long as
            // the App lives.
            mutex = new Mutex(true, Unique_Mutex_Name, out isAnotherInstanceOpen);
            if (!isAnotherInstanceOpen)
            {
                Shutdown();
            }
            else
            {
                Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            }

            // These rules let unregistered concrete types resolve, make a repeat registration
            // replace the earlier one, and allow non-public constructors whose arguments can be
            // resolved.
            _containerExtension = PrismContainerExtension.Create(rules: Rules.Default.WithAutoConcreteTypeResolution()
                                                .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Replace)
                                                .WithTrackingDisposableTransients()
                                                .With(FactoryMethod.ConstructorWithResolvableArgumentsIncludingNonPublic));

            _containerExtension.RegisterSingleton<IThemeSelector, ThemeSelector>();
            ThemeSelector = new ThemeSelector();
        }

        private IThemeSelector ThemeSelector { get; }
        protected override Window CreateShell()
        {
            Views.MainWindowV2.ThemeSelector = ThemeSelector;
            return this.Container.Resolve<Views.MainWindowV2>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        [STAThread]
        public static void Main()
        {
            var application = new App();
            application.InitializeComponent();
            application.Run();
        }
    }
}
