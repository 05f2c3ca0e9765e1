/*
 * Shared window, exported through MEF, that shows help content in a WebView2. The constructor
 * starts configuring the web view. The setup uses a language-specific help folder if one exists,
 * turns off the status bar and dev tools, and limits the context menu to allowedContextMenuItems.
 * It then maps a virtual host name to the folder and opens the help index. Closing hides the
 * window instead of closing it, so the one shared instance can be shown again.
 */
using Ixvoto.Utilities;
using Microsoft.Web.WebView2.Wpf;
using SimCentral.Client.Utilities;
using SimCentral.Client.View.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace SimCentral.Client.View.HelpAbout
{
   /// <summary>
   /// Interaction logic for HelpWindow.xaml
   /// </summary>
   [Export]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public partial class HelpWindow : Window
   {
      private const string ProfilesFolder = "MELNOVO_Process_Simulation_Profiles";

      // Currently help group is allowing only these options to be allowed to a user in the context menu.
      private static readonly HashSet<string> allowedContextMenuItems =
         new HashSet<string>(StringComparer.InvariantCulture)
         { "back", "forward", "reload", "refresh", "copy", "paste", "cut", "print" };

      /// <summary>
      /// MEF supplies the culture from the "ComputerCulture" export. For example, French turns the
      /// help path P into "P-fr". A null culture gives "P-", which falls back to P unless that
      /// folder exists.
      /// </summary>
      [ImportingConstructor]
      public HelpWindow([Import("ComputerCulture")] CultureInfo computerCulture)
      {
         DiagnosticUtilities.LogConstruction(GetType());
         InitializeComponent();
         // The returned task is not awaited, so the constructor returns before the web view is set
         // up.
         CoreWebView2Extension.Configure(HelpWebView, (webView2) =>
         {
            // If content translated to the language of the client computer folder will exist
            // otherwise show help content in English 
            var helpUri = $"{ClientConfigs.SimCentralHelpFilePath}-{computerCulture?.TwoLetterISOLanguageName}";

            if (!Directory.Exists(helpUri))
            {
               helpUri = ClientConfigs.SimCentralHelpFilePath;
            }

            // The calls are nested, so the status bar change happens first and the folder mapping
            // last, each result feeding the next call.
            var hasSetVirtualHostNameToFolderMapping =
               CoreWebView2Extension.SetVirtualHostNameToFolderMapping(
                  CoreWebView2Extension.FilterContextMenu(
                     CoreWebView2Extension.DisableDevTools(
                        CoreWebView2Extension.DisableStatusBar(webView2))
                     , allowedContextMenuItems),
                  MELNOVOHelpViewerService.HelpHostName,
                  helpUri);
            // The index URL uses the mapped host name, so it resolves to a file inside the chosen
            // help folder.
            CoreWebView2Extension.NavigateTo(hasSetVirtualHostNameToFolderMapping, new Uri(MELNOVOHelpViewerService.HelpFullHostName + MELNOVOHelpViewerService.HelpIndexFile));
         }, ProfilesFolder, "HelpWindow").ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// Closing is cancelled and the window hidden, because the shared instance is kept for later
      /// use.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e)
      {
         Visibility = Visibility.Hidden;
         e.Cancel = true;
      }
   }
}
