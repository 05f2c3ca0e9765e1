/*
 * A diagram node view model for a trend plot. It wraps an IPlotReference and attaches a single
 * label annotation built from it. Property changes on the reference are forwarded through mappings
 * that are built from this class's attributes, so dependent properties such as ItemStatus
 * re-raise. A weak subscription to the main flowsheet keeps the label's selectability in step with
 * IsLabelPositionLocked. CleanUp detaches both subscriptions and PostCleanUp then drops the
 * reference, so CleanUp must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using Newtonsoft.Json.Linq;

using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;

using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;

// ReSharper disable NotResolvedInText

namespace SimCentral.Client.SimEditor.ViewModel
{
	///<summary>
	///  This is a Node implementation that represents a plot(trend) in a flowsheet diagram.
	///</summary>
	internal class SimTrendViewModel : SimGraphicalObjectViewModel, ISimPlotViewModel, IResetSize
	{
		#region  New Properties

        /// <summary>
        /// Set once during construction and set to null in PostCleanUp; almost every member
        /// dereferences it, so nothing may use this object after PostCleanUp.
        /// </summary>
        public IPlotReference PlotReference { get; private set; }

        #endregion

        #region Extensions

	    /// <summary>
	    /// A constant false, so this plot view model never accepts vectors.
	    /// </summary>
	    public bool CanAddVector => false;

	    #endregion Extensions

	    #region Constructors
		/// <summary>
		/// Initializes a new instance of the SimTrendViewModel class.
		/// </summary>
		/// <param name="trendReference">
		/// The trend reference.
		/// </param>
		/// <param name="assignedWriter">
        /// The server Writer in charge of applying changes.
		/// </param>
        /// <param name="resourceDictionary">
		/// A dictionary that holds common Resources.
		/// </param>
        /// <param name="dataAccess">
		/// Data access used by the underlying value converters.
		/// </param>
		public SimTrendViewModel(IPlotReference trendReference, IServerWriter assignedWriter, IDictionary resourceDictionary, IClientDataAccess dataAccess, IDisplayMessageService displayMessageService)
			: base(trendReference, assignedWriter)
		{
			// Checked here because AddVariable uses the service only later, where a null would
			// surface far from its cause.
			displayMessageService.ThrowIfNullArgument("displayMessageService");

			InitializeSimTrendViewModel(trendReference, resourceDictionary, dataAccess, displayMessageService);
		}

		private void InitializeSimTrendViewModel(IPlotReference trendReference, IDictionary resourceDictionary, IClientDataAccess dataAccess, IDisplayMessageService inDisplayMessageService)
		{
			// PlotReference must be assigned before the later steps, because the flowsheet
			// handler, the reference event and UpdateLabelLockState all dereference it.
			InitTrendReference(trendReference);
			SetAnnotations(CreateAnnotations(trendReference, resourceDictionary, dataAccess));
			InitFlowSheetPropertyChanged();
			SetTrendReferenceEvent();
			InitDisplayMessageService(inDisplayMessageService);
			// InitConstraints zeroes AnnotationConstraints, so UpdateLabelLockState must follow
			// it; in the other order the label would end up unselectable whatever the lock state.
			InitConstraints();
			UpdateLabelLockState();
		}

		private void InitFlowSheetPropertyChanged()
		{
			// Weak-event subscription to every property change ("" name) of the main flowsheet,
			// removed again in CleanUp.
			PropertyChangedEventManager.AddHandler(PlotReference.Sim.MainFlowsheet, FlowSheetPropertyChanged, "");
		}

		private void InitConstraints()
        {
			// Clears only the Rotatable bit and keeps the other node constraints set by the base.
			Constraints &= ~NodeConstraints.Rotatable;
			// Removes every annotation capability; UpdateLabelLockState adds back only Select, and
			// only when the flowsheet is unlocked.
			AnnotationConstraints = 0;
		}

		private void InitDisplayMessageService(IDisplayMessageService inDisplayMessageService)
		{
			displayMessageService = inDisplayMessageService;
		}


        private void InitTrendReference(IPlotReference trendReference)
        {
            PlotReference = trendReference;           
		}

		private void SetTrendReferenceEvent()
		{
			// Strong subscription; CleanUp must remove it, or the reference keeps this view model
			// reachable.
			PlotReference.PropertyChanged += GenericTrendReferencePropertyChanged;
		}

		static ObservableCollection<IAnnotation> CreateAnnotations(IPlotReference trendReference, IDictionary resourceDictionary, IClientDataAccess dataAccess)
		{
			return new ObservableCollection<IAnnotation>
                       {
                           new SimPlotLabelViewModel(
						trendReference, 
						resourceDictionary, 
						dataAccess)
                       };
		}

		IDisplayMessageService displayMessageService;


		void FlowSheetPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the lock flag matters here; all other flowsheet changes are ignored.
			if (e.PropertyName == "IsLabelPositionLocked")
			{
				UpdateLabelLockState();
			}
		}
		#endregion Constructors

		#region Methods

		public void AddVariable(string variableFullName)
		{
            // The as-cast yields null when the owner is not an ITrend, and the null check below
            // rejects that case.
            var trend = PlotReference.Owner as ITrend;
            trend.ThrowIfNullArgument("trend");
            // A false result is reported as a duplicate: adding "X" to a trend that already has it
            // shows a message naming "X" and this plot.
            if (trend.AddTrendTimeSeries(variableFullName) == false)
			{
				var message = string.Format(CultureInfo.CurrentCulture, "The variable or parameter '{0}' is already added to the Trend '{1}'", variableFullName, PlotReference.Name);
                displayMessageService.DisplayMessage(message);
			}
		}

		#endregion Methods

		#region Mapping

		/// <summary>
		/// Built once per type by reflection over this class and shared by all instances.
		/// </summary>
		static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<SimTrendViewModel>();
		private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<SimTrendViewModel>();


		private void GenericTrendReferencePropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// First re-raises the view-model properties mapped to the changed model property, then
			// invokes the mapped methods.
			MappedPropertyChanged(PropertiesMapping, args);
			MappedMethodInvoke(MethodsMapping, args);
		}

		#endregion

		#region Virtual properties

		/****************************************[ SimObject ]*****************************************/
		public override ISimObject SimObject { get { return PlotReference; } }
		/********************************[ GraphicalObjectName ]***************************************/
        public override string GraphicalObjectName { get { return PlotReference.Owner.Name; } }
		/*******************************[ AutomationIdentifier ]***************************************/
		public override string AutomationId { get { return PlotReference.Owner.Name; } }
		#endregion Virtual properties

		/// <summary>
		/// Update lock state.
		/// </summary>
		public void UpdateLabelLockState()
		{
			// When locked, only the Select bit is cleared so the label cannot be selected; when
			// unlocked, only that bit is set again.
			if (PlotReference.Sim.MainFlowsheet.IsLabelPositionLocked)
			{
				AnnotationConstraints &= ~AnnotationConstraints.Select;
			}
			else
			{
				AnnotationConstraints |= AnnotationConstraints.Select;
			}
		}
		
		/********************************[ ItemStatus - Start ]*****************SimTrendViewModel*********/
		[DependsOn("Name")]
	    [DependsOn("OffsetX")]
	    [DependsOn("OffsetY")]
	    [DependsOn("Height")]
	    [DependsOn("Width")]
	    [DependsOn("RotateAngle")]
	    public override JObject ItemStatus
	    {
	        get
	        {
	            // A new JSON snapshot of the owner name and geometry is built on every read; the
	            // DependsOn attributes name the model properties that re-raise it.
	            return JObject.FromObject(new
	            {
	                TrendName = PlotReference.Owner.Name,
	                Geometry = new
	                {
	                    PlotReference.OffsetX,
	                    PlotReference.OffsetY,
	                    PlotReference.Height,
	                    PlotReference.Width,
	                    PlotReference.RotateAngle
	                }
	            });
	        }
	    }
		/*********************************[ ItemStatus - End ]***********************SimTrendViewModel*********/

        public override void CleanUp()
        {
			// Unsubscribes while PlotReference is still set, since PostCleanUp clears it
			// afterwards.
			PlotReference.PropertyChanged -= GenericTrendReferencePropertyChanged;
			PropertyChangedEventManager.RemoveHandler(PlotReference.Sim.MainFlowsheet, FlowSheetPropertyChanged, "");
            base.CleanUp();
        }

        public override void PostCleanUp()
        {
			// After this, SimObject, the name properties and ItemStatus would all throw on the
			// null reference.
			PlotReference = null;
            base.PostCleanUp();
        }
	}
}
