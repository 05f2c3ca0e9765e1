using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.View.HelpAbout
{
    /// <summary>
    /// The Help menu's About box: the program's product name and version (from the running
    /// program's file) and an OK button.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HelpAboutBox : Window
    {
        public HelpAboutBox()
        {
            // GetEntryAssembly can return null, for example when the process was started from
            // unmanaged code, so this assembly's file is used instead.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var info = FileVersionInfo.GetVersionInfo(assembly.Location);
            Title = "About " + info.ProductName;
            Owner = Application.Current?.MainWindow;
            // Centering on the owner needs an owner, so without an application or main window the
            // box is centered on the screen.
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Setting both IsDefault and IsCancel makes Enter and Esc press OK, which closes the
            // window.
            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            ok.Click += (s, e) => Close();
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = info.ProductName, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = "Version " + info.ProductVersion });
            panel.Children.Add(new TextBlock { Text = info.LegalCopyright });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
