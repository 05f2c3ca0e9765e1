/*
 * Diagram-node view model for a simulation table. Construction stores the ITable, attaches a
 * single name label as the node's annotation, and subscribes to the table and to the main
 * flowsheet of its simulation. Table property changes are turned into view-model notifications and
 * method calls through two type-level mappings. The flowsheet's IsLabelPositionLocked flag decides
 * whether the label can be dragged. CleanUp detaches both subscriptions and must run before
 * PostCleanUp, because PostCleanUp clears Table and CleanUp dereferences it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using Extensions = Ixvoto.Utilities.Utilities.Extensions;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    internal class SimTableViewModel : SimGraphicalObjectViewModel, ISimTableViewModel, IResetSize
    {
        /// <summary>
        /// Built once per type and shared by all instances; they map a table property name to the
        /// view-model properties to re-raise and the methods to invoke.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<SimTableViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<SimTableViewModel>();
        public ITable Table { get; private set; }

        public SimTableViewModel(ITable table, IServerWriter assignedWriter, IDictionary resourceDictionary, IClientDataAccess dataAccess)
            : base(table, assignedWriter)
        {
            Extensions.ThrowIfNullArgument(table, "table");
            Extensions.ThrowIfNullArgument(resourceDictionary, "resourceDictionary");
            Extensions.ThrowIfNullArgument(dataAccess, "dataAccess");

            InitializeSimTableViewModel(table, resourceDictionary, dataAccess);
        }

        private void InitializeSimTableViewModel(ITable table, IDictionary resourceDictionary, IClientDataAccess dataAccess)
        {
            Table = table;
            SetAnnotations(CreateAnnotations(table, resourceDictionary, dataAccess));
            InitFlowSheetPropertyChanged();
            Table.PropertyChanged += TablePropertyChanged;
            // Order matters: InitConstraints resets AnnotationConstraints to None, then
            // UpdateLabelLockState adds Draggable back when the flowsheet is unlocked. Swapped, an
            // unlocked table would end with labels that cannot be dragged.
            InitConstraints();
            UpdateLabelLockState();
        }

        private void FlowSheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLabelPositionLocked") UpdateLabelLockState();
        }

        private void InitFlowSheetPropertyChanged()
        {

            // Weak event subscription, so the flowsheet does not keep this view model alive; the
            // empty property name means the handler receives every property change, filtered in
            // FlowSheetPropertyChanged.
            PropertyChangedEventManager.AddHandler(Table.Sim.MainFlowsheet, FlowSheetPropertyChanged, string.Empty);
        }

        public void UpdateLabelLockState()
        {
            if (Table.Sim.MainFlowsheet.IsLabelPositionLocked)
            {
                // turn off the label moving constraint
                AnnotationConstraints &= ~AnnotationConstraints.Draggable;
            }
            else
            {
                // turn on the label moving constraint
                AnnotationConstraints |= AnnotationConstraints.Draggable;
            }
        }

        private void InitConstraints()
        {
            // Clears only the swimlane bit, so the table node does not take part in swimlane
            // containment while other node constraints stay as inherited.
            Constraints &= ~NodeConstraints.WithInSwimlane;
            AnnotationConstraints = AnnotationConstraints.None;
        }

        /// <summary>
        /// Exactly one annotation: the element label bound to the table's own data.
        /// </summary>
        private static ObservableCollection<IAnnotation> CreateAnnotations(ITable table, IDictionary resourceDictionary, IClientDataAccess dataAccess)
        {
            return new ObservableCollection<IAnnotation>
                {
                    new SimElementLabelViewModel(table, resourceDictionary, dataAccess)                    
                };
        }

        private void TablePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A single table change can both re-raise several mapped properties and run mapped
            // methods.
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }

        public override ISimObject SimObject
        {
            get { return Table; }
        }

        public override string AutomationId
        {
            get { return Table.Name; }
        }

        /// <summary>
        /// Raised again whenever any of these table properties changes, so the serialized status
        /// stays in step with the geometry.
        /// </summary>
        [DependsOn("Name", "OffsetX", "OffsetY", "Height", "Width", "RotateAngle")]
        public override JObject ItemStatus
        {
            get
            {
                // Shape example: a table at OffsetX 100, OffsetY 40 yields {"nodeName": name,
                // "itemInfo": {"left": 100, "top": 40, "height": …, "width": …, "rotation": …}}.
                return JObject.FromObject(new
                {
                    nodeName = Table.Name,
                    itemInfo = new
                    {
                        left = Table.OffsetX,
                        top = Table.OffsetY,
                        height = Table.Height,
                        width = Table.Width,
                        rotation = Table.RotateAngle
                    }
                });
            }
        }

        public override void PostCleanUp()
        {
            Table = null;
            base.PostCleanUp();
        }

        public override void CleanUp()
        {
            // Removal must use the same source and empty property name as the AddHandler call, or
            // the weak subscription stays in place.
            Table.PropertyChanged -= TablePropertyChanged;
            PropertyChangedEventManager.RemoveHandler(Table.Sim.MainFlowsheet, FlowSheetPropertyChanged, string.Empty);
            base.CleanUp();
        }
    }
}
