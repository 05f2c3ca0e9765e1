/*
 * Rebuilds the columns of a XamDataGrid from a bound collection of curve variable view models. It
 * keeps the first field of the first field layout and appends one editable, double-typed field per
 * variable, each bound two-way to Parameters[i].Value of the row item. Rebuilding happens on first
 * load, on any change to the collection and whenever a variable's Name changes. A Description
 * change only updates the matching field's tooltip, found through the variable's UniqueId stored
 * in the field's Tag. Subscriptions go through weak event managers, and the collection
 * subscription is removed on unload and added again on the next load.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.CurveEditor;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    ///     Provide the Dynamic Column Behaviour based on active Curve Variables.
    /// </summary>
	public class CurveEditorDynamicColumnBehavior : Behavior<XamDataGrid>
	{
		#region Fields
		/// <summary>
		/// Format string filled with the column index. For example, column 2 binds to
		/// Parameters[2].Value, so the order of variables in Columns must match the parameter order
		/// in each row item.
		/// </summary>
		private const string DynamicFieldBinbind = "Parameters[{0}].Value";
		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
			"Columns", typeof(ObservableCollection<CurveEditorVariableViewModel>), typeof(CurveEditorDynamicColumnBehavior),
			new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty EditorStyleProperty = DependencyProperty.Register("EditorStyle", typeof(Style), typeof(CurveEditorDynamicColumnBehavior), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The isPopulated.
		/// </summary>
		private bool isPopulated;

		/// <summary>
		/// The Columns collection the change handler is currently added to.
		/// </summary>
		private ObservableCollection<CurveEditorVariableViewModel> subscribedColumns;
		#endregion Fields

		#region Properties

		public ObservableCollection<CurveEditorVariableViewModel> Columns
		{
			// Never returns null. When the property is unset, each read yields a new empty
			// collection that is not stored in the property.
			get { return (ObservableCollection<CurveEditorVariableViewModel>)GetValue(ColumnsProperty) ?? new ObservableCollection<CurveEditorVariableViewModel>(); }

			set { SetValue(ColumnsProperty, value); }
		}

		public Style EditorStyle
		{
			get { return (Style)GetValue(EditorStyleProperty); }
			set { SetValue(EditorStyleProperty, value); }
		}

		#endregion Properties

		#region Methods

		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.Loaded += AssociatedObjectLoaded;
			AssociatedObject.Unloaded += AssociatedObjectUnloaded;
		}

		private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
		{
			// Cleared so that the next Loaded rebuilds the fields and subscribes again.
			isPopulated = false;

			if (subscribedColumns != null)
			{
				CollectionChangedEventManager.RemoveHandler(subscribedColumns, ColumnsChanged);
				subscribedColumns = null;
			}
		}

		private void ColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			RefreshFields();
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			AssociatedObject.Loaded -= AssociatedObjectLoaded;
			AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
		}

		private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
		{
			// Guards against a second Loaded arriving without an Unloaded in between, which would
			// rebuild the fields and subscribe twice.
			if (!isPopulated)
			{
				isPopulated = true;

				RefreshFields();

				// Weak event subscription, so the Columns collection does not keep this behavior
				// alive. The handler is removed on unload and added again on the next load.
				subscribedColumns = Columns;
				// subscribedColumns records the exact instance that was subscribed, so unload
				// removes the handler from that same collection even if Columns has since been
				// replaced.
				CollectionChangedEventManager.AddHandler(subscribedColumns, ColumnsChanged);
			}
		}

		/// <summary>
		/// The refresh fields.
		/// </summary>
		public void RefreshFields()
		{
			// Expects at least one field layout with at least one field. Field 0 is kept as the
			// index column, and all other fields are dropped and rebuilt in Columns order.
			FieldCollection fields = AssociatedObject.FieldLayouts[0].Fields;
			Field indexField = fields[0];

			fields.Clear();
			fields.Add(indexField);

			for (int i = 0; i < Columns.Count; i++)
			{
				fields.Add(CreateField(Columns[i], i));
			}
		}

		/// <summary>
		/// Creates the field.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="i">The index i.</param>
		/// <returns>An instance of <see cref="Field"/>.</returns>
		private Field CreateField(EditorBaseVariableViewModel variable, int i)
		{
			// Falls back to the style resource keyed by the XamTextEditor type. FindResource
			// throws if no such resource is found.
			Style style = EditorStyle ?? (Style)AssociatedObject.FindResource(typeof(XamTextEditor));

			Field field = new Field
			{
				Label = variable.Name,
				Name = variable.Name,
				Tag = variable.UniqueId,
				DataType = typeof(double),
				ToolTip = variable.Description,
				LabelTextAlignment = TextAlignment.Center,
				HorizontalContentAlignment = HorizontalAlignment.Center,
				Width = new FieldLength(1, FieldLengthUnitType.Star),
				AlternateBinding = new Binding(string.Format(CultureInfo.InvariantCulture, DynamicFieldBinbind, i))
				{
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
					Mode = BindingMode.TwoWay
				},
				Settings =
		{
			EditAsType = typeof(double),
			EditorType = typeof(XamTextEditor),
			AllowEdit = true,
			EditorStyle = style
		}
			};

			// A Name change rebuilds every field, while a Description change only touches the
			// tooltip of the matching field.
			PropertyChangedEventManager.AddHandler(variable, VariableNameChanged, nameof(variable.Name));
			PropertyChangedEventManager.AddHandler(variable, VariableDescriptionChanged, nameof(variable.Description));
			return field;
		}

		private void VariableNameChanged(object sender, PropertyChangedEventArgs e)
		{
			// To regenerate the fields.
			RefreshFields();
		}

		private void VariableDescriptionChanged(object sender, PropertyChangedEventArgs e)
		{
			EditorBaseVariableViewModel variable = GetVariableMappedColumn(sender, out Field field);

			if (field != null)
			{
				field.ToolTip = variable.Description;
			}
		}

		private EditorBaseVariableViewModel GetVariableMappedColumn(object sender, out Field field)
		{
			var variable = (EditorBaseVariableViewModel)sender;

			// Matches the field whose Tag holds the variable's UniqueId. The out field is null
			// when no field matches, and the caller checks for that.
			field = AssociatedObject.FieldLayouts[0].Fields.FirstOrDefault(t => variable.UniqueId == (string)t.Tag);

			return variable;
		}
		#endregion Methods
	}
}
