using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Base.View
{
    /// <summary>
    /// The client's progress dialog (<see cref="IProgressWaitDialogService"/>): a window over the
    /// main window with the message, a progress bar up to the maximum and a Cancel button; Cancel,
    /// or closing the window, raises <see cref="CancelEvent"/> (the print job stops at the next page).
    /// </summary>
    [Export(typeof(IProgressWaitDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class ProgressWaitDialogService : IProgressWaitDialogService
    {
        private Window dialog;
        private TextBlock message;
        private ProgressBar progressBar;

        public event EventHandler CancelEvent;

        public void Start(string windowTitle, string userMessage, int maximum)
        {
            Stop();
            message = new TextBlock { Text = userMessage, TextWrapping = TextWrapping.Wrap };
            progressBar = new ProgressBar { Maximum = maximum, Height = 16, Margin = new Thickness(0, 8, 0, 8) };
            var cancel = new Button { Content = "Cancel", MinWidth = 75, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(message);
            panel.Children.Add(progressBar);
            panel.Children.Add(cancel);

            var window = new Window
            {
                Title = windowTitle,
                Content = panel,
                Width = 360,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = Application.Current?.MainWindow
            };
            window.WindowStartupLocation = window.Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            cancel.Click += (s, e) => window.Close();
            // Closed by the user (not by Stop): the operation is cancelled.
            window.Closed += (s, e) =>
            {
                if (dialog == window)
                {
                    dialog = null;
                    CancelEvent?.Invoke(this, EventArgs.Empty);
                }
            };
            dialog = window;
            window.Show();
        }

        public void Update(string userMessage, int progress)
        {
            message.Text = userMessage;
            progressBar.Value = progress;
        }

        public void Update(string userMessage)
        {
            message.Text = userMessage;
        }

        public void Stop()
        {
            var window = dialog;
            dialog = null;
            window?.Close();
        }

        public bool IsStarted()
        {
            return dialog != null;
        }
    }
}
