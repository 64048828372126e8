/*
 * Registers the feedback feature's services and dialogs with a Prism container and then starts
 * file logging in the background. Prism calls RegisterTypes before OnInitialized. OnInitialized
 * moves work onto the thread pool and checks a per-instance flag, so logging setup runs at most
 * once for each module instance. RunInitializeLogging builds the log folder path and hands it to
 * InitializeLoggingAsync. That method starts the listener with a lazily created JSON formatter and
 * then writes a version line. The static INIT_TYPE is shared state that the feedback form's
 * constructor overwrites.
 */
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using OmenFeedback.Enums;
using OmenFeedback.Services;
using OmenFeedback.Utilities;
using OmenFeedback.ViewModels;
using OmenFeedback.Views;
using Prism.Ioc;
using Prism.Modularity;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace OmenFeedback
{
    public class OmenFeedbackModule : IModule
    {
        
        public static readonly string FEEDBACK_REGION = "FeedbackRegion";
        /// <summary>
        /// Defaults to OGH; FeedbackFormControl sets it to Oasis or OGH from its "inittype"
        /// navigation parameter.
        /// </summary>
        public static InitType INIT_TYPE = InitType.OGH;
        public static string USER_AGENT = "";
        private static IEventTextFormatter _eventTextFormatter;
        /// <summary>
        /// Set before the await, so a later OnInitialized call on the same instance skips the
        /// logging setup.
        /// </summary>
        private bool _initializedLogging;
        private static IEventTextFormatter EventTextFormatter
        {
            // Built on first access and reused for every later access.
            get { return _eventTextFormatter ?? (_eventTextFormatter = new JsonEventTextFormatter()); }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<FileDownloader>();
            containerRegistry.Register<HttpRequest>();
            // A single FeedbackService is shared by all resolutions, while Register gives
            // FileDownloader and HttpRequest a new instance per resolve.
            containerRegistry.RegisterSingleton<IFeedbackService, FeedbackService>();
            containerRegistry.RegisterDialog<OmenFeedbackControl, OmenFeedbackControlViewModel>();
            containerRegistry.RegisterDialog<FeedBackContainer, FeedBackContainerViewModel>();
            containerRegistry.RegisterDialog<ValidationControl, ValidationControlViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // OnInitialized returns at once; the logging setup runs on a thread-pool thread and
            // the returned task is not awaited.
            Task.Run(async () =>
            {
                if (!_initializedLogging)
                {
                    _initializedLogging = true;
                    await RunInitializeLogging();
                }
            });
        }

        private static Task RunInitializeLogging()
        {
            var localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Logs go into an "HPOMEN" folder under the current user's local application data
            // folder.
            var logDirectoryPath = Path.Combine(localAppDataPath, "HPOMEN");

            return InitializeLoggingAsync(logDirectoryPath);
        }

        private static Task InitializeLoggingAsync(string logDirectoryPath)
        {
            // WhenAll over a single task completes when that task completes.
            return Task.WhenAll(
                Task.Run(() =>
                {
                    // Tracing starts before the version line is written, so that line reaches
                    // OmenFeedback.log.
                    FEEDBACKLogListener.StartTracing(FEEDBACKEventSource.Log, Path.Combine(logDirectoryPath, "OmenFeedback.log"), EventTextFormatter);
                    var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    FEEDBACKEventSource.Log.Info("*** FeedBack Assembly version: " + assemblyVersion + " Log Started.");
                })
            );
        }
    }
}
