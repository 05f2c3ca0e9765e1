namespace SimCentral.Client.ViewModel.CurveEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.ViewModel.Base;
    using SimCentral.Client.ViewModel.Utilities;

    /// <summary>
    /// Provides a view-model for the curve type editor.
    /// </summary>
    public class CurveEditorViewModel : EditorViewModelBase
    {
        /// <summary>
        /// The data chart width
        /// </summary>
        public const double DataChartWidth = 750;

        /// <summary>
        /// The data chart height
        /// </summary>
        public const double DataChartHeight = 500;

        /// <summary>
        /// The plot area width
        /// </summary>
        public const double PlotAreaWidth = 682.0;

        /// <summary>
        /// The plot area height
        /// </summary>
        public const double PlotAreaHeight = 409.183;

        /// <summary>
        /// The max points interpolation supported
        /// </summary>
        public const int MaxPointsInterpolationSupported = 200;

        /// <summary>
        /// The name
        /// </summary>
        private string name;

        /// <summary>
        /// The type of the curve
        /// </summary>
        private string curveType;

        /// <summary>
        /// The type description
        /// </summary>
        private string typeDescription;
        
        /// <summary>
        /// The selected dependent variable's
        /// display units
        /// </summary>
        private string selectedDependentVariableDisplayUnits;

        /// <summary>
        /// The selected independent variable's
        /// display units
        /// </summary>
        private string selectedIndependentVariableDisplayUnits;

        /// <summary>
        /// The selected dependent variable name
        /// </summary>
        private string selectedDependentVariableName;

        /// <summary>
        /// The selected parametric variable name
        /// </summary>
        private string selectedParametricVariableName;

        /// <summary>
        /// The selected curve set name
        /// </summary>
        private string selectedCurveSetName;

        /// <summary>
        /// The independent variable name
        /// </summary>
        private string independentVariableName;

        /// <summary>
        /// The clip rectangle location x
        /// </summary>
        private string clipRectangleLocationX;

        /// <summary>
        /// The clip rectangle location y
        /// </summary>
        private string clipRectangleLocationY;

        /// <summary>
        /// The clip rectangle width
        /// </summary>
        private string clipRectangleWidth;

        /// <summary>
        /// The clip rectangle height
        /// </summary>
        private string clipRectangleHeight;

        /// <summary>
        /// The clip rectangle maximum y
        /// </summary>
        private string clipRectangleMaxY;

        /// <summary>
        /// The clip rectangle minimum y
        /// </summary>
        private string clipRectangleMinY;

        /// <summary>
        /// The clip rectangle maximum x
        /// </summary>
        private string clipRectangleMaxX;

        /// <summary>
        /// The clip rectangle minimum x
        /// </summary>
        private string clipRectangleMinX;

        /// <summary>
        /// The selected dependent variable index
        /// </summary>
        private int selectedDependentVariableIndex;

        /// <summary>
        /// The selected parametric variable index
        /// </summary>
        private int selectedParametricVariableIndex;

        /// <summary>
        /// The selected curve set index
        /// </summary>
        private int selectedCurveSetIndex;

        /// <summary>
        /// The minimum value for the independent variable axis
        /// </summary>
        private double minimumIndependentVariableValue;

        /// <summary>
        /// The maximum value for the independent variable axis
        /// </summary>
        private double maximumIndependentVariableValue;

        /// <summary>
        /// The minimum value for the dependent variable axis
        /// </summary>
        private double minimumDependentVariableValue;

        /// <summary>
        /// The maximum value for the dependent variable axis
        /// </summary>
        private double maximumDependentVariableValue;

        /// <summary>
        /// The scale transform x
        /// </summary>
        private double scaleTransformX;

        /// <summary>
        /// The scale transform y
        /// </summary>
        private double scaleTransformY;

        /// <summary>
        /// The translate transform x
        /// </summary>
        private double translateTransformX;

        /// <summary>
        /// The translate transform y
        /// </summary>
        private double translateTransformY;

        /// <summary>
        /// The tolerance
        /// </summary>
        private const double Tolerance = 1e-6;

        /// <summary>
        /// The margin for maximum y
        /// </summary>
        private const double MarginForMaxY = 1.1;

        /// <summary>
        /// The margin for minimum y
        /// </summary>
        private const double MarginForMinY = 0.9;

        /// <summary>
        /// The margin for maximum x
        /// </summary>
        private const double MarginForMaxX = 1.1;

        /// <summary>
        /// The margin for minimum x
        /// </summary>
        private const double MarginForMinX = 0.9;

        /// <summary>
        /// The is independent variable combo box visible
        /// </summary>
        private bool isIndependentVariableComboBoxVisible;

        /// <summary>
        /// The is dependent variable combo box visible
        /// </summary>
        private bool isDependentVariableComboBoxVisible;

        /// <summary>
        /// The is curve set combo box visible
        /// </summary>
        private bool isCurveSetComboBoxVisible;

        /// <summary>
        /// The is there background image
        /// </summary>
        private bool isThereBackgroundImage;

        /// <summary>
        /// The is pasted data
        /// </summary>
        private bool isPastedData;

        /// <summary>
        /// The is the curve editor in defined curve mode
        /// </summary>
        private bool isDefinedCurveMode;

        /// <summary>
        /// The active curve type table
        /// </summary>
        private CurveTypeTable activeCurveTypeTable;

        /// <summary>
        /// The interpolated points of the active curve type table
        /// </summary>
        private readonly ObservableCollection<Tuple<double, double>> activeCurveTypeTableInterpolatedItems = new ObservableCollection<Tuple<double, double>>();

        /// <summary>
        /// Whether the number of rows in the curve type table is within the interpolation limit
        /// </summary>
        private bool isCurveTableItemsInLimit;

        /// <summary>
        /// The delete parametric variable tool tip
        /// </summary>
        private string deleteParametricVariableToolTip = StringResources.DeleteParametricVariableToolTip;

        /// <summary>
        /// The add curve editor curve set tool tip
        /// </summary>
        private string addCurveEditorCurveSetToolTip = StringResources.AddCurveEditorCurveSetToolTip;

        /// <summary>
        /// All the Curve type's independent variables
        /// </summary>
        public ObservableCollection<CurveEditorVariableViewModel> CurveIndependentVariables { get; } = new ObservableCollection<CurveEditorVariableViewModel>();

        /// <summary>
        /// All the Curve type's dependent variables
        /// </summary>
        public ObservableCollection<CurveEditorVariableViewModel> CurveDependentVariables { get; } = new ObservableCollection<CurveEditorVariableViewModel>();

        /// <summary>
        /// All the Curve type's parametric variables
        /// </summary>
        public ObservableCollection<CurveEditorVariableViewModel> CurveParametricVariables { get; } = new ObservableCollection<CurveEditorVariableViewModel>();

        /// <summary>
        /// All the Curve type's sets of curves
        /// </summary>
        public ObservableCollection<CurveEditorCurveSetViewModel> CurveSets { get; } = new ObservableCollection<CurveEditorCurveSetViewModel>();

        /// <summary>
        /// Data source for the Datagrid showing (Independent value, Dependent value) pairs
        /// </summary>
        protected ObservableCollection<CurveTypeTableItemViewModel> CurveTypeTableItems { get; } = new ObservableCollection<CurveTypeTableItemViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveEditorViewModel" /> class.
        /// </summary>
        /// <param name="curveType">
        /// The curveType.
        /// </param>
        /// <param name="dialogService">
        /// File dialog service
        /// </param>
        /// <param name="clientDataModel">
        /// Client Data model
        /// </param>
        public CurveEditorViewModel(ICurveType curveType, IFileDialogService dialogService, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.isDefinedCurveMode = true;
            this.CurveType = curveType;
            this.GraphicalTemplate = curveType;
            this.FileDialogService = dialogService;
            this.FileDialogService.FilterCriteria = "All Picture Files|*.jpeg;*.jpg;*.jpe;*.jfif;*.bmp;*.png;*.gif;*.tiff|JPEG files (*.jpeg;*.jpg;*.jpe;*.jfif)|*.jpeg;*.jpg;*.jpe;*.jfif|Bitmap Files (*.bmp)|*.bmp|PNG Files (*.png)|*.png|GIF Files (*.gif)|*.gif|TIFF Files (*.tiff)|*.tiff|All Files (*.*)|*.*";
            // With a null curve type, nothing is initialized and no commands are created.
            if (this.CurveType != null)
            {
                this.UniqueIdForName = Guid.NewGuid().ToString();
                this.Initialize();
            }
        }

        /// <summary>
        /// Gets the model editor parameters. Always null for this view model.
        /// </summary>
        public override ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the model editor conditions. Always null for this view model.
        /// </summary>
        public override ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the model editor variable models. Always null for this view model.
        /// </summary>
        public override ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the model editor custom messages. Always null for this view model.
        /// </summary>
        public override ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the add dependent variable command.
        /// </summary>
        public ICommand AddDependentVariableCommand { get; private set; }

        /// <summary>
        /// Gets the add parametric variable command.
        /// </summary>
        public ICommand AddParametricVariableCommand { get; private set; }

        /// <summary>
        /// Gets the add curve type table item command.
        /// </summary>
        public ICommand AddCurveTypeTableItemCommand { get; private set; }

        /// <summary>
        /// Gets the add curve set command.
        /// </summary>
        public ICommand AddCurveSetCommand { get; private set; }

        /// <summary>
        /// Gets the import image command.
        /// </summary>
        public ICommand ImportImageCommand { get; private set; }

        /// <summary>
        /// Gets the delete image command.
        /// </summary>
        public ICommand DeleteImageCommand { get; private set; }

        /// <summary>
        /// Gets the tool tip of the "Delete parametric variable" button
        /// </summary>
        public string DeleteParametricVariableToolTip
        {
            get
            {
                return this.deleteParametricVariableToolTip;
            }

            private set
            {
                this.SetProperty<string>(ref this.deleteParametricVariableToolTip, value);
            }
        }

        /// <summary>
        /// Gets the tool tip of the "Add a new curve set" button
        /// </summary>
        public string AddCurveEditorCurveSetToolTip
        {
            get
            {
                return this.addCurveEditorCurveSetToolTip;
            }

            private set
            {
                this.SetProperty<string>(ref this.addCurveEditorCurveSetToolTip, value);
            }
        }

        /// <summary>
        /// Adds the curve type table item.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void AddCurveTypeTableItem(object parameter)
        {
            this.isPastedData = false;
            // The row is appended at the end with (0, 0). Clearing isPastedData lets the Add event
            // recompute the axes.
            this.activeCurveTypeTable.InsertCurveTableRowIntoCurveTableInServer(this.ActiveCurveTypeTable.CurveTableItems.Count, 0.0, 0.0);
        }

        /// <summary>
        /// Imports the background image.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ImportBackgroundImage(object parameter)
        {
            // Starts in the last folder an image was imported from while that folder is still
            // valid. Otherwise it starts in the documents folder, or in Pictures when the
            // documents folder is missing.
            this.FileDialogService.InitialDirectory = Utilities.FileUtilities.IsDirectoryValid(FileUtilities.CurveImageImportedFolderPath) ? FileUtilities.CurveImageImportedFolderPath : SetInitialCurveImagesDirectory();
            this.FileDialogService.OpenFile();
            // An empty file name means the dialog was cancelled, and nothing changes.
            if (!string.IsNullOrEmpty(this.FileDialogService.FileName))
            {
                byte[] data = File.ReadAllBytes(this.FileDialogService.FileName);

                // The raw file bytes are stored on the table. CurveBackgroundImage decodes them on
                // every read.
                this.activeCurveTypeTable.CurveBackgroundImage = data;
                this.OnPropertyChanged("CurveBackgroundImage");
                // The folder is remembered for the next import.
                FileUtilities.CurveImageImportedFolderPath = Path.GetDirectoryName(this.FileDialogService.FileName);
            }
        }

        /// <summary>
        /// Gets the bitmap image from bytes.
        /// </summary>
        /// <param name="arr">The array.</param>
        private BitmapImage GetBitmapImageFromBytes(byte[] arr)
        {
            // Null bytes mean no image. This getter also keeps IsThereBackgroundImage in step with
            // the active table.
            if (arr == null)
            {
                this.IsThereBackgroundImage = false;
                return null;
            }

            var image = new BitmapImage();
            image.BeginInit();
            // The stream is not closed here. With the default BitmapImage cache option the image
            // may read from the stream after EndInit.
            var stream = new MemoryStream(arr) { Position = 0 };
            image.StreamSource = stream;
            image.EndInit();
            this.IsThereBackgroundImage = true;
            return image;
        }

        /// <summary>
        /// Deletes the background image.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void DeleteBackgroundImage(object parameter)
        {
            // The server resets the image and the axes limits. The change notification makes the
            // view read the image again.
            this.activeCurveTypeTable.ResetAxesLimitsOnServerOnDeletingBackgroundImage();
            this.OnPropertyChanged("CurveBackgroundImage");
        }

        /// <summary>
        /// Gets the curve background image.
        /// </summary>
        /// <value>
        /// The curve background image.
        /// </value>
        public BitmapImage CurveBackgroundImage
        {
            get
            {
                return this.GetBitmapImageFromBytes(this.activeCurveTypeTable.CurveBackgroundImage);
            }
        }

        #region Curves
        /// <summary>
        /// Gets or sets the active curve type table.
        /// </summary>
        /// <value>
        /// Table being shown in the Data tab and on the Curve tab.
        /// </value>
        public CurveTypeTable ActiveCurveTypeTable
        {
            get
            {
                return this.activeCurveTypeTable;
            }

            set
            {
                // Ignored when the table is unchanged. Otherwise the default row is ensured first,
                // so that loading the items sees the server-side row state.
                if (value != this.activeCurveTypeTable)
                {
                    this.activeCurveTypeTable = value;
                    this.SetDefaultNumberOfRowsInActiveTable();
                    this.FetchActiveTableItems(this.activeCurveTypeTable);
                }
            }
        }

        /// <summary>
        /// properties of ActiveCurveTypeTable is subscribed through this function
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs" /> instance containing the event data.
        /// </param>
        private void ActiveCurveTypeTableOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var curveTypeTable = sender as CurveTypeTable;
            AssertUtilities.IsNotNull(curveTypeTable);

            // The table raises these names. Location and size values are cached unchanged. The min
            // and max limits are stored in internal units and are converted to display units
            // before they are cached.
            switch (e.PropertyName) 
            {
                case "ClipRectangleHeight":
                    this.clipRectangleHeight = curveTypeTable.ClipRectangleHeight;
                    break;
                case "ClipRectangleWidth":
                    this.clipRectangleWidth = curveTypeTable.ClipRectangleWidth;
                    break;
                case "ClipRectangleLocationX":
                    this.clipRectangleLocationX = curveTypeTable.ClipRectangleLocationX;
                    break;
                case "ClipRectangleLocationY":
                    this.clipRectangleLocationY = curveTypeTable.ClipRectangleLocationY;
                    break;
                case "ClipRectangleMaxY":
                    // Reads activeCurveTypeTable, not the sender. The two are the same object
                    // because handlers are attached only to the active table.
                    this.SetClippingRectCoordinates(this.activeCurveTypeTable.ClipRectangleMaxY, true, out this.clipRectangleMaxY);
                    break;
                case "ClipRectangleMinY":
                    this.SetClippingRectCoordinates(this.activeCurveTypeTable.ClipRectangleMinY, true, out this.clipRectangleMinY);
                    break;
                case "ClipRectangleMaxX":
                    this.SetClippingRectCoordinates(this.activeCurveTypeTable.ClipRectangleMaxX, false, out this.clipRectangleMaxX);
                    break;
                case "ClipRectangleMinX":
                    this.SetClippingRectCoordinates(this.activeCurveTypeTable.ClipRectangleMinX, false, out this.clipRectangleMinX);
                    break;
            }

            // The same property name is raised again on this view model, so bindings to the
            // matching properties here re-read the updated fields.
            this.OnPropertyChanged(e);
        }

        /// <summary>
        /// Sets the clipping rect coordinates.
        /// </summary>
        /// <param name="axisValue1">The axis value1.</param>
        /// <param name="isDependent">if set to <c>true</c> [is dependent].</param>
        /// <param name="axisValue2">The axis value2.</param>
        private void SetClippingRectCoordinates(string axisValue1, bool isDependent, out string axisValue2)
        {
            // An empty or null limit is cached as null, which means "no clip limit" for the axis
            // update methods.
            if (string.IsNullOrEmpty(axisValue1))
            {
                axisValue2 = null;
                return;
            }

            // Parsed with the invariant culture, because the table stores these limits as
            // invariant-culture strings.
            var convertTodouble = Convert.ToDouble(axisValue1, CultureInfo.InvariantCulture);

            axisValue2 = Convert.ToString(!isDependent ? this.ConvertIndependentValueToDisplayUnits(convertTodouble) :
                                                         this.ConvertDependentValueToDisplayUnits(convertTodouble), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the active curve type table items.
        /// </summary>
        /// <value>
        /// The active curve type table items.
        /// </value>
        public ObservableCollection<CurveTypeTableItemViewModel> ActiveCurveTypeTableItems
        {
            get
            {
                return this.FetchActiveTableItems(this.activeCurveTypeTable);
            }
        }

        /// <summary>
        /// Gets the interpolated points of the active curve type table.
        /// </summary>
        public ObservableCollection<Tuple<double, double>> ActiveCurveTypeTableInterpolatedItems
        {
            get
            {
                return this.activeCurveTypeTableInterpolatedItems;
            }
        }

        /// <summary>
        /// Collects the interpolated values with zaldelin spline.
        /// </summary>
        /// <param name="currentCurveTableItems">The current curve table items.</param>
        public void GetInterpolatedValuesWithZaldeLinSpline(ObservableCollection<CurveTypeTableItemViewModel> currentCurveTableItems)
        {
            // The collection is always cleared first. Over the row limit the chart therefore shows
            // no interpolated curve at all, rather than a stale one.
            this.ActiveCurveTypeTableInterpolatedItems.Clear();
            if (this.IsCurveTableItemsInLimit)
            {
                // Rows are sorted by independent value before spline fitting, because the grid can
                // hold rows in any order.
                var orderedCurveTableData = CreateTuplesListFromActiveCurveTypeTableItems(currentCurveTableItems.OrderBy(item => item.IndependentValue));
                // An empty table produces no interpolated points.
                if (orderedCurveTableData.Count > 0)
                {
                    this.AddValuesFromSplineToActiveCurveTableInterpolatedItemsCollection(orderedCurveTableData);
                }
            }
        }
        
        /// <summary>
        /// Collects the interpolated values with zaldelin spline.
        /// </summary>
        /// <param name="tuples">The data points.</param>
        public void GetInterpolatedValuesWithZaldeLinSpline(List<Tuple<double, double>> tuples)
        {
            this.ActiveCurveTypeTableInterpolatedItems.Clear();

            if (this.IsCurveTableItemsInLimit)
            {
                var orderedCurveTableData = tuples.OrderBy(item => item.Item1);
                this.AddValuesFromSplineToActiveCurveTableInterpolatedItemsCollection(new List<Tuple<double, double>>(orderedCurveTableData));
            }
        }

        /// <summary>
        /// Adds values from spline to active curve table interpolated items collection.
        /// </summary>
        /// <param name="tuples">The tuples.</param>
        private void AddValuesFromSplineToActiveCurveTableInterpolatedItemsCollection(List<Tuple<double, double>> tuples)
        {
            // The sorted points and the fixed argument 50 are passed to
            // InterpolatorHelper.Interpolate. Every result is appended to the bound collection.
            var columns = InterpolatorHelper.Interpolate(tuples, 50);
            foreach (var item in columns)
            {
                this.ActiveCurveTypeTableInterpolatedItems.Add(item);
            }
        }

        /// <summary>
        /// Creates the tuples list from active curve type table items.
        /// </summary>
        /// <param name="currentCurveTableItems">The current curve table items.</param>
        /// <returns>Point list with active curve type table items</returns>
        public static List<Tuple<double, double>> CreateTuplesListFromActiveCurveTypeTableItems(IEnumerable<CurveTypeTableItemViewModel> currentCurveTableItems)
        {
            return currentCurveTableItems.Select(item => new Tuple<double, double>(item.IndependentValue, item.DependentValue)).ToList();
        }

        /// <summary>
        /// Gets a value indicating whether this instance can edit model library.
        /// </summary>
        public bool CanEditModelLibrary
        {
            get
            {
                return this.IsEditable(this.CurveType, true);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the type description.
        /// </summary>
        /// <value>
        /// The type description.
        /// </value>
        public string TypeDescription
        {
            get
            {
                return this.typeDescription;
            }

            set
            {
                this.typeDescription = value;
                this.OnPropertyChanged("TypeDescription");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [model hide checked].
        /// </summary>
        public bool ModelHideChecked
        {
            get
            {
                return this.CurveType.HideLibraryObject;
            }

            set
            {
                this.CurveType.HideLibraryObject = value;
                this.OnPropertyChanged("ModelHideChecked");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is scaled.
        /// </summary>
        public bool Scaled
        {
            get
            {
                return this.CurveType.Scaled;
            }

            set
            {
                this.CurveType.UpdateValueOnServer("Scaled", value);
            }
        }

        /// <summary>
        /// Returns the name of the library this curve type belongs to.
        /// </summary>
        public string LibraryName
        {
            get
            {
                return ExtractInformation.ExtractFields(this.curveType, ExtractInformation.Field.LibraryName);
            }
        }
        #endregion Curves

        #region Independent Variables
        /// <summary>
        /// Gets the unique identifier for name.
        /// </summary>
        public string UniqueIdForName { get; }

        /// <summary>
        /// Gets the type of the curve.
        /// </summary>
        /// <value>
        /// The type of the curve.
        /// </value>
        public ICurveType CurveType { get; }

        /// <summary>
        /// Gets or sets the name of the independent variable.
        /// </summary>
        public string IndependentVariableName
        {
            get
            {
                return this.independentVariableName;
            }
            
            set
            {
                this.SetProperty<string>(ref this.independentVariableName, value);
            }
        }
        #endregion Independent Variables

        #region Dependent Variables
        /// <summary>
        /// Gets or sets the name of the dependent variables.
        /// </summary>
        public string SelectedDependentVariableName
        {
            get
            {
                return this.selectedDependentVariableName;
            }
            
            set
            {
                // Empty values and the current value are ignored. The display units are set before
                // the table is switched, because loading the table converts rows using those
                // units.
                if (!string.IsNullOrEmpty(value) && value != this.selectedDependentVariableName)
                {
                    this.selectedDependentVariableName = value;
                    this.SetSelectedDependentVariableDisplayUnits(value);
                    // Reuses the current curve set name, so switching the variable stays within
                    // the same curve set.
                    this.SetActiveCurveTypeTable(value + "," + this.SelectedCurveSetName);
                    this.SetMinimumAndMaximumValuesForAxesInChart();
                    this.OnPropertyChanged("SelectedDependentVariableName");
                    this.OnPropertyChanged("DependentVariableUnits");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the selected parametric variable.
        /// </summary>
        public string SelectedParametricVariableName
        {
            get
            {
                return this.selectedParametricVariableName;
            }

            set
            {
                if (!string.IsNullOrEmpty(value) && value != this.selectedParametricVariableName)
                {
                    this.selectedParametricVariableName = value;
                    this.OnPropertyChanged("SelectedParametricVariableName");
                }
            }
        }

        /// <summary>
        /// Gets the dependent variable list names.
        /// </summary>
        public List<string> DependentVariableNamesList
        {
            get
            {
                return this.GetDependentVariableListNames();
            }
        }

        /// <summary>
        /// Gets the parametric variable list names.
        /// </summary>
        public List<string> ParametricVariableNamesList
        {
            get
            {
                return this.GetParametricVariableListNames();
            }
        }

        /// <summary>
        /// Gets the dependent variable units.
        /// </summary>
        public List<string> DependentVariableUnits 
        {
            get
            {
                return this.GetDependentVariableUnits(this.selectedDependentVariableName);
            }
        }

        /// <summary>
        /// Gets or sets the selected dependent variable index.
        /// </summary>
        public int SelectedDependentVariableIndex
        {
            get
            {
                return this.selectedDependentVariableIndex;
            }

            set
            {
                this.SetProperty<int>(ref this.selectedDependentVariableIndex, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected parametric variable index.
        /// </summary>
        public int SelectedParametricVariableIndex
        {
            get
            {
                return this.selectedParametricVariableIndex;
            }

            set
            {
                this.SetProperty<int>(ref this.selectedParametricVariableIndex, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected curve set index.
        /// </summary>
        public int SelectedCurveSetIndex
        {
            get
            {
                return this.selectedCurveSetIndex;
            }

            set
            {
                this.SetProperty<int>(ref this.selectedCurveSetIndex, value);
                this.OnPropertyChanged("CurveSetParameterData");
            }
        }

        /// <summary>
        /// Gets or sets the selected dependent variable's display units.
        /// </summary>
        public string SelectedDependentVariableDisplayUnits
        {
            get
            {
                return this.selectedDependentVariableDisplayUnits;
            }

            set
            {
                // The check also updates the combo box visibility as a side effect.
                if (this.CanUpdateDependentVariableUnits(value))
                {
                    this.selectedDependentVariableDisplayUnits = value;
                    // Writing GuiDisplayUnits on the variable raises its change event.
                    // DependentCurveTypeVariablePropertyChanged then converts the table.
                    this.GetSelectedDependentVariableViewModel(this.SelectedDependentVariableName).CurveTypeVariable.GuiDisplayUnits = value;
                    this.OnPropertyChanged("SelectedDependentVariableDisplayUnits");
                }
            }
        }

        /// <summary>
        /// Gets the independent variable units.
        /// </summary>
        public List<string> IndependentVariableUnits
        {
            get
            {
                return this.GetIndependentVariableUnits(this.IndependentVariableName);
            }
        }

        /// <summary>
        /// Gets or sets the selected independent variable's display units.
        /// </summary>
        public string SelectedIndependentVariableDisplayUnits
        {
            get
            {
                return this.selectedIndependentVariableDisplayUnits;
            }

            set
            {
                if (this.CanUpdateIndependentVariableUnits(value))
                {
                    this.selectedIndependentVariableDisplayUnits = value;
                    // Same flow for the independent variable through
                    // IndependentCurveTypeVariablePropertyChanged.
                    this.GetSelectedIndependentVariableViewModel(this.IndependentVariableName).CurveTypeVariable.GuiDisplayUnits = value;
                    this.OnPropertyChanged("SelectedIndependentVariableDisplayUnits");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the independent variable combo box is visible.
        /// </summary>
        public bool IsIndependentVariableComboBoxVisible
        {
            get
            {
                return this.isIndependentVariableComboBoxVisible;
            }

            set
            {
                this.SetProperty<bool>(ref this.isIndependentVariableComboBoxVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dependent variable combo box is visible.
        /// </summary>
        public bool IsDependentVariableComboBoxVisible
        {
            get
            {
                return this.isDependentVariableComboBoxVisible;
            }

            set
            {
                this.SetProperty<bool>(ref this.isDependentVariableComboBoxVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the curve set combo box is visible.
        /// </summary>
        public bool IsCurveSetComboBoxVisible
        {
            get
            {
                return this.isCurveSetComboBoxVisible;
            }

            set
            {
                this.SetProperty<bool>(ref this.isCurveSetComboBoxVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether there is a background image.
        /// </summary>
        public bool IsThereBackgroundImage
        {
            get
            {
                return this.isThereBackgroundImage;
            }

            set
            {
                this.SetProperty<bool>(ref this.isThereBackgroundImage, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the curve editor is in defined curve mode.
        /// </summary>
        public bool IsDefinedCurveMode
        {
            get
            {
                return this.isDefinedCurveMode;
            }

            set
            {
                this.SetProperty<bool>(ref this.isDefinedCurveMode, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the number of curve table rows is within the interpolation limit.
        /// </summary>
        public bool IsCurveTableItemsInLimit
        {
            get
            {
                return this.isCurveTableItemsInLimit;
            }

            private set
            {
                this.SetProperty<bool>(ref this.isCurveTableItemsInLimit, value);
            }
        }
        #endregion Dependent Variables

        #region Curve Sets
        /// <summary>
        /// Gets or sets the name of the curve set.
        /// </summary>
        public string SelectedCurveSetName
        {
            get
            {
                return this.selectedCurveSetName;
            }
            
            set
            {
                // Always refreshes the curve set combo box visibility, even when the value does
                // not change.
                this.CanSelectCurveSet();
                if (!string.Equals(value, this.selectedCurveSetName, StringComparison.Ordinal))
                {
                    // A non-empty name loads its table, keyed together with the current dependent
                    // variable, and recomputes the axes.
                    if (!string.IsNullOrEmpty(value))
                    {
                        this.selectedCurveSetName = value;
                        this.SetActiveCurveTypeTable(this.SelectedDependentVariableName + "," + value);
                        this.SetMinimumAndMaximumValuesForAxesInChart();
                        this.OnPropertyChanged("SelectedCurveSetName");
                    }
                    else if (!this.CurveSets.Any())
                    {
                        this.selectedCurveSetName = value;
                        this.OnPropertyChanged("SelectedCurveSetName");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the curve set list names.
        /// </summary>
        public List<string> CurveSetNamesList
        {
            get
            {
                return this.GetCurveSetListNames();
            }
        }

        /// <summary>
        /// Gets the parameter data of the selected curve set as a comma-separated string for
        /// display on the curve tab.
        /// </summary>
        public string CurveSetParameterData
        {
            get
            {
                // Empty or null curve sets give an empty string. Otherwise SelectedCurveSetIndex
                // must be within range of CurveSets.
                if (this.CurveSets.IsNullOrEmpty())
                {
                    return string.Empty;
                }

                return string.Join(", ",
                    this.CurveSets[this.SelectedCurveSetIndex].Parameters.Select(
                        a => a.Name + " = " + a.Value));
            }
        }
        #endregion Curve Sets

        #region Axis Value Controls

        /// <summary>
        /// Gets or sets the minimum value for the independent variable axis
        /// </summary>
        public double MinimumIndependentVariableValue
        {
            get
            {
                return this.minimumIndependentVariableValue;
            }

            set
            {
                this.SetProperty<double>(ref this.minimumIndependentVariableValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the independent variable axis
        /// </summary>
        public double MaximumIndependentVariableValue
        {
            get
            {
                return this.maximumIndependentVariableValue;
            }

            set
            {
                this.SetProperty<double>(ref this.maximumIndependentVariableValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the dependent variable axis
        /// </summary>
        public double MinimumDependentVariableValue
        {
            get
            {
                return this.minimumDependentVariableValue;
            }

            set
            {
                this.SetProperty<double>(ref this.minimumDependentVariableValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the dependent variable axis
        /// </summary>
        public double MaximumDependentVariableValue
        {
            get
            {
                return this.maximumDependentVariableValue;
            }

            set
            {
                this.SetProperty<double>(ref this.maximumDependentVariableValue, value);
            }
        }
        #endregion Axis Value Controls

        #region Clipping Rectangle/X and Y Transformations

        /// <summary>
        /// Gets or sets the minimum value for the independent variable axis
        /// </summary>
        public string ClipRectangleMinX
        {
            get
            {
                return this.clipRectangleMinX;
            }

            set
            {
                // The value is in display units. A parsable value becomes the axis minimum at
                // once. An empty value makes the axis fall back to the data table.
                var updateAxisscale = this.CanUpdateAutomaticAxisScale(value, "xMin");
                if (updateAxisscale.Item1)
                {
                    this.MinimumIndependentVariableValue = updateAxisscale.Item2;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    // Text that does not parse is not sent to the table either.
                    return;
                }

                // The table receives the value converted to internal units, and null when it is
                // empty. The cached display field is updated later by
                // ActiveCurveTypeTableOnPropertyChanged.
                this.activeCurveTypeTable.ClipRectangleMinX = this.ConvertClipRectangleXvalueToInternalUnits(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the independent variable axis
        /// </summary>
        public string ClipRectangleMaxX
        {
            get
            {
                return this.clipRectangleMaxX;
            }

            set
            {
                // Same flow for the x maximum: update the axis from the typed value, then store
                // the value in internal units.
                var updateAxisscale = this.CanUpdateAutomaticAxisScale(value, "xMax");
                if (updateAxisscale.Item1)
                {
                    this.MaximumIndependentVariableValue = updateAxisscale.Item2;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    return;
                }

                this.activeCurveTypeTable.ClipRectangleMaxX = this.ConvertClipRectangleXvalueToInternalUnits(value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the dependent variable axis
        /// </summary>
        public string ClipRectangleMinY
        {
            get
            {
                return this.clipRectangleMinY;
            }

            set
            {
                // Same flow for the y minimum, using the dependent-variable conversion.
                var updateAxisscale = this.CanUpdateAutomaticAxisScale(value, "yMin");
                if (updateAxisscale.Item1)
                {
                    this.MinimumDependentVariableValue = updateAxisscale.Item2;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    return;
                }

                this.activeCurveTypeTable.ClipRectangleMinY = this.ConvertClipRectangleYValueToInternalUnits(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the dependent variable axis
        /// </summary>
        public string ClipRectangleMaxY
        {
            get
            {
                return this.clipRectangleMaxY;
            }

            set
            {
                // Same flow for the y maximum, using the dependent-variable conversion.
                var updateAxisscale = this.CanUpdateAutomaticAxisScale(value, "yMax");
                if (updateAxisscale.Item1)
                {
                    this.MaximumDependentVariableValue = updateAxisscale.Item2;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    return;
                }

                this.activeCurveTypeTable.ClipRectangleMaxY = this.ConvertClipRectangleYValueToInternalUnits(value);
            }
        }

        /// <summary>
        /// Converts the clip rectangle y value to internal units.
        /// </summary>
        /// <param name="value">The value.</param>
        private string ConvertClipRectangleYValueToInternalUnits(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var convertTodouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Convert.ToString(this.ConvertDependentValueToInternalUnits(convertTodouble), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the clip rectangle xvalue to internal units.
        /// </summary>
        /// <param name="value">The value.</param>
        private string ConvertClipRectangleXvalueToInternalUnits(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var convertTodouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Convert.ToString(this.ConvertIndependentValueToInternalUnits(convertTodouble), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Determines whether this instance [can update automatic axis scale] the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="axisValues">The axis values.</param>
        private Tuple<bool, double> CanUpdateAutomaticAxisScale(string value, string axisValues)
        {
            double convertedValue;

            // An empty value recomputes that axis limit from the data table, including its margin,
            // and reports false so the caller leaves the axis alone.
            if (string.IsNullOrEmpty(value))
            {
                switch (axisValues)
                {
                    case "xMin":
                        this.UpdatexMinFromDataTable();
                        break;
                    case "xMax":
                        this.UpdatexMaxFromDataTable();
                        break;
                    case "yMin":
                        this.UpdateyMinFromDataTable();
                        break;
                    case "yMax":
                        this.UpdateyMaxFromDataTable();
                        break;
                }

                return new Tuple<bool, double>(false, double.NaN);
            }

            // Text that does not parse reports false, so the axis keeps its current limit. The
            // text is read in the invariant culture the boxes show and the table stores.
            if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertedValue))
            {
                return new Tuple<bool, double>(false, double.NaN);
            }

            return new Tuple<bool, double>(true, convertedValue);
        }

        /// <summary>
        /// Gets or sets the clip rectangle location x.
        /// </summary>
        public string ClipRectangleLocationX
        {
            get
            {
                return this.clipRectangleLocationX;
            }

            set
            {
                // Only changed values are sent to the table. The cached field itself is updated
                // through the table's PropertyChanged event.
                if (this.clipRectangleLocationX != value)
                {
                    this.activeCurveTypeTable.ClipRectangleLocationX = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the clip rectangle location y.
        /// </summary>
        public string ClipRectangleLocationY
        {
            get
            {
                return this.clipRectangleLocationY;
            }

            set
            {
                if (this.clipRectangleLocationY != value)
                {
                    this.activeCurveTypeTable.ClipRectangleLocationY = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the clip rectangle width.
        /// </summary>
        public string ClipRectangleWidth
        {
            get
            {
                return this.clipRectangleWidth;
            }

            set
            {
                if (this.clipRectangleWidth != value)
                {
                    this.activeCurveTypeTable.ClipRectangleWidth = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the clip rectangle height.
        /// </summary>
        public string ClipRectangleHeight
        {
            get
            {
                return this.clipRectangleHeight;
            }

            set
            {
                if (this.clipRectangleHeight != value)
                {
                    this.activeCurveTypeTable.ClipRectangleHeight = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale transform x.
        /// </summary>
        public double ScaleTransformX
        {
            get
            {
                return this.scaleTransformX;
            }

            set
            {
                this.SetProperty<double>(ref this.scaleTransformX, value);
            }
        }

        /// <summary>
        /// Gets or sets the scale transform y.
        /// </summary>
        public double ScaleTransformY
        {
            get
            {
                return this.scaleTransformY;
            }

            set
            {
                this.SetProperty<double>(ref this.scaleTransformY, value);
            }
        }

        /// <summary>
        /// Gets or sets the translate transform x.
        /// </summary>
        public double TranslateTransformX
        {
            get
            {
                return this.translateTransformX;
            }

            set
            {
                this.SetProperty<double>(ref this.translateTransformX, value);
            }
        }

        /// <summary>
        /// Gets or sets the translate transform y.
        /// </summary>
        public double TranslateTransformY
        {
            get
            {
                return this.translateTransformY;
            }

            set
            {
                this.SetProperty<double>(ref this.translateTransformY, value);
            }
        }
        #endregion Clipping Rectangle/X and Y Transformations

        #region Private & Helper Functions

        /// <summary>
        /// Fetches the active table items.
        /// </summary>
        /// <returns>CurveTypeItems</returns>
        private ObservableCollection<CurveTypeTableItemViewModel> FetchActiveTableItems(CurveTypeTable activeTable)
        {
            if (activeTable == null)
            {
                return null;
            }

            if (activeTable.CurveTableItems.Count == 0)
            {
                return this.CurveTypeTableItems;
            }

            // When every row of the data source already matches the table within Tolerance, the
            // existing rows are returned untouched. This avoids rebuilding the grid, and
            // reconverting units, each time the binding reads ActiveCurveTypeTableItems.
            var totalMatchedItems = this.CheckIfTableDataSourceAlreadySet(activeTable);
            // A count of 0 always forces a rebuild, even when both sides are empty. The empty case
            // was already returned above.
            if ((totalMatchedItems > 0) && (totalMatchedItems == this.CurveTypeTableItems.Count))
            {
                return this.CurveTypeTableItems;
            }

            // Raised before the rows are rebuilt so that the image and the clip limits bound to
            // the view refresh for the newly active table.
            this.OnPropertyChanged("CurveBackgroundImage");
            this.OnPropertyChanged("ClipRectangleMinX");
            this.OnPropertyChanged("ClipRectangleMaxX");
            this.OnPropertyChanged("ClipRectangleMinY");
            this.OnPropertyChanged("ClipRectangleMaxY");
            this.CurveTypeTableItems.Clear();

            // Rows are first loaded with the table's raw values, which are in internal units. The
            // unit conversion below then overwrites them with display values.
            foreach (var item in activeTable.CurveTableItems)
            {
                this.CurveTypeTableItems.Add(new CurveTypeTableItemViewModel(this.ActiveCurveTypeTable)
                {
                    IndependentValue = item.Item1,
                    DependentValue = item.Item2
                });
            }

            // The limit must be set before interpolation, because
            // GetInterpolatedValuesWithZaldeLinSpline skips the spline when the row count is over
            // MaxPointsInterpolationSupported.
            this.IsCurveTableItemsInLimit = this.GetIsCurveTableItemsInLimit();

            // Conversion runs only when the display unit differs from the internal unit. When both
            // units match, the raw values loaded above are already correct.
            if (this.CanChangeDependentVariableUnits())
            {
                this.ChangeCurveTypeTableUnits(this.SelectedDependentVariableDisplayUnits, true);
            }

            if (this.CanChangeIndependentVariableUnits())
            {
                this.ChangeCurveTypeTableUnits(this.SelectedIndependentVariableDisplayUnits, false);
            }

            // Interpolation comes last, so that the spline is built from display-unit values.
            this.GetInterpolatedValuesWithZaldeLinSpline(this.CurveTypeTableItems);
            return this.CurveTypeTableItems;
        }

        /// <summary>
        /// Gets whether curve table items is in limit or not.
        /// </summary>
        /// <returns>Whether curve table items is in limit or not.</returns>
        private bool GetIsCurveTableItemsInLimit()
        {
            // The limit is inclusive: 200 rows still interpolate and 201 rows do not.
            return this.CurveTypeTableItems.Count <= MaxPointsInterpolationSupported;
        }

        /// <summary>
        /// Determines whether this instance [can change independent variable units].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can change independent variable units]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanChangeIndependentVariableUnits()
        {
            return this.SelectedIndependentVariableDisplayUnits != null &&
                   !this.SelectedIndependentVariableDisplayUnits.Equals(this.SelectedIndependentVariableInternalUnit, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines whether this instance [can change dependent variable units].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can change dependent variable units]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanChangeDependentVariableUnits()
        {
            return this.SelectedDependentVariableDisplayUnits != null &&
                   !this.SelectedDependentVariableDisplayUnits.Equals(this.SelectedDependentVariableInternalUnit, StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks if data of table is already loaded in data source.
        /// </summary>
        /// <param name="activeCurveTable">The active curve table.</param>
        /// <returns>The number of rows of the data source that match the table.</returns>
        private int CheckIfTableDataSourceAlreadySet(CurveTypeTable activeCurveTable)
        {
            // A difference in row count means the data source is stale, so 0 is returned and the
            // caller rebuilds the rows.
            if (this.CurveTypeTableItems.Count != activeCurveTable.CurveTableItems.Count)
            {
                return 0;
            }

            var matchedItemCounter = 0;

            for (var index = 0; index < this.CurveTypeTableItems.Count; index++)
            {
                var independentValue = this.CurveTypeTableItems[index].IndependentValue;
                // Grid values are in display units. They are converted back to internal units so
                // they can be compared with the table, which stores internal values.
                var convertedIndependentValue = this.ConvertIndependentValueToInternalUnits(independentValue);
                var dependentValue = this.CurveTypeTableItems[index].DependentValue;
                var convertedDependentValue = this.ConvertDependentValueToInternalUnits(dependentValue);
                // Tolerance (1e-6) absorbs round-trip conversion error. For example, a stored
                // 100.0 that comes back as 100.0000000004 still counts as a match.
                if ((Math.Abs(activeCurveTable.CurveTableItems[index].Item1 - convertedIndependentValue) < Tolerance) &&
                    (Math.Abs(activeCurveTable.CurveTableItems[index].Item2 - convertedDependentValue) < Tolerance))
                {
                    matchedItemCounter++;
                }
            }

            return matchedItemCounter;
        }

        /// <summary>
        /// Converts the dependent value to internal units.
        /// </summary>
        /// <param name="v2">The v2.</param>
        public double ConvertDependentValueToInternalUnits(double v2)
        {
            // UomConverter().Convert takes the target unit first and the source unit second. This
            // call goes from display units to internal units.
            return this.ActiveCurveTypeTable.UomConverter().Convert(
                                                  this.SelectedDependentVariableInternalUnit,
                                                  this.SelectedDependentVariableDisplayUnits,
                                                  this.SelectedDependentVariableType,
                                                  v2);
        }

        /// <summary>
        /// Converts the independent value to internal units.
        /// </summary>
        /// <param name="v1">The v1.</param>
        public double ConvertIndependentValueToInternalUnits(double v1)
        {
            // Same argument order as the dependent case: target (internal), source (display),
            // variable type, value.
            return this.ActiveCurveTypeTable.UomConverter().Convert(
                                                  this.SelectedIndependentVariableInternalUnit,
                                                  this.SelectedIndependentVariableDisplayUnits,
                                                  this.SelectedIndependentVariableType,
                                                  v1);
        }

        /// <summary>
        /// Sets the active curve type table by curve set name.
        /// </summary>
        /// <param name="activeCurveTypeTableName">Name of the active curve type table.</param>
        private void SetActiveCurveTypeTable(string activeCurveTypeTableName)
        {
            // Handlers are detached from the outgoing table before the switch. Otherwise events
            // from a table that is no longer shown would keep updating this view model's rows and
            // clip values.
            this.RemoveFormerActiveCurveTypeTableHandlers();

            // The key has the form "dependentName,curveSetName". Callers always build it with
            // exactly one comma, so token 1 exists even when the curve set part is empty.
            var curveTableNameTokens = activeCurveTypeTableName.Split(',');
            // With no curve set name, the first table for the dependent variable is used. This is
            // the case for a curve type that has no curve sets.
            if (curveTableNameTokens[1].IsNullOrEmpty())
            {
                this.ActiveCurveTypeTable = this.CurveType.CurveTables.FirstOrDefault(tb => tb.DependentVariableName == curveTableNameTokens[0]);
            }
            else
            {
                this.ActiveCurveTypeTable = this.CurveType.CurveTables.FirstOrDefault(tb =>
                                            tb.DependentVariableName == curveTableNameTokens[0]
                                        &&  tb.CurveSetName == curveTableNameTokens[1]);
            }

            // The combo box indexes follow the selected names. IndexOf gives -1 when the name is
            // not in the list.
            this.SelectedDependentVariableIndex = this.DependentVariableNamesList.IndexOf(curveTableNameTokens[0]);
            
            var curveSetIndex = this.CurveSetNamesList.IndexOf(curveTableNameTokens[1]);

            // Falls back to index 0 when there is no curve set name or the name is not found.
            // CurveSetParameterData indexes CurveSets with this value, so it must never stay at
            // -1.
            this.SelectedCurveSetIndex = !curveTableNameTokens[1].IsNullOrEmpty() && curveSetIndex > -1 ? curveSetIndex : 0;

            // Attached only after ActiveCurveTypeTable has been replaced, so the handlers listen
            // to the new table.
            this.AddActiveCurveTypeTableHandlers();
            // The clip fields are copied before the transforms are computed, because
            // UpdateTransformationsAppliedToClippedPicture reads them through the properties.
            this.UpdateClipRectangleLocationAndDimensions();
            this.UpdateTransformationsAppliedToClippedPicture();
        }

        /// <summary>
        /// Updates the transformations applied to clipped picture.
        /// </summary>
        private void UpdateTransformationsAppliedToClippedPicture()
        {
            // The values are parsed in the invariant culture the clip rectangle is stored in. A
            // location that fails to parse becomes 0, so the picture is then not shifted on that
            // axis.
            double translateValueX;
            Double.TryParse(this.ClipRectangleLocationX, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out translateValueX);

            double translateValueY;
            Double.TryParse(this.ClipRectangleLocationY, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out translateValueY);

            // Negated so that the clip rectangle's top-left corner moves to the plot origin.
            this.TranslateTransformX = -translateValueX;
            this.TranslateTransformY = -translateValueY;

            double clipRectangleWidth;
            Double.TryParse(this.ClipRectangleWidth, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out clipRectangleWidth);

            double clipRectangleHeight;
            Double.TryParse(this.ClipRectangleHeight, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out clipRectangleHeight);

            // The clipped region is scaled to fill the plot area. For example, a width of 341
            // gives 682 / 341 = 2.0. A width that is zero or unparsable leaves the previous scale
            // in place.
            if (clipRectangleWidth > 0)
            {
                this.ScaleTransformX = CurveEditorViewModel.PlotAreaWidth / clipRectangleWidth;
            }

            if (clipRectangleHeight > 0)
            {
                // PlotAreaHeight / height. For example, a height of 409.183 gives a scale of 1.0.
                this.ScaleTransformY = CurveEditorViewModel.PlotAreaHeight / clipRectangleHeight;
            }
        }

        /// <summary>
        /// Updates the clip rectangle location and dimensions.
        /// </summary>
        private void UpdateClipRectangleLocationAndDimensions()
        {
            // The backing fields are written directly because the public setters send values to
            // the table. Only the change notifications are needed here.
            this.clipRectangleLocationX = this.activeCurveTypeTable.ClipRectangleLocationX;
            this.clipRectangleLocationY = this.activeCurveTypeTable.ClipRectangleLocationY;
            this.clipRectangleWidth = this.activeCurveTypeTable.ClipRectangleWidth;
            this.clipRectangleHeight = this.activeCurveTypeTable.ClipRectangleHeight;
            this.OnPropertyChanged("ClipRectangleLocationX");
            this.OnPropertyChanged("ClipRectangleLocationY");
            this.OnPropertyChanged("ClipRectangleWidth");
            this.OnPropertyChanged("ClipRectangleHeight");

            // These are copied as stored, in internal units. The Update*AxisValue methods later
            // replace them with display-unit strings when an image is present.
            this.clipRectangleMaxY = this.activeCurveTypeTable.ClipRectangleMaxY;
            this.clipRectangleMinY = this.activeCurveTypeTable.ClipRectangleMinY;
            this.clipRectangleMaxX = this.activeCurveTypeTable.ClipRectangleMaxX;
            this.clipRectangleMinX = this.activeCurveTypeTable.ClipRectangleMinX;
            this.OnPropertyChanged("ClipRectangleMaxY");
            this.OnPropertyChanged("ClipRectangleMinY");
            this.OnPropertyChanged("ClipRectangleMaxX");
            this.OnPropertyChanged("ClipRectangleMinX");
        }

        /// <summary>
        /// Sets the default number of rows in active table.
        /// </summary>
        private void SetDefaultNumberOfRowsInActiveTable()
        {
            if (this.ActiveCurveTypeTable == null)
            {
                return;
            }

            if (this.ActiveCurveTypeTable.CurveTableItems.Count != 0)
            {
                return;
            }

            // A newly selected table with no rows gets one (0, 0) row, created on the server. The
            // grid is cleared here, and the row arrives back through
            // CurveTableItemsCollectionChanged.
            var rows = new List<Tuple<double, double>>();

            this.CurveTypeTableItems.Clear();
            this.IsCurveTableItemsInLimit = this.GetIsCurveTableItemsInLimit();
            // The row count is fixed at one.
            const int DefaultRows = 1;
            for (var index = 0; index < DefaultRows; index++)
            {
                rows.Add(new Tuple<double, double>(0.0, 0.0));
            }

            this.activeCurveTypeTable.AddNewCurveTableRowsToCurveTableInServer(rows);
        }

        /// <summary>
        /// Changes the curve type table units.
        /// </summary>
        /// <param name="newUnits">The new units.</param>
        /// <param name="isDependentVariable">Whether variable is dependent or independent variable</param>
        private void ChangeCurveTypeTableUnits(string newUnits, bool isDependentVariable)
        {
            // The variable is found by name. A name that matches no view model gives null, and the
            // next line then throws.
            var variableViewModel = isDependentVariable ? this.GetSelectedDependentVariableViewModel(this.SelectedDependentVariableName) : this.GetSelectedIndependentVariableViewModel(this.independentVariableName);

            var variableType = variableViewModel.CurveTypeVariable.ServerVarType;

            var internalUnit = variableViewModel.CurveTypeVariable.InternalUnit;

            this.ConvertDependentOrIndependentVariableFromInternalUnitsToUserUnits(isDependentVariable, newUnits, internalUnit, variableType);
            // The axes are recomputed because every value of one coordinate has just changed
            // scale.
            this.SetMinimumAndMaximumValuesForAxesInChart();
        }

        /// <summary>
        /// Convert or dependent or independent variable from internal units to user units.
        /// </summary>
        /// <param name="isDependentVariable">if set to <c>true</c> is dependent variable.</param>
        /// <param name="newUnits">Units of the new.</param>
        /// <param name="internalUnit">The internal unit.</param>
        /// <param name="variableType">Type of the variable.</param>
        private void ConvertDependentOrIndependentVariableFromInternalUnitsToUserUnits(Boolean isDependentVariable, string newUnits, string internalUnit, string variableType)
        {
            // Table rows and grid rows are paired by position. Grid rows beyond the table's count
            // are left as they are.
            var itemIndex = -1;
            foreach (var currentItem in this.CurveTypeTableItems)
            {
                itemIndex++;
                if (currentItem.ActiveCurveTypeTable.CurveTableItems.Count > itemIndex)
                {
                    // The conversion always starts from the table's stored internal value and not
                    // from the grid value. This way repeated unit changes do not compound
                    // rounding.
                    var originalValue = isDependentVariable ? currentItem.ActiveCurveTypeTable.CurveTableItems[itemIndex].Item2 :
                                                              currentItem.ActiveCurveTypeTable.CurveTableItems[itemIndex].Item1;

                    var convertValue = this.ActiveCurveTypeTable.UomConverter().Convert(
                                                           newUnits,
                                                           internalUnit,
                                                           variableType,
                                                           originalValue);

                    if (isDependentVariable)
                    {
                        currentItem.DependentValue = convertValue;
                    }
                    else
                    {
                        currentItem.IndependentValue = convertValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the dependent variable list names.
        /// </summary>
        private List<string> GetDependentVariableListNames()
        {
            return this.CurveDependentVariables.Select(variable => variable.CurveTypeVariable.Name).ToList();
        }

        /// <summary>
        /// Gets the parametric variable list names.
        /// </summary>
        private List<string> GetParametricVariableListNames()
        {
            return this.CurveParametricVariables.Select(variable => variable.CurveTypeVariable.Name).ToList();
        }

        /// <summary>
        /// Gets the curve set list names.
        /// </summary>
        private List<string> GetCurveSetListNames()
        {
            return this.CurveSets.Select(curveSet => curveSet.CurveSet.Name).ToList();
        }

        /// <summary>
        /// Determines whether this instance [can update dependent variable units] the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can update dependent variable units] the specified value; otherwise, <c>false</c>.
        /// </returns>
        private bool CanUpdateDependentVariableUnits(string value)
        {
            this.IsDependentVariableComboBoxVisible = !string.IsNullOrEmpty(value);
            // null is rejected, but an empty string is accepted when it differs from the current
            // value. An empty value still hides the combo box.
            return value != null && this.selectedDependentVariableDisplayUnits != value;
        }

        /// <summary>
        /// Determines whether this instance [can update independent variable units] the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can update independent variable units] the specified value; otherwise, <c>false</c>.
        /// </returns>
        private bool CanUpdateIndependentVariableUnits(string value)
        {
            this.IsIndependentVariableComboBoxVisible = !string.IsNullOrEmpty(value);
            // Same rule as the dependent case: null is rejected, an empty string can pass and
            // hides the combo box.
            return value != null && this.selectedIndependentVariableDisplayUnits != value;
        }

        /// <summary>
        /// Determines whether this instance [can select curve set].
        /// </summary>
        private void CanSelectCurveSet()
        {
            this.IsCurveSetComboBoxVisible = !this.CurveSets.IsNullOrEmpty();
        }

        /// <summary>
        /// Gets the dependent variable units.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>Dependent Variable units of measure</returns>
        private List<string> GetDependentVariableUnits(string variableName)
        {
            var viewModel = this.GetSelectedDependentVariableViewModel(variableName);

            return viewModel == null ? null :
                   SimCentral.Client.DataServices.DataModel.CurveType.GetCurveTypeVariableUnits(viewModel.CurveTypeVariable);
        }

        /// <summary>
        /// Gets the selected dependent variable view model.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>Dependent variable view models</returns>
        private CurveEditorVariableViewModel GetSelectedDependentVariableViewModel(string variableName)
        {
            // Ordinal, case-sensitive match. This throws if any view model has a null Name.
            return this.CurveDependentVariables.FirstOrDefault(dv => dv.Name.Equals(variableName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Gets the selected independent variable view model.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>Independent variable view models</returns>
        private CurveEditorVariableViewModel GetSelectedIndependentVariableViewModel(string variableName)
        {
            return this.CurveIndependentVariables.FirstOrDefault(
                dv => dv.Name.Equals(variableName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Gets the independent variable units.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>Independent variable units of measure</returns>
        private List<string> GetIndependentVariableUnits(string variableName)
        {
            var viewModel = this.GetSelectedIndependentVariableViewModel(variableName);

            return viewModel == null ? null : SimCentral.Client.DataServices.DataModel.CurveType.GetCurveTypeVariableUnits(viewModel.CurveTypeVariable);
        }

        /// <summary>
        /// Sets the selected dependent variable's display units.
        /// </summary>
        /// <param name="dependentVariableName">Dependent variable's name.</param>
        private void SetSelectedDependentVariableDisplayUnits(string dependentVariableName)
        {
            var dependentVariableViewModel = this.CurveDependentVariables.FirstOrDefault(v => v.Name == dependentVariableName);

            if (dependentVariableViewModel != null)
            {
                this.SelectedDependentVariableDisplayUnits = dependentVariableViewModel.Variable.GuiDisplayUnits;
            }
        }

        /// <summary>
        /// Sets the selected independent variable's display units.
        /// </summary>
        /// <param name="independentVarName">Independent variable's name.</param>
        private void SetSelectedIndependentVariableDisplayUnits(string independentVarName)
        {
            var independentVariableViewModel = this.CurveIndependentVariables.FirstOrDefault(v => v.Name == independentVarName);

            if (independentVariableViewModel != null)
            {
                this.SelectedIndependentVariableDisplayUnits = independentVariableViewModel.Variable.GuiDisplayUnits;
            }
        }

        /// <summary>
        /// Sets the default values for the selected dependent variable name, curve set name, independent variable name and their
        /// respective display units.
        /// </summary>
        private void SetCurveTableDefaults()
        {
            // Defaults are written to the backing fields so that the property setters do not
            // switch tables one step at a time. The table is switched once, below.
            if (string.IsNullOrEmpty(this.selectedDependentVariableName) &&
                this.CurveDependentVariables.Count > 0)
            {
                this.selectedDependentVariableName = this.CurveDependentVariables[0].Name;
            }

            if (string.IsNullOrEmpty(this.selectedCurveSetName) &&
                this.CurveType.CurveSets.Count > 0)
            {
                this.selectedCurveSetName = this.CurveType.CurveSets[0].Name;
            }

            if (string.IsNullOrEmpty(this.independentVariableName) &&
                this.CurveIndependentVariables.Count > 0)
            {
                this.independentVariableName = this.CurveIndependentVariables[0].Name;
            }

            var defaultVariableAndCurveSetName = string.Join(
                ",",
                new string[] {
                             this.selectedDependentVariableName,
                             this.selectedCurveSetName });

            // A key of "," means neither a dependent variable nor a curve set exists, so there is
            // no table to select.
            if (defaultVariableAndCurveSetName != ",")
            {
                this.SetActiveCurveTypeTable(defaultVariableAndCurveSetName);
                this.SetMinimumAndMaximumValuesForAxesInChart();
            }

            // The default units come from the first variables. They are set after the table switch
            // and are again field writes that bypass the setters.
            this.SetCurveTableDefaultUnits();
        }

        /// <summary>
        /// Sets the curve table's default units.
        /// </summary>
        private void SetCurveTableDefaultUnits()
        {
            if (this.CurveDependentVariables.Count > 0)
            {
                this.selectedDependentVariableDisplayUnits = this.CurveDependentVariables[0].CurveTypeVariable.GuiDisplayUnits;
            }

            if (this.CurveIndependentVariables.Count > 0)
            {
                this.selectedIndependentVariableDisplayUnits = this.CurveIndependentVariables[0].CurveTypeVariable.GuiDisplayUnits;
            }
        }

        /// <summary>
        /// Applies the margin value to minimum value.
        /// </summary>
        /// <param name="originalMinimumValue">The original minimum value.</param>
        /// <param name="f1">The factor applied to a negative value.</param>
        /// <param name="f2">The factor applied to a non-negative value.</param>
        private static double ApplyMarginValueToMinimumValue(double originalMinimumValue, double f1, double f2)
        {
            // A negative minimum is multiplied by f1 and a non-negative one by f2. With f1 = 1.1
            // and f2 = 0.9 the limit always moves down: -10 becomes -11 and 10 becomes 9. A
            // minimum of 0 stays 0.
            if (originalMinimumValue < 0)
            {
                return originalMinimumValue * f1;
            }

            return originalMinimumValue * f2;
        }

        /// <summary>
        /// Applies the margin value to maximum value.
        /// </summary>
        /// <param name="originalMaximumValue">The original maximum value.</param>
        /// <param name="f1">The factor applied to a negative value.</param>
        /// <param name="f2">The factor applied to a non-negative value.</param>
        private static double ApplyMarginValueToMaximumValue(double originalMaximumValue, double f1, double f2)
        {
            // The mirror rule for the maximum. With f1 = 0.9 and f2 = 1.1 the limit always moves
            // up: 10 becomes 11 and -10 becomes -9. A maximum of 0 stays 0.
            if (originalMaximumValue < 0)
            {
                return originalMaximumValue * f1;
            }

            return originalMaximumValue * f2;
        }

        /// <summary>
        /// Sets the minimum and maximum values for axes in chart.
        /// </summary>
        public void SetMinimumAndMaximumValuesForAxesInChart()
        {
            // With no rows the axis limits keep their previous values. The degenerate-range checks
            // below still apply to them.
            if (this.CurveTypeTableItems.Count > 0)
            {
                // This only ever sets the flag to true. Clearing it happens in
                // GetBitmapImageFromBytes when the image bytes are null.
                if (this.IsBackGroundImageAvailable())
                {
                    this.IsThereBackgroundImage = true;
                }

                this.UpdateMinimumIndependentVariableAxisValue();
                this.UpdateMaximumIndependentVariableAxisValue();
                this.UpdateMinimumDependentVariableAxisValue();
                this.UpdateMaximumDependentVariableAxisValue();
                // The spline is recomputed after the axes are updated, so the curve and the axes
                // describe the same rows.
                this.GetInterpolatedValuesWithZaldeLinSpline(this.CurveTypeTableItems);
            }

            // A zero-width range is widened by 1 so the chart axis stays valid. For example, the
            // single default row (0, 0) gives an x range of 0 to 1 and a y range of 0 to 1.
            if (Math.Abs(this.MinimumIndependentVariableValue - this.MaximumIndependentVariableValue) < Tolerance)
            {
                this.MaximumIndependentVariableValue = this.MinimumIndependentVariableValue + 1;
            }

            if (Math.Abs(this.MinimumDependentVariableValue - this.MaximumDependentVariableValue) < Tolerance)
            {
                this.MaximumDependentVariableValue = this.MinimumDependentVariableValue + 1;
            }
        }

        /// <summary>
        /// Updates the maximum dependent variable axis value.
        /// </summary>
        private void UpdateMaximumDependentVariableAxisValue()
        {
            // The axis follows the data table unless a background image exists and a clip limit is
            // set. In that case the stored clip limit, which is in internal units, is converted to
            // display units and used as the axis limit.
            if (string.IsNullOrEmpty(this.ClipRectangleMaxY) || !this.IsThereBackgroundImage)
            {
                this.UpdateyMaxFromDataTable();
                return;
            }

            double convertTodouble;
            // The table's stored string is parsed, not the cached display string, because the
            // stored value is in internal units, in the invariant culture the table stores it in.
            // When the parse fails the value is 0.
            double.TryParse(this.activeCurveTypeTable.ClipRectangleMaxY, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertTodouble);
            this.MaximumDependentVariableValue = this.ConvertDependentValueToDisplayUnits(convertTodouble);
            // The cached display string is rewritten directly and the property change is raised.
            // Going through the ClipRectangleMaxY setter would send the value back to the table.
            this.clipRectangleMaxY = Convert.ToString(this.MaximumDependentVariableValue, CultureInfo.InvariantCulture);
            this.OnPropertyChanged("ClipRectangleMaxY");
        }

        /// <summary>
        /// Updates the minimum dependent variable axis value.
        /// </summary>
        private void UpdateMinimumDependentVariableAxisValue()
        {
            // Same rule as the maximum: data-driven unless an image and a clip minimum are both
            // present.
            if (string.IsNullOrEmpty(this.ClipRectangleMinY) || !this.IsThereBackgroundImage)
            {
                this.UpdateyMinFromDataTable();
                return;
            }

            double convertTodouble;
            double.TryParse(this.activeCurveTypeTable.ClipRectangleMinY, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertTodouble);
            this.MinimumDependentVariableValue = this.ConvertDependentValueToDisplayUnits(convertTodouble);
            this.clipRectangleMinY = Convert.ToString(this.MinimumDependentVariableValue, CultureInfo.InvariantCulture);
            this.OnPropertyChanged("ClipRectangleMinY");
        }

        /// <summary>
        /// Updates the maximum independent variable axis value.
        /// </summary>
        private void UpdateMaximumIndependentVariableAxisValue()
        {
            // Same rule for the independent axis maximum.
            if (string.IsNullOrEmpty(this.ClipRectangleMaxX) || !this.IsThereBackgroundImage)
            {
                this.UpdatexMaxFromDataTable();
                return;
            }

            double convertTodouble;
            double.TryParse(this.activeCurveTypeTable.ClipRectangleMaxX, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertTodouble);
            this.MaximumIndependentVariableValue = this.ConvertIndependentValueToDisplayUnits(convertTodouble);
            this.clipRectangleMaxX = Convert.ToString(this.MaximumIndependentVariableValue, CultureInfo.InvariantCulture);
            this.OnPropertyChanged("ClipRectangleMaxX");
        }

        /// <summary>
        /// Updates the minimum independent variable axis value.
        /// </summary>
        private void UpdateMinimumIndependentVariableAxisValue()
        {
            // Same rule for the independent axis minimum.
            if (string.IsNullOrEmpty(this.ClipRectangleMinX) || !this.IsThereBackgroundImage)
            {
                this.UpdatexMinFromDataTable();
                return;
            }

            double convertTodouble;
            double.TryParse(this.activeCurveTypeTable.ClipRectangleMinX, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertTodouble);
            this.MinimumIndependentVariableValue = this.ConvertIndependentValueToDisplayUnits(convertTodouble);
            this.clipRectangleMinX = Convert.ToString(this.MinimumIndependentVariableValue, CultureInfo.InvariantCulture);
            this.OnPropertyChanged("ClipRectangleMinX");
        }

        /// <summary>
        /// Determines whether background image is available.
        /// </summary>
        /// <returns> whether background image is available or not.</returns>
        private bool IsBackGroundImageAvailable()
        {
            return this.activeCurveTypeTable.CurveBackgroundImage != null;
        }

        /// <summary>
        /// Updates the xmin from data table.
        /// </summary>
        private void UpdatexMinFromDataTable()
        {
            // The margin factors are passed crosswise (MarginForMaxX first) because the first
            // factor applies to negative values. Min() throws on an empty sequence, so this needs
            // at least one row.
            var calculatedMinimumValue = ApplyMarginValueToMinimumValue(
                       this.CurveTypeTableItems.Select(
                           row => row.IndependentValue).Min(),
                       MarginForMaxX,
                       MarginForMinX);

            this.MinimumIndependentVariableValue = calculatedMinimumValue;
        }

        /// <summary>
        /// Updates the xmax from data table.
        /// </summary>
        private void UpdatexMaxFromDataTable()
        {
            // The first factor, MarginForMinX, applies when the maximum is negative. This pulls a
            // negative maximum toward zero.
            var calculatedMaximumValue = ApplyMarginValueToMaximumValue(
                          this.CurveTypeTableItems.Select(
                              row => row.IndependentValue).Max(),
                          MarginForMinX,
                          MarginForMaxX);

            this.MaximumIndependentVariableValue = calculatedMaximumValue;
        }

        /// <summary>
        /// Updates the ymin from data table.
        /// </summary>
        private void UpdateyMinFromDataTable()
        {
            // Same crosswise use of the factors for the dependent axis. At least one row is
            // required.
            var calculatedMinimumValue = ApplyMarginValueToMinimumValue(
                       this.CurveTypeTableItems.Select(
                           row => row.DependentValue).Min(),
                       MarginForMaxY,
                       MarginForMinY);

            this.MinimumDependentVariableValue = calculatedMinimumValue;
        }

        /// <summary>
        /// Updates the ymax from data table.
        /// </summary>
        private void UpdateyMaxFromDataTable()
        {
            // MarginForMinY applies when the maximum is negative, MarginForMaxY otherwise.
            var calculatedMaximumValue = ApplyMarginValueToMaximumValue(
                          this.CurveTypeTableItems.Select(
                              row => row.DependentValue).Max(),
                          MarginForMinY,
                          MarginForMaxY);

            this.MaximumDependentVariableValue = calculatedMaximumValue;
        }

        /// <summary>
        /// Changes the table cell value to internal units.
        /// </summary>
        /// <param name="newUnits">The new units.</param>
        /// <param name="nonConvertedValue">The non converted value.</param>
        /// <param name="isDependentVariable">is dependent variable or not</param>
        public double ChangeTableCellValueToInternalUnits(string newUnits, double nonConvertedValue, bool isDependentVariable)
        {
            if (string.IsNullOrEmpty(newUnits))
            {
                return nonConvertedValue;
            }

            var dependentOrIndependentVariableModel = isDependentVariable ? this.GetSelectedDependentVariableViewModel(this.SelectedDependentVariableName) : this.GetSelectedIndependentVariableViewModel(this.independentVariableName);
            var variableType = dependentOrIndependentVariableModel.CurveTypeVariable.ServerVarType;
            var internalUnit = dependentOrIndependentVariableModel.InternalUnit;
            // Ordinal comparison. Unit strings that differ only in case are treated as different
            // and go through the converter.
            if (internalUnit == null || internalUnit.Equals(newUnits, StringComparison.Ordinal))
            {
                return nonConvertedValue;
            }

            // Converts a value from newUnits into the internal unit. The value is returned
            // unchanged when no unit is given, when the internal unit is null, or when the two
            // units are equal.
            return this.ActiveCurveTypeTable.UomConverter().Convert(
                                                       internalUnit,
                                                       newUnits,
                                                       variableType,
                                                       nonConvertedValue);
        }

        /// <summary>
        /// Gets or sets the rename model type command.
        /// </summary>
        /// <value>
        /// The rename model type command.
        /// </value>
        public ICommand RenameModelTypeCommand { get; set; }

        /// <summary>
        /// Gets or sets the update curve type description command.
        /// </summary>
        /// <value>
        /// The update curve type description command.
        /// </value>
        public ICommand UpdateCurveTypeDescriptionCommand { get; set; }

        /// <summary>
        /// Gets the unit type of the selected independent variable. 
        /// </summary>
        public string SelectedIndependentVariableInternalUnit
        {
            get
            {
                // Throws when no independent variable has the selected name. Callers rely on a
                // valid selection existing.
                return this.GetSelectedIndependentVariableViewModel(
                                          this.independentVariableName).CurveTypeVariable.InternalUnit;
            }
        }

        /// <summary>
        /// Gets the unit type of the selected dependent variable. 
        /// </summary>
        public string SelectedDependentVariableInternalUnit
        {
            get
            {
                // Throws when the selected dependent name matches no view model, for example
                // before any dependent variable exists.
                return this.GetSelectedDependentVariableViewModel(
                                          this.selectedDependentVariableName).CurveTypeVariable.InternalUnit;
            }
        }

        /// <summary>
        /// Gets the type of the selected independent variable. 
        /// </summary>
        public string SelectedIndependentVariableType
        {
            get
            {
                return this.GetSelectedIndependentVariableViewModel(
                       this.independentVariableName).CurveTypeVariable.ServerVarType;
            }
        }

        /// <summary>
        /// Gets the type of the selected dependent variable. 
        /// </summary>
        public string SelectedDependentVariableType
        {
            get
            {
                return this.GetSelectedDependentVariableViewModel(
                       this.selectedDependentVariableName).CurveTypeVariable.ServerVarType;
            }
        }

        /// <summary>
        /// Gets whether should show common image for all the curve sets or not. 
        /// </summary>
        public bool IsDefinedShowCommonImage
        {
            get 
            {
                return this.activeCurveTypeTable.IsDefinedShowCommonImage;
            }
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        public sealed override void InitializeCommands()
        {
            this.RenameModelTypeCommand = new DelegateCommand(this.RenameCurveType);
            this.UpdateCurveTypeDescriptionCommand = new DelegateCommand(this.UpdateCurveTypeDescription);
            this.AddDependentVariableCommand = new DelegateCommand(() => this.CurveType.AddDependentVariable(), () => true);
            this.AddParametricVariableCommand = new DelegateCommand(() => this.CurveType.AddParametricVariable(), () => true);
            // Disabled until at least one parametric variable exists.
            this.AddCurveSetCommand = new DelegateCommand(() => this.CurveType.AddCurveSet(), () => this.CurveParametricVariables.Count > 0);
            this.AddCurveTypeTableItemCommand = new DelegateCommand(this.AddCurveTypeTableItem);
            this.ImportImageCommand = new DelegateCommand(this.ImportBackgroundImage);
            this.DeleteImageCommand = new DelegateCommand(this.DeleteBackgroundImage, this.CanEnableDeleteButton);
        }

        /// <summary>
        /// Refreshes the conditions list on view models.
        /// </summary>
        public override void RefreshConditionsListOnViewModels()
        {
        }

        /// <summary>
        /// Determines whether this instance [can enable delete button].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can enable delete button]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanEnableDeleteButton(object parameter)
        {
            var curveTableItem = this.activeCurveTypeTable;
            // Delete is enabled only when an active table exists and it has image bytes.
            return curveTableItem != null && this.activeCurveTypeTable.CurveBackgroundImage != null;
        }

        /// <summary>
        /// Sets the initial curve images directory.
        /// </summary>
        /// <returns>Global custom file path</returns>
        private static string SetInitialCurveImagesDirectory()
        {
            string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Falls back to the Pictures folder when the documents path does not exist.
            if (!Directory.Exists(myDocumentsPath))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }

            return myDocumentsPath;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            this.Name = this.CurveType.Name;
            this.TypeDescription = this.CurveType.Description;
            // Holds the full key name that LibraryName extracts from.
            this.curveType = this.CurveType.PrimaryKeyInfo.FullName;
            this.RegisterEventHandlers();
            this.InitializeCommands();
            this.FillCurveItems();
        }

        /// <summary>
        /// Registers the event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            this.CurveType.PropertyChanged += this.CurvePropertyChanged;
            this.CurveType.IndependentVariables.CollectionChanged += this.IndependentVariablesCollectionChanged;
            this.CurveType.DependentVariables.CollectionChanged += this.DependentVariablesCollectionChanged;
            this.CurveType.ParametricVariables.CollectionChanged += this.ParametricVariablesCollectionChanged;
            this.CurveType.CurveSets.CollectionChanged += this.CurveSetsCollectionChanged;
            this.RegisterRoleChangeEvents();
        }

        /// <summary>
        /// Independents the variables collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void IndependentVariablesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.AddIndependentVariableViewModel(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveIndependentVariableViewModel(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.CurveIndependentVariables.Clear();
                    break;
            }
        }

        /// <summary>
        /// Removes the independent variable view model.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveIndependentVariableViewModel(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Handlers are detached before the view model is removed, so the removed variable no
            // longer reaches this view model.
            foreach (CurveTypeVariable variable in e.OldItems)
            {
                variable.PropertyChanged -= this.IndependentCurveTypeVariablePropertyChanged;
                var viewmodeltoremove = this.CurveIndependentVariables.FirstOrDefault(m => m.Variable == variable);
                this.CurveIndependentVariables.Remove(viewmodeltoremove);
            }
        }

        /// <summary>
        /// Adds the independent variable view model.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddIndependentVariableViewModel(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            {
                // Skips variables that already have a view model. This prevents duplicate rows and
                // double-subscribed handlers when the collection raises Add for an existing item.
                foreach (CurveTypeVariable variable in e.NewItems)
                {
                    //// check to see if model already exists before adding
                    if (this.CurveIndependentVariables.FirstOrDefault(m => m.Variable == variable) == null)
                    {
                        variable.PropertyChanged += this.IndependentCurveTypeVariablePropertyChanged;
                        this.CurveIndependentVariables.Add(new CurveEditorVariableViewModel(variable, this.ClientDataModel));
                    }
                }
            }
        }

        /// <summary>
        /// Dependents the variables collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void DependentVariablesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.AddDependentVariableViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveDependentVariableViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.CurveDependentVariables.Clear();
                    break;
            }
        }

        /// <summary>
        /// Parametrics the variables collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ParametricVariablesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.AddParametricVariableViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveParametricVariableViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.CurveParametricVariables.Clear();
                    break;
            }
            // Both tool tips depend on the parametric variable count, so they are refreshed on
            // every change.
            this.UpdateDeleteParametricVariableToolTip();
            this.UpdateAddCurveEditorCurveSetCommandAndToolTip();
        }

        /// <summary>
        /// Curves the set collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void CurveSetsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.AddCurveSetViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveCurveSetViewModels(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.CurveSets.Clear();
                    break;
            }
            this.UpdateDeleteParametricVariableToolTip();
        }

        /// <summary>
        /// Updates the tool tip of the "Delete parametric variable" button
        /// </summary>
        private void UpdateDeleteParametricVariableToolTip()
        {
            // The special tool tip is shown when exactly one parametric variable remains and curve
            // sets exist.
            this.DeleteParametricVariableToolTip = (this.CurveParametricVariables.Count == 1 && this.CurveSets.Count > 0) ?
                StringResources.DeleteLastParametricVariableToolTip :
                StringResources.DeleteParametricVariableToolTip;
        }

        /// <summary>
        /// Updates the command and the tool tip of the "Add curve set" button
        /// </summary>
        private void UpdateAddCurveEditorCurveSetCommandAndToolTip()
        {
            // The Add Curve Set command is enabled only when parametric variables exist. Its
            // CanExecute must be re-queried after every count change.
            this.AddCurveEditorCurveSetToolTip = (this.CurveParametricVariables.Count > 0) ?
                StringResources.AddCurveEditorCurveSetToolTip :
                StringResources.AddFirstCurveEditorCurveSetToolTip;
            ((DelegateCommand<object>)this.AddCurveSetCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds the property change event handlers for the active curve type table.
        /// </summary>
        private void AddActiveCurveTypeTableHandlers()
        {
            if (this.ActiveCurveTypeTable != null)
            {
                this.activeCurveTypeTable.PropertyChanged += this.ActiveCurveTypeTableOnPropertyChanged;
                this.ActiveCurveTypeTable.CurveTableItems.CollectionChanged += this.CurveTableItemsCollectionChanged;
            }
        }

        /// <summary>
        /// Removes the former active curve type table handlers.
        /// </summary>
        private void RemoveFormerActiveCurveTypeTableHandlers()
        {
            if (this.ActiveCurveTypeTable != null)
            {
                this.activeCurveTypeTable.PropertyChanged -= this.ActiveCurveTypeTableOnPropertyChanged;
                this.ActiveCurveTypeTable.CurveTableItems.CollectionChanged -= this.CurveTableItemsCollectionChanged;
            }
        }

        /// <summary>
        /// Curves the type table items collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void CurveTableItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Rows added at the end of the table are appended. Any other valid start index
                    // is inserted at that position. An index of -1 adds nothing.
                    if (e.NewStartingIndex == this.CurveTypeTableItems.Count)
                    {
                        this.AddNewCurveTableItem(e);
                    }
                    else if (e.NewStartingIndex != -1)
                    {
                        this.InsertCurveTableItem(e);      
                    }

                    // Axes are recomputed only when no background image is shown and the rows were
                    // not pasted. An image keeps the clip-driven axes, and pasted data recomputes
                    // the axes after the paste.
                    if (!this.IsBackGroundImageAvailable() && !this.isPastedData)
                    {
                        this.SetMinimumAndMaximumValuesForAxesInChart();    
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Rows are removed only when the grid still has more rows than the table. This
                    // keeps a removal that is already reflected in the grid from being applied
                    // twice.
                    if (this.ActiveCurveTypeTable.CurveTableItems.Count < this.CurveTypeTableItems.Count)
                    {
                        var startIndex = e.OldStartingIndex;
                        var totalItems = e.OldItems.Count;

                        // Removal runs from the last index to the first so that earlier indexes
                        // stay valid while items are removed.
                        for (int index = startIndex + totalItems - 1; index >= startIndex; index--)
                        {
                            this.CurveTypeTableItems.RemoveAt(index);
                        }
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // A replaced table entry holds internal units. It is converted to display
                    // units before the existing grid row is updated in place.
                    var modifiedItem = this.CurveTypeTableItems.ElementAt(e.OldStartingIndex);
                    if (modifiedItem != null)
                    {
                        var newData = (Tuple<double, double>)e.NewItems[0];
                        var convertedData = this.ConvertDataPointToDisplayUnits(newData);
                        modifiedItem.IndependentValue = convertedData.Item1;
                        modifiedItem.DependentValue = convertedData.Item2;
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.CurveTypeTableItems.Clear();
                    break;
            }

            // The limit is recomputed after every change so that interpolation is skipped once the
            // row count exceeds MaxPointsInterpolationSupported (200).
            this.IsCurveTableItemsInLimit = this.GetIsCurveTableItemsInLimit();

            this.GetInterpolatedValuesWithZaldeLinSpline(this.CurveTypeTableItems);
        }

        /// <summary>
        /// Inserts the curve table item.
        /// </summary>
        /// <param name="e">The e.</param>
        private void InsertCurveTableItem(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
             // Each converted point is inserted at the same start index.
             foreach (var item in e.NewItems.Cast<Tuple<double, double>>().Select(item => this.ConvertDataPointToDisplayUnits(item)))
             {
                 this.CurveTypeTableItems.Insert(e.NewStartingIndex, new CurveTypeTableItemViewModel(this.ActiveCurveTypeTable)
                 {
                     IndependentValue = item.Item1,
                     DependentValue = item.Item2
                 });                
             }
        }

        /// <summary>
        /// Adds the new curve table item.
        /// </summary>
        /// <param name="e">The e.</param>
        private void AddNewCurveTableItem(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // New points arrive in internal units and are converted to display units before they
            // are appended.
            foreach (var item in e.NewItems.Cast<Tuple<double, double>>().Select(item => this.ConvertDataPointToDisplayUnits(item)))
            {
                this.CurveTypeTableItems.Add(new CurveTypeTableItemViewModel(this.ActiveCurveTypeTable)
                {
                    IndependentValue = item.Item1,
                    DependentValue = item.Item2
                });
            }
        }

        /// <summary>
        /// Converts the data point to display units.
        /// </summary>
        /// <param name="nonConvertedValue">The non converted value.</param>
        private Tuple<double, double> ConvertDataPointToDisplayUnits(Tuple<double, double> nonConvertedValue)
        {
            // Both coordinates use the selected variables' units, so this depends on the selected
            // variable names resolving to existing view models.
            var xDisplayValue = this.ConvertIndependentValueToDisplayUnits(
                                        nonConvertedValue.Item1);

            var yDisplayValue = this.ConvertDependentValueToDisplayUnits(
                                        nonConvertedValue.Item2);

            return new Tuple<double, double>(xDisplayValue, yDisplayValue);
        }

        /// <summary>
        /// Converts the dependent value to display units.
        /// </summary>
        /// <param name="nonConvertedValue">The non converted value.</param>
        private double ConvertDependentValueToDisplayUnits(double nonConvertedValue)
        {
            // The reverse direction: the target is the display unit and the source is the internal
            // unit.
            return this.ActiveCurveTypeTable.UomConverter().Convert(
                this.SelectedDependentVariableDisplayUnits,
                this.SelectedDependentVariableInternalUnit,
                this.SelectedDependentVariableType,
                nonConvertedValue);
        }

        /// <summary>
        /// Converts the independent value to display units.
        /// </summary>
        /// <param name="nonConvertedValue">The non converted value.</param>
        private double ConvertIndependentValueToDisplayUnits(double nonConvertedValue)
        {
            return this.ActiveCurveTypeTable.UomConverter().Convert(
                this.SelectedIndependentVariableDisplayUnits,
                this.SelectedIndependentVariableInternalUnit,
                this.SelectedIndependentVariableType,
                nonConvertedValue);
        }
        
        /// <summary>
        /// Removes the dependent variable view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveDependentVariableViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeVariable variable in e.OldItems)
            {
                variable.PropertyChanged -= this.DependentCurveTypeVariablePropertyChanged;
                var viewmodeltoremove = this.CurveDependentVariables.FirstOrDefault(m => m.Variable == variable);
                this.CurveDependentVariables.Remove(viewmodeltoremove);
                this.OnPropertyChanged("DependentVariableNamesList");
            }
        }

        /// <summary>
        /// Removes the parametric variable view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveParametricVariableViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeVariable variable in e.OldItems)
            {
                variable.PropertyChanged -= this.ParametricCurveTypeVariablePropertyChanged;
                var viewmodeltoremove = this.CurveParametricVariables.FirstOrDefault(m => m.Variable == variable);
                this.CurveParametricVariables.Remove(viewmodeltoremove);
                this.OnPropertyChanged("ParametricVariableNamesList");
            }
        }

        /// <summary>
        /// Removes the curve set view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveCurveSetViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeCurveSet curveSet in e.OldItems)
            {
                curveSet.PropertyChanged -= this.CurveTypeCurveSetPropertyChanged;
                // The ParameterDictionary handler is attached only in FillCurveItems. Detaching
                // here is harmless for sets that were added later.
                curveSet.ParameterDictionary.CollectionChanged -= this.ParameterDictionaryCollectionChanged;

                var viewmodeltoremove = this.CurveSets.FirstOrDefault(m => m.CurveSet == curveSet);
                if (viewmodeltoremove != null)
                {
                    this.CurveSets.Remove(viewmodeltoremove);
                    this.OnPropertyChanged("CurveSetNamesList");
                }
            }

            // Runs after all removals so the selection is checked against the final list.
            this.ResetSelectedCurveSetName();
        }

        /// <summary>
        /// Resets the selected curve set name.
        /// </summary>
        private void ResetSelectedCurveSetName()
        {
            // When the selected curve set was removed, the selection moves to the first remaining
            // set, or to null when none remain. Setting null is accepted only because the set list
            // is then empty.
            if (!string.IsNullOrEmpty(this.selectedCurveSetName)
                && !this.CurveSetNamesList.Contains(this.selectedCurveSetName))
            {
                this.SelectedCurveSetName = this.CurveType.CurveSets.Count > 0 ?
                                            this.CurveType.CurveSets[0].Name : null;
            }
        }

        /// <summary>
        /// Adds the dependent variable view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddDependentVariableViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeVariable variable in e.NewItems)
            {
                //// check to see if model already exists before adding
                if (this.CurveDependentVariables.FirstOrDefault(m => m.Variable == variable) == null)
                {
                    variable.PropertyChanged += this.DependentCurveTypeVariablePropertyChanged;
                    this.CurveDependentVariables.Add(new CurveEditorVariableViewModel(variable, this.ClientDataModel));
                    this.OnPropertyChanged("DependentVariableNamesList");
                }
            }
        }

        /// <summary>
        /// Adds the parametric variable view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddParametricVariableViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeVariable variable in e.NewItems)
            {
                //// check to see if model already exists before adding
                if (this.CurveParametricVariables.FirstOrDefault(m => m.Variable == variable) == null)
                {
                    variable.PropertyChanged += this.ParametricCurveTypeVariablePropertyChanged;
                    this.CurveParametricVariables.Add(new CurveEditorVariableViewModel(variable, this.ClientDataModel));
                    this.OnPropertyChanged("ParametricVariableNamesList");
                }
            }
        }

        /// <summary>
        /// Add the curve set view models.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddCurveSetViewModels(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (CurveTypeCurveSet curveSet in e.NewItems)
            {
                //// check to see if model already exists before adding
                if (this.CurveSets.FirstOrDefault(m => m.CurveSet == curveSet) == null)
                {
                    curveSet.PropertyChanged += this.CurveTypeCurveSetPropertyChanged;
                    this.CurveSets.Add(new CurveEditorCurveSetViewModel(curveSet, this.ClientDataModel));
                    this.OnPropertyChanged("CurveSetNamesList");
                }
            }
        }

        /// <summary>
        /// Dependents the curve type variable property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DependentCurveTypeVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    // Re-selects by the new name only when the renamed variable is the currently
                    // selected one.
                    this.UpdateDependentVariableSelections(sender, this.SetSelectedDependentVariableName);
                    this.OnPropertyChanged("DependentVariableNamesList");
                    break;
                case "InternalUnit":
                    this.UpdateDependentVariableSelections(sender, this.SetSelectedDependentVariableDisplayUnits);
                    this.OnPropertyChanged("DependentVariableUnits");
                    break;
                case "GuiDisplayUnits":
                    var dependentVariable = (CurveTypeVariable)sender;

                    // Only a unit change on the selected dependent variable converts the grid.
                    // Changes on other variables are ignored here.
                    if (dependentVariable.Name.Equals(this.SelectedDependentVariableName, StringComparison.Ordinal))
                    {
                        var displayUnits = dependentVariable.GuiDisplayUnits;
                        // The table is converted before the field is updated. The field is written
                        // directly so that setting the variable's GuiDisplayUnits again is
                        // avoided.
                        this.ChangeCurveTypeTableUnits(displayUnits, true);
                        this.selectedDependentVariableDisplayUnits = displayUnits;
                        this.OnPropertyChanged("SelectedDependentVariableDisplayUnits");
                    }

                    break;
            }
        }

        /// <summary>
        /// Parametrics the curve type variable property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ParametricCurveTypeVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.UpdateParametricVariableSelections(sender, this.SetSelectedParametricVariableName);
                this.OnPropertyChanged("ParametricVariableNamesList");
            }
        }

        /// <summary>
        /// Curves the type curve set property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CurveTypeCurveSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.OnPropertyChanged("CurveSetNamesList");
                // A curve set rename keeps the selected index and only refreshes the displayed
                // name. The backing field is written so that the table is not reloaded.
                if (this.selectedCurveSetName != this.CurveSetNamesList[this.selectedCurveSetIndex])
                {
                    this.selectedCurveSetName = this.CurveSetNamesList[this.selectedCurveSetIndex];
                    this.OnPropertyChanged("SelectedCurveSetName");
                }
            }
        }

        /// <summary>
        /// Updates the dependent variable selections.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="action">The action.</param>
        private void UpdateDependentVariableSelections(object sender, Action<string> action)
        {
            var dependentVariable = (SimObject)sender;
            var dependentVariableName = dependentVariable.Name;
            var curveEditorVariableViewModel = this.CurveDependentVariables.FirstOrDefault(vm => vm.Name == dependentVariableName);

            // IndexOf gives -1 when no view model has the name. In that case nothing is invoked
            // unless the selected index is also -1.
            if (this.CurveDependentVariables.IndexOf(curveEditorVariableViewModel) == this.SelectedDependentVariableIndex)
            {
                action.Invoke(dependentVariableName);
            }
        }

        /// <summary>
        /// Updates the parametric variable selections.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="action">The action.</param>
        private void UpdateParametricVariableSelections(object sender, Action<string> action)
        {
            var parametricVariable = (SimObject)sender;
            var parametricVariableName = parametricVariable.Name;
            var curveEditorVariableViewModel = this.CurveParametricVariables.FirstOrDefault(vm => vm.Name == parametricVariableName);

            if (this.CurveParametricVariables.IndexOf(curveEditorVariableViewModel) == this.SelectedParametricVariableIndex)
            {
                action.Invoke(parametricVariableName);
            }
        }

        /// <summary>
        /// Sets the name of the selected dependent variable.
        /// </summary>
        /// <param name="dependentVariableName">Dependent variable name.</param>
        private void SetSelectedDependentVariableName(string dependentVariableName)
        {
            this.SelectedDependentVariableName = dependentVariableName;
        }

        /// <summary>
        /// Sets the name of the selected parametric variable.
        /// </summary>
        /// <param name="parametricVariableName">Parametric Variable name.</param>
        private void SetSelectedParametricVariableName(string parametricVariableName)
        {
            this.SelectedParametricVariableName = parametricVariableName;
        }

        /// <summary>
        /// Independents the curve type variable property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void IndependentCurveTypeVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    var editorProp = sender as SimObject;
                    AssertUtilities.IsNotNull(editorProp);
                    this.IndependentVariableName = editorProp.Name;
                    break;
                case "InternalUnit":
                    this.SetSelectedIndependentVariableDisplayUnits(((SimObject)sender).Name);
                    this.OnPropertyChanged("IndependentVariableUnits");
                    break;
                case "GuiDisplayUnits":
                    var independentVariable = (CurveTypeVariable)sender;

                    // Same rule for the independent variable: only the selected one converts the
                    // grid.
                    if (independentVariable.Name.Equals(this.IndependentVariableName, StringComparison.Ordinal))
                    {
                        var displayUnits = independentVariable.GuiDisplayUnits;
                        this.ChangeCurveTypeTableUnits(displayUnits, false);
                        this.selectedIndependentVariableDisplayUnits = displayUnits;
                        this.OnPropertyChanged("SelectedIndependentVariableDisplayUnits");
                    }

                    break;
            }
        }

        /// <summary>
        /// Curves the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CurvePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var curve = sender as ISimObject;
            AssertUtilities.IsNotNull(curve);
            switch (e.PropertyName)
            {
                case "Name":
                    this.Name = curve.Name;
                    break;
                case "Description":
                    this.TypeDescription = curve.Description;
                    break;
                case "PrimaryKey":
                    this.curveType = curve.PrimaryKeyInfo.FullName;
                    // A key change is reported to the view as LibraryName, the property derived
                    // from the full name.
                    e = new PropertyChangedEventArgs("LibraryName");
                    break;
            }

            this.OnPropertyChanged(e);
        }

        /// <summary>
        /// Renames the curve type.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void RenameCurveType(object parameter)
        {
            var newName = parameter as String;
            if (this.CurveType != null && NameCanBeChanged(newName, this.CurveType.Name))
            {
                // The error handler is attached only for this rename and detaches itself on the
                // first message it receives.
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
                this.SimObjectRename(newName, this.CurveType, "Rename");
            }
        }

        /// <summary>
        /// Handles an error message received from the data access layer.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="message">The message.</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Detached first, so every received message ends the subscription.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            if (this.RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // The error is shown briefly, the name is reverted to the value stored in
                // RenamedSimObjects, and the entry is dropped.
                this.Error = message;
                this.Name =  this.RenamedSimObjects[key];
                this.OnPropertyChanged("Name");
                this.Error = null;
                this.RenamedSimObjects.Remove(key);
            }
        }

        /// <summary>
        /// Updates the curve type description.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateCurveTypeDescription(object parameter)
        {
            var descr = parameter as string;
            // Nothing is sent to the server when the description is unchanged.
            if (this.CurveType.Description != descr)
            {
                this.TypeDescription = descr;
                this.CurveType.UpdateValueOnServer("Description", descr);
            }
        }

        /// <summary>
        /// Fills the curve items.
        /// </summary>
        private void FillCurveItems()
        {
            // Existing variables are wrapped and subscribed here. Later additions go through the
            // collection-changed handlers registered in Initialize.
            foreach (CurveTypeVariable variable in this.CurveType.IndependentVariables)
            {
                variable.PropertyChanged += this.IndependentCurveTypeVariablePropertyChanged;
                var curveEditorViewModel = new CurveEditorVariableViewModel(variable, this.ClientDataModel);
                this.CurveIndependentVariables.Add(curveEditorViewModel);
            }

            foreach (CurveTypeVariable variable in this.CurveType.DependentVariables)
            {
                variable.PropertyChanged += this.DependentCurveTypeVariablePropertyChanged;
                var editorViewModel = new CurveEditorVariableViewModel(variable, this.ClientDataModel);
                this.CurveDependentVariables.Add(editorViewModel);
            }

            foreach (CurveTypeVariable variable in this.CurveType.ParametricVariables)
            {
                variable.PropertyChanged += this.ParametricCurveTypeVariablePropertyChanged;
                var editorViewModel = new CurveEditorVariableViewModel(variable, this.ClientDataModel);
                this.CurveParametricVariables.Add(editorViewModel);
            }

            foreach (CurveTypeCurveSet curveSet in this.CurveType.CurveSets)
            {
                curveSet.PropertyChanged += this.CurveTypeCurveSetPropertyChanged;
                curveSet.ParameterDictionary.CollectionChanged += this.ParameterDictionaryCollectionChanged;
                var editorViewModel = new CurveEditorCurveSetViewModel(curveSet, this.ClientDataModel);
                this.CurveSets.Add(editorViewModel);
            }

            // Defaults run only after every collection is filled, because they read the first
            // items of each.
            this.SetCurveTableDefaults();
            this.UpdateDeleteParametricVariableToolTip();
            this.UpdateAddCurveEditorCurveSetCommandAndToolTip();
        }

        /// <summary>
        /// Parameters the dictionary collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ParameterDictionaryCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged("CurveSetParameterData");
        }
        #endregion // Private Functions
    }
}
