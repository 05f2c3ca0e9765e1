using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.ExcelAddIn.Presenter;
using SimCentral.ExcelAddIn.SharedData.DataModel;

namespace SimCentral.ExcelAddIn.ViewModel
{
    /// <summary>
    /// The "Set Default Snapshot" dialog: the snapshots of the workbook's default simulation; OK
    /// makes the selected one the workbook's default snapshot.
    /// </summary>
    public class SnapshotViewModel : IxvotoViewModelBase
    {
        private readonly ReportPresenter reportPresenter;
        private readonly string workbookName;
        private SnapshotMetadata selectedSnapshot;

        public SnapshotViewModel(ReportPresenter reportPresenter)
        {
            this.reportPresenter = reportPresenter;
            workbookName = reportPresenter.ActiveWorkbookName;
            OkCommand = new DelegateCommand(Select, () => SelectedSnapshot != null);
            CancelCommand = new DelegateCommand(() => Close?.Invoke(this, EventArgs.Empty), () => true);
        }

        public event EventHandler Close;

        public ObservableCollection<SnapshotMetadata> Snapshots { get; } = new ObservableCollection<SnapshotMetadata>();

        public SnapshotMetadata SelectedSnapshot
        {
            get { return selectedSnapshot; }
            set { selectedSnapshot = value; OnPropertyChanged(nameof(SelectedSnapshot)); }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public void LoadSnapshots()
        {
            var workbookManager = reportPresenter.DataContext.WorkbookManager;
            Snapshots.Clear();
            foreach (var snapshot in reportPresenter.GetSnapshots(workbookManager.GetDefaultSimulationName(workbookName)))
            {
                Snapshots.Add(snapshot);
            }

            var uniqueIdentifier = workbookManager.GetSnapshotUniqueIdentifier(workbookName);
            SelectedSnapshot = Snapshots.FirstOrDefault(s => s.UniqueIdentifier == uniqueIdentifier);
        }

        private void Select()
        {
            var workbookManager = reportPresenter.DataContext.WorkbookManager;
            workbookManager.SetDefaultSnapshotName(workbookName, SelectedSnapshot.Name);
            workbookManager.SetSnapshotUniqueIdentifier(workbookName, SelectedSnapshot.UniqueIdentifier);
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}
