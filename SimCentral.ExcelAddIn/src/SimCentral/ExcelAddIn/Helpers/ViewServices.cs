/*
 * Presents the add-in's modal WPF windows and messages to the user. Each Show*View method attaches
 * close handlers to the view model's events, binds the view model as DataContext, hands Excel and
 * the view to ViewServiceHelper.SetOwner and then calls ShowDialog, which blocks until the window
 * closes. Messages are logged before they are shown, and one error can be held in
 * PendingErrorMessage for later display. InvokeActionReportingServiceErrors logs every failure of
 * a wrapped action, but NeedReporting lets through at most one message box per 300 seconds.
 */
using System;
using System.Windows;

using Ixvoto.Utilities.Logging;

using Microsoft.Office.Interop.Excel;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.ExcelAddIn.Properties;
using SimCentral.ExcelAddIn.Utilities.View.Helpers;
using SimCentral.ExcelAddIn.Utilities.View.View;
using SimCentral.ExcelAddIn.View;
using SimCentral.ExcelAddIn.ViewModel;

using Application = Microsoft.Office.Interop.Excel.Application;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;


namespace SimCentral.ExcelAddIn.Helpers
{
    public partial class ViewServices : IViewServices
    {
        private const int TimeInSecondsBeforeNextConnectionIssueReporting = 300;

        /// <summary>
        /// Item1 is the message text and Item2 the caption, in the order Show takes them.
        /// </summary>
        public Tuple<string, string> PendingErrorMessage { get; set; } = null;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first failure is always reported.
        /// </summary>
        private DateTime lastReporting;
        /// <summary>
        /// The editor opened most recently; ViewModelOkClicked closes this one.
        /// </summary>
        private FormulaEditorView formulaEditor = null;
        private bool isCellPickerOpened = false;

        /// <summary>
        /// Clears the pending message before showing it, so each message is shown once even if
        /// showing it leads back here.
        /// </summary>
        public void ShowPendingMessageIfAny()
        {
            if (PendingErrorMessage == null)
                return;
            var pend = PendingErrorMessage;
            PendingErrorMessage = null;
            Show(pend.Item1, pend.Item2, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns true when OK closed the editor, otherwise whatever ShowDialog reports after
        /// Cancel or the window's own close button. Handlers are added to the view model on each
        /// call.
        /// </summary>
        public bool? ShowFormulaEditorView(FormulaEditorViewModel viewModel, Application excel)
        {
            this.formulaEditor = new FormulaEditorView();
            viewModel.OkClicked += this.ViewModelOkClicked;
            viewModel.CancelClicked += (_, _) => { this.formulaEditor.Close(); };
            this.formulaEditor.DataContext = viewModel;
            ViewServiceHelper.SetOwner(excel, this.formulaEditor);
            return this.formulaEditor.ShowDialog();
        }

        /// <summary>
        /// Sets DialogResult before Close so that ShowDialog in ShowFormulaEditorView returns true.
        /// </summary>
        private void ViewModelOkClicked(object sender, EventArgs e)
        {
            if (this.formulaEditor == null)
            {
                return;
            }

            this.formulaEditor.DialogResult = true;
            this.formulaEditor.Close();
        }

        /// <summary>
        /// ShowDialog blocks until either the Open or the Cancel event, or the window's own close
        /// button, closes the view.
        /// </summary>
        public void ShowSimulationView(SimulationsViewModel simulationsViewModel, Application excel)
        {
            var simulationsView = new SimulationsView();
            simulationsViewModel.OpenClicked += (_, _) => { simulationsView.Close(); };
            simulationsViewModel.CancelClicked += (_, _) => { simulationsView.Close(); };
            simulationsView.DataContext = simulationsViewModel;
            ViewServiceHelper.SetOwner(excel, simulationsView);
            simulationsView.ShowDialog();
        }

        /// <summary>
        /// Blocks until the view model raises Close or the user closes the window.
        /// </summary>
        public void ShowSnapshotView(SnapshotViewModel snapshotViewModel, Application excel)
        {
            var snapshotView = new SnapshotView();
            snapshotViewModel.Close += (_, _) => { snapshotView.Close(); };
            snapshotView.DataContext = snapshotViewModel;
            ViewServiceHelper.SetOwner(excel, snapshotView);
            snapshotView.ShowDialog();
        }

        /// <summary>
        /// Logs caption and text before showing them, so the message is in the log even while the
        /// box is still open.
        /// </summary>
        public void Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
        {
            LogUtilities.LogInfo("Message to user: {0}/{1}", caption, text);
            CustomMessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// The exception is not read; every failure gets the same resource text.
        /// </summary>
        internal static string ConstructConnectionErrorMessage(Exception ex)
        {
            return Properties.Resources.ModuleConnectionErrorMsg;
        }

        /// <summary>
        /// Any exception from the action becomes a log warning and, if NeedReporting allows, a call
        /// to msgbox with message and caption. Nothing is rethrown, so the caller carries on as if
        /// the action had finished; ServiceNotFoundException is handled exactly like other
        /// exceptions.
        /// </summary>
        public void InvokeActionReportingServiceErrors<T>(T document, Action<T> action, Action<string, string> msgbox)
        {
            try
            {
                action.Invoke(document);
            }
            catch (ServiceNotFoundException ex)
            {
                LogUtilities.LogWarning(Properties.Resources.ConnectionErrorMessage + Environment.NewLine + ex);

                if (NeedReporting())
                    msgbox.Invoke(ConstructConnectionErrorMessage(ex), Properties.Resources.ConnectionErrorCaption);
            }
            catch (Exception ex)
            {
                LogUtilities.LogWarning(Properties.Resources.ConnectionErrorMessage + Environment.NewLine + ex);

                if (NeedReporting())
                    msgbox.Invoke(ConstructConnectionErrorMessage(ex), Properties.Resources.ConnectionErrorCaption);
            }
        }
        public bool NeedReporting()
        {
            var now = DateTime.Now;
            // The gap must exceed 300 seconds: after a report at second 0, calls at second 299 or
            // 300 return false, and one at second 301 returns true. A true result also restarts
            // the wait.
            if ((now - lastReporting).TotalSeconds > TimeInSecondsBeforeNextConnectionIssueReporting)
            {
                lastReporting = now;
                return true;
            }

            return false;
        }
    }
}
