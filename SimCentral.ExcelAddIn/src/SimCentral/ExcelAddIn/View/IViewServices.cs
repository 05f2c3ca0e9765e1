using System;
using System.Windows;
using SimCentral.ExcelAddIn.ViewModel;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace SimCentral.ExcelAddIn.View
{
    /// <summary>
    /// The add-in's dialogs and messages, extracted from ViewServices.
    /// </summary>
    public interface IViewServices
    {
        Tuple<string, string> PendingErrorMessage { get; set; }

        void ShowPendingMessageIfAny();

        bool? ShowFormulaEditorView(FormulaEditorViewModel viewModel, Application excel);

        void ShowSimulationView(SimulationsViewModel simulationsViewModel, Application excel);

        void ShowSnapshotView(SnapshotViewModel snapshotViewModel, Application excel);

        string ShowExcelReferenceView(Application excel, string rangeTitle, string defaultReference, string windowTitle);

        void Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon);

        void InvokeActionReportingServiceErrors<T>(T document, Action<T> action, Action<string, string> msgbox);

        bool NeedReporting();
    }
}
