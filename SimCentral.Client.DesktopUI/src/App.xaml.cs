using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Threading;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.View.Syncfusion;

namespace SimCentral.Client.DesktopUI
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// A static constructor runs before the first App instance, so the override is in place
        /// before any element is created. Registering it on DependencyObject makes it the default
        /// for every element type. Int32.MaxValue milliseconds is about 24.8 days.
        /// </summary>
        static App()
        {
            // Setup all tooltips to show for a max duration to enable better reading of associated 'info' tooltips
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                new FrameworkPropertyMetadata(Int32.MaxValue));
        }

        public App()
        {
            // Runs before the instance variable is read and logged below, so that read sees the
            // defaults.
            EnvironmentVariables.SetDefaultValuesIfUnspecified();
            
            var splash = new SplashScreen("Splash.png");
            // Passing true closes the splash automatically once the application has loaded, so
            // nothing here has to close it.
            splash.Show(true);

            // Attach a file log listener
            AttachFileLogger();

            LogUtilities.LogInfo("SimCentral.Client.DesktopUI - {0}", VersionUtilities.GetVersionChannelAndCommitId());

            // Log if long path support is enabled
            LogUtilities.LogInfo("Long path support is {0}.", RegistryReader.InternalCheckIsLongPathsEnabled() ? "enabled" : "disabled");

            // Add diagnostics for construction
            DiagnosticUtilities.LogConstruction(GetType());

            LogUtilities.LogInfo("SimCentral Instance environment variable set to {0}", EnvironmentVariables.GetSimCentralInstance());

            // set the current directory to the executable folder
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            // Name the thread
            Thread.CurrentThread.Name = "Main Application Thread (SimCentral.Client.DesktopUI)";
            ThreadUtilities.LogThreadInformation("Thread.CurrentThread", Thread.CurrentThread);

            SyncfusionUtilities.LogSyncfusionAssemblyInformation();

            LogWpfInfo();

            // Ensure log cached data has been flushed if we terminate
            Current.Exit += (_, __) => LogUtilities.Flush();
        }

        private static void LogWpfInfo()
        {
            // https://learn.microsoft.com/en-us/dotnet/framework/wpf/advanced/graphics-multimedia-and-visual-layer-rendering-improvements#wpf-rendering-tier-api
            //
            // The high 16 bits are the version of DirectX. The hardware capabilities are reported in the low 16 bits.
            // When you have identified a capability your application requires, select only the low 16 bits to test for
            // that capability.
            var tier = (RenderCapability.Tier >> 16);
            // A tier-2 device reports 0x00020000, which the shift turns into 2.
            LogUtilities.LogInfo("WPF Rendering tier : {0}", tier);

            // After the shift the tier is 0, 1 or 2, so the legend is written only for the two
            // lower tiers.
            if (tier != 2)
            {
                LogUtilities.LogInfo(
                    "\tTier 0 : No graphics hardware acceleration is available for the application on the device. " +
                    "All graphics features use software acceleration. The DirectX version level is less than version 9.0.");
                LogUtilities.LogInfo(
                    "\tTier 1 : Most of the graphics features of WPF will use hardware acceleration if the necessary " +
                    "system resources are available and have not been exhausted. This corresponds to a DirectX version " +
                    "that is greater than or equal to 9.0.");
                LogUtilities.LogInfo(
                    "\tTier 2 : Most of the graphics features of WPF will use hardware acceleration provided the necessary " +
                    "system resources have not been exhausted. This corresponds to a DirectX version that is greater than or " +
                    "equal to 9.0.");
            }
        }

        private static void AttachFileLogger()
        {
            // A logger failure is shown to the user but not rethrown, so startup continues without
            // the file log.
            try
            {
                LogConfigurationUtilities.AttachFileLogger(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Client logging failed to Attach file logger due to lack of write access: " + ex.Message, "SimCentral.Client.DesktopUI");
            }
        }
    }
}
