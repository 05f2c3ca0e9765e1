/*
 * A diagram node view model for a variable reference on a flowsheet. It listens to the
 * IVariableReference and to whichever reference object that reference currently points to, and
 * routes both through attribute-built mappings so properties such as ToolTip and ItemStatus
 * re-raise. When ReferenceObject changes, RefreshHandler moves the weak subscription from the
 * previous object, tracked in OldReferenceObject, to the new one. The displayed content is a
 * VariableReferenceViewModel created lazily on first use. Width edits are queued to the server
 * writer, font styles go to the reference as a one-entry dictionary, and the IStyleManagement
 * flags turn that view model's Visibility values into booleans.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Diagram;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Ixvoto.Utilities.Utilities;
using System.Globalization;
using System;

// ReSharper disable NotResolvedInText

namespace SimCentral.Client.SimEditor.ViewModel
{
	///<summary>
	/// This is a Node implementation that represents a variable reference on a flowsheet.
	///</summary>
	internal class SimVarRefViewModel : SimGraphicalObjectViewModel, IStyleManagement
	{
		#region  New Properties

		/// <summary>
		/// The wrapped model; its strong subscription is made in the constructor and removed in
		/// CleanUp.
		/// </summary>
		readonly IVariableReference variableReference;

		/// <summary>
		/// Lazy, so the inner view model is built on the first read of Content, ItemStatus,
		/// ToolTip, VariableReferenceViewModel or a style flag; the factory keeps the constructor's
		/// autoCompleteManager and clientDataModel.
		/// </summary>
		readonly Lazy<VariableReferenceViewModel> variableReferenceViewModel;

        /// <summary>
        /// The referenced object.
        /// </summary>
        [DependsOn("ReferenceObject")]
	    public IReferenceObject ReferenceObject => variableReference.ReferenceObject;

	    /// <summary>
	    /// The old ReferenceObject.
	    /// </summary>
	    public IReferenceObject OldReferenceObject { get; set; }

		#endregion  New Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SimVarRefViewModel"/> class.
		/// </summary>
		/// <param name="variableReference">
		/// The variable reference node to use as the content of this object.
		/// </param>
        /// <param name="assignedWriter">
		/// The server Writer in charge of applying changes.
		/// </param>
		/// <param name="autoCompleteManager">
		/// The component used to generate auto-complete suggestions based on user-entered text.
		/// </param>
        public SimVarRefViewModel(IVariableReference variableReference, IServerWriter assignedWriter, IAutoCompleteManager autoCompleteManager, IClientDataModel clientDataModel)
            : base(variableReference, assignedWriter)
		{
			// Checked up front because the manager is used only later, when the lazy factory first
			// runs.
			autoCompleteManager.ThrowIfNullArgument("autoCompleteManager");

			this.variableReference = variableReference;
			// Strong subscription; CleanUp removes it.
			this.variableReference.PropertyChanged += GenericModelPropertyChanged;

            Shape = new RectangleGeometry() {Rect = new Rect(0, 0, 1, 1) };

			// The lambda reads this.variableReference, so this line must stay after the assignment
			// above.
			variableReferenceViewModel = new Lazy<VariableReferenceViewModel>(() => new VariableReferenceViewModel(this.variableReference, autoCompleteManager, clientDataModel));

			// Clears only the Rotatable bit; the other node constraints are kept.
			Constraints &= ~NodeConstraints.Rotatable;
			// Subscribes to the initial ReferenceObject and records it in OldReferenceObject, so
			// that a later refresh can detach it.
			InitializePropertyChanged();
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Called when [ReferenceObject changes]
		/// </summary>
		[CalculatedUsing("ReferenceObject")]
		public void RefreshHandler()
        {
            // Reached through the calculated-methods mapping when ReferenceObject changes.
            // OldReferenceObject holds the object subscribed last, and it is null when none was
            // referenced; if it were not detached, a replaced object would keep raising events
            // into this node.
            if (OldReferenceObject != null)
                PropertyChangedEventManager.RemoveHandler(OldReferenceObject, GenericModelPropertyChanged, "");

			// Attaches to the new ReferenceObject and updates OldReferenceObject to it.
			InitializePropertyChanged();
        }

		private void InitializePropertyChanged()
		{
			if (ReferenceObject != null)
				PropertyChangedEventManager.AddHandler(ReferenceObject, GenericModelPropertyChanged, "");

            // Recorded even when null, so the next refresh has nothing to remove.
            OldReferenceObject = ReferenceObject;
		}

        #endregion Methods

        #region Mapping

        /// <summary>
        /// These four mappings are built once per type by reflection over this class's attributes
        /// and are shared by all instances.
        /// </summary>
        static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<SimVarRefViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<SimVarRefViewModel>();
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<SimVarRefViewModel>();
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<SimVarRefViewModel>();

        /// <summary>
        /// Handles changes from both the variable reference and the current reference object, so a
        /// change on either goes through the same mappings.
        /// </summary>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }
        /// <summary>
        /// Passes this class's calculated mappings to the base overload, which resolves what to
        /// recalculate for propertyName.
        /// </summary>
        protected override void CalculatedFrom(string propertyName)
        {
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

		#endregion Mapping

		#region Virtual properties

		/*****************************************[GraphicalObjectName]*********************************/
		public override string GraphicalObjectName { get { return variableReference.PlacableName; } }

		/// <summary>
		/// The first read creates the inner view model.
		/// </summary>
		public VariableReferenceViewModel VariableReferenceViewModel => variableReferenceViewModel.Value;


		/*****************************************[UnitWidth - Start]************************************/
		[DependsOn("Width")]
		public override double UnitWidth
		{
			// A NaN width means no width has been set: NaN gives 209, while a width of 150 gives
			// 150.
			get
			{
				// default to the existing width if it is a valid  number.
				return !double.IsNaN(GraphicalObject.Width) ? GraphicalObject.Width : 209d;
			}
			set
			{
				// Skips values close to the current width, so no redundant change is queued to the
				// server.
				if (!GraphicalObject.Width.IsCloseTo(value))
				{
					GraphicalObject.Width = value;
					// The local width is written first, so the queued model already carries the
					// new value.
					AssignedWriter.QueueModelForGraphicalChange(GraphicalObject);
				}
			}
		}

		/*****************************************[UnitWidth - End]*************************************/

		/****************************************[ItemStatus - Start]***********************************/
		[DependsOn("SolvedStatus")]
		[DependsOn("IsStale")]
		[DependsOn("PlacableName")]
		[DependsOn("Description")]
		[CalculatedUsing("ReferenceObject")]
        [CalculatedUsing("ToolTip")]
		[DependsOn("ShowDescription")]
		[DependsOn("IsNameHidden")]
		[DependsOn("IsUnitsHidden")]
		[DependsOn("ShowSpecification")]
		[DependsOn("ServerFixed")]
		[DependsOn("IsSpecifiedOverridden")]
		[DependsOn("SpecificationLockInCurrentMode")]
		[DependsOn("SpecificationFromTypeInCurrentMode")]
		public override JObject ItemStatus
		{
			get
			{
				// Builds a new snapshot on every read, and reading it creates the inner view model
				// if it does not exist yet.
				return JObject.FromObject(new
				{
				    AccessBy = variableReference.Name,
				    variableReferenceViewModel.Value.Description,
                    variableReferenceViewModel.Value.SolvedStatus,
                    ToolTip,
				    variableReferenceViewModel.Value.ShowDescription,
				    variableReferenceViewModel.Value.IsNameHidden,
				    variableReferenceViewModel.Value.IsUnitsHidden,
					variableReferenceViewModel.Value.ShowSpecification,
					variableReferenceViewModel.Value.Fixed,
					variableReferenceViewModel.Value.IsSpecificationLockedAsLastOneInArray,
					variableReferenceViewModel.Value.IsSpecifiedOverridden,
					variableReferenceViewModel.Value.SpecificationLockInCurrentMode,
                    variableReferenceViewModel.Value.SpecificationFromTypeInCurrentMode
				});
			}
		}

		/*****************************************[ItemStatus - End]************************************/

		/*****************************************[Content - Start]**************************************/
		[DependsOn("Name")]
		[DependsOn("ServerValue")]
		public override object Content
		{
			// Content is always the inner view model; the setter throws, so Content can only be
			// read.
			get { return variableReferenceViewModel.Value; }
			set { throw new System.InvalidOperationException(); }
		}
		/******************************************[Content- End]**************************************/

		/******************************************[ToolTip - Start]***********************************/

        [DependsOn("Description")]
        [DependsOn("PlacableName")]
        [CalculatedUsing("ReferenceObject")]
        public string ToolTip
        {
            get
            {
                // The "@Temp" name always gets the fixed text; otherwise, with no ReferenceObject,
                // the tooltip is just the name.
                if (variableReference.PlacableName != "@Temp")
                {
                    return ReferenceObject != null ? GetToolTip() : variableReference.PlacableName;
                }
                else
                {
                    return "Variable Reference";
                }
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <returns>The Get tooltip.</returns>
        private string GetToolTip()
        {
            // With an empty or null inner description, the result has two lines, for example name
            // "V1" and object description "Flow" give "V1\nFlow"; otherwise FullDescription is
            // added as a third line.
            if (string.IsNullOrEmpty(variableReferenceViewModel.Value.Description))
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}\n{1}", variableReference.PlacableName, ReferenceObject.Description);
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}", variableReference.PlacableName, ReferenceObject.Description, variableReferenceViewModel.Value.FullDescription);
            }
        }
        /*****************************************[ToolTip- End]**************************************/

        /*****************************************[SimObject - Start]**********************************/
        public override ISimObject SimObject => variableReference;
        /*****************************************[SimObject - End]************************************/

		/// <summary>
		/// Clean up virtual.
		/// </summary>
		public override void CleanUp()
		{
			// Detaches the weak handler from the current ReferenceObject first, then the strong
			// one from the variable reference, before base cleanup.
			CleanUpHandler();
			variableReference.PropertyChanged -= GenericModelPropertyChanged;
			base.CleanUp();
		}

		/// <summary>
		/// Clean up & Unsubscribe events.
		/// </summary>
		public void CleanUpHandler()
		{
			// Only the current ReferenceObject is detached here; OldReferenceObject is left as it
			// is.
			if (ReferenceObject != null)
				PropertyChangedEventManager.RemoveHandler(ReferenceObject, GenericModelPropertyChanged, "");
		}

		#endregion Virtual properties

		/********************************************************************************************/
		/******************************[IStyleManagement - Start]************************************/
		/********************************************************************************************/


		/******************************[Apply Font Style to Selected Node - Start]********************/

		/// <summary>
		/// Applies selected Font Style to diagram node.
		/// </summary>
		/// <param name="styleType">String specifying what style type to set.</param>
		/// <param name="selectedFontStyle">Name of selected Font Style to be applied.</param>
		public void ApplyFontStyle(string styleType, string selectedFontStyle)
        {
	        // A one-entry dictionary that maps the style type to the chosen style name.
	        var applyStyle = new Dictionary<string, string>
	        {
		        {styleType, selectedFontStyle}
	        };

            variableReference.UpdateVariableReference(applyStyle, null);
        }

        #region IStyleManagement Members

        public bool IsUnitHidden
        {
            // True only for Collapsed; Visible and Hidden both give false.
            get { return variableReferenceViewModel.Value.IsUnitsHidden == Visibility.Collapsed; }
        }
        public bool ShowDescription
        {
            // As with IsUnitHidden, this is true only when the inner ShowDescription is Collapsed.
            get { return variableReferenceViewModel.Value.ShowDescription == Visibility.Collapsed; }
        }
        public bool IsNameHidden
        {
            get { return variableReferenceViewModel.Value.IsNameHidden == Visibility.Collapsed; }
        }

        public bool IsSpecificationHidden
        {
            // True only when the inner ShowSpecification is Collapsed.
            get { return variableReferenceViewModel.Value.ShowSpecification == Visibility.Collapsed; }
        }
        #endregion
        /******************************[Apply Font Style to Selected Node - End]**********************/
    }
}
