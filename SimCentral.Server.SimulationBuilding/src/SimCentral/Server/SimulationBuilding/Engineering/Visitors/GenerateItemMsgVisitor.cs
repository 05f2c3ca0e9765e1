/*
 * Builds an ItemMsg that describes one simulation object by double dispatch. GenerateItemMsg picks
 * a visitor, calls Accept on the object, and returns the message that the matching Visit method
 * filled in. Most Visit methods hand the shared itemMsg to a static AssembleItemMsg helper for
 * their object kind. Graphical objects, containers, simulations, slates and snapshots write their
 * keys here directly. Each visitor instance owns one message, so a fresh instance is needed per
 * object, and CreateEmptyItemMsg builds only the identifying header without visiting anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using VariableUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.VariableUnitOfWorkProcessor;
using SimObjectUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.SimObjectUnitOfWorkProcessor;
using ParameterUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.ParameterUnitOfWorkProcessor;
using ModelItemMsgMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelItemMsgMethods;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using EquationUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.EquationUnitOfWorkProcessor;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
    /// <summary>
    ///   A visitor object that generates ItemMsg messages for a particular object.
    /// </summary>
    public class GenerateItemMsgVisitor : SimObjectVisitor
    {
        /// <summary>
        /// The one message that every Visit method of this instance adds to; it is created with the
        /// visitor and read through ItemMsg once Accept returns.
        /// </summary>
        private readonly ItemMsg itemMsg = new ItemMsg();

        /// <summary>
        ///   Gets the message containing the item-specific message values.
        /// </summary>
        public ItemMsg ItemMsg
        {
            get { return this.itemMsg; }
        }

        /// <summary>
        ///   Create an empty itemMsg object for a particular SimObject
        /// </summary>
        public static ItemMsg CreateEmptyItemMsg(ISimObject simObject)
        {
            // Only the identity fields (name, item type name, revision and id) are filled, so the
            // result names the object without carrying any of its values.
            ItemMsg retval = new ItemMsg
            {
                Name = simObject.Name,
                ItemType = SimObject.ItemTypeName(simObject.ItemType),
                ObjectRevision = simObject.Revision,
                ObjectId = simObject.ObjectId
            };
            // ModelType is set only for objects that implement IModelBase; for all others it keeps
            // its default.
            if (simObject is IModelBase modelBase) retval.ModelType = modelBase.ModelType;
            return retval;
        }

        /// <summary>
        ///   Generate an ItemMsg message for a particular SimObject
        /// </summary>
        public static ItemMsg GenerateItemMsg(ISimObject simObject)
        {
            // Objects of these library-side kinds go to the library management visitor, and its
            // message is returned instead; every other object falls through to this class's own
            // visitor.
            if (simObject is IGraphicalObject ||
              simObject is IModelType ||
              simObject is IPortType ||
              simObject is IParameter ||
              simObject is IConnection ||
              simObject is ILmExternalDllInterface ||
              simObject is ILmEquation ||
              simObject is ILmModelBase ||
              simObject is IVariable ||
              simObject is IAbstractCondition ||
              simObject is IFluidType ||
              simObject is IFluidDisplayItem ||
              simObject is ICurveType ||
              simObject is ICutSetType ||
              simObject is IAssayType ||
              simObject is IFluidComponent ||
              simObject is IBlend ||
              simObject is IBlendAssay ||
              simObject is IGroup)
            {
                LibraryManagement.Engineering.Visitors.GenerateItemMsgVisitor visitor =
                  new LibraryManagement.Engineering.Visitors.GenerateItemMsgVisitor();
                // Accept dispatches to whichever Visit method of the visitor matches the object's
                // concrete kind, and that method fills the visitor's message.
                simObject.Accept(visitor);
                return visitor.ItemMsg;
            }
            else
            {
                GenerateItemMsgVisitor visitor = new GenerateItemMsgVisitor();
                simObject.Accept(visitor);
                return visitor.ItemMsg;
            }
        }

        /// <summary>
        ///   Visits an Equation.
        /// </summary>
        /// <param name="equation"></param>
        public override void VisitEquation(Equation equation)
        {
            // Equations, models, parameters, plain SimObjects and variable instances all delegate
            // to a matching AssembleItemMsg helper that writes into this visitor's message.
            EquationUnitOfWorkProcessor.AssembleItemMsg(equation, this.itemMsg);
        }

        /// <summary>
        ///   Visits a graphical container.
        /// </summary>
        public override void VisitGraphicalContainer(GraphicalContainer graphicalContainer)
        {
            // Each child's raw doubles are flattened into one message with keys of the form
            // GD:<child name>:<key>, so a child named Pump1 with key Width gives GD:Pump1:Width.
            // The load visitor's LoadDoubles methods split keys of this form back into an object
            // name and a property.
            foreach (var childObject in graphicalContainer.GraphicalObjects)
            {
                // ToList takes a snapshot of the entries, so the loop walks a list copy rather
                // than the child's dictionary itself.
                foreach (var kvp in childObject.DoublesDictionaryRaw.ToList())
                {
                    string key = "GD:{0}:{1}".FormatWith(childObject.Name, kvp.Key);
                    this.itemMsg.AddDouble(key, kvp.Value);
                }
            }
        }

        /// <summary>
        ///   Visits a GraphicalObject.
        /// </summary>
        public override void VisitGraphicalObject(GraphicalObject graphicalObject)
        {
            // The message's Doubles and Strings are replaced by copies of the object's
            // dictionaries only when those are non-empty, so an object with no entries leaves what
            // the message already held.
            if (graphicalObject.DoublesDictionaryRaw.Count > 0)
                this.itemMsg.Doubles = new Dictionary<string, double>(graphicalObject.DoublesDictionaryRaw);

            if (graphicalObject.StringsDictionary.Count > 0)
                this.itemMsg.Strings = new Dictionary<string, string>(graphicalObject.StringsDictionary);

            // Shape defaults are added after the copy and only for keys the object did not supply,
            // so values from the object always win; the brush default is a two-stop linear
            // gradient written as XAML.
            if (this.itemMsg.Strings.ContainsKey("ShapeBrush") == false)
            {
                this.itemMsg.AddString("ShapeBrush",
                  @"<LinearGradientBrush xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" EndPoint=""0,1"" StartPoint=""0,0"">
                   <LinearGradientBrush.GradientStops>
                     <GradientStop Color=""#FFFAFBE9"" Offset=""0"" />
                     <GradientStop Color=""#FF6495ED"" Offset=""1"" />
                  </LinearGradientBrush.GradientStops>
              </LinearGradientBrush>");
            }
            if (this.itemMsg.Strings.ContainsKey("ShapeDefaultBorderColor") == false)
            {
                this.itemMsg.AddString("ShapeDefaultBorderColor", "Black");
            }
            if (this.itemMsg.Strings.ContainsKey("ShapeDefaultBorderSize") == false)
            {
                this.itemMsg.AddString("ShapeDefaultBorderSize", "1");
            }
        }


        /// <summary>
        ///   Visits a Model.
        /// </summary>
        public override void VisitModel(ModelBase model)
        {
            ModelItemMsgMethods.AssembleItemMsg(model, this.itemMsg);
        }

        /// <summary>
        ///   Visits a Parameter.
        /// </summary>
        public override void VisitParameter(Parameter parameter)
        {
            ParameterUnitOfWorkProcessor.AssembleItemMsg(parameter, this.itemMsg);
        }

        /// <summary>
        ///   Visits a SimObject.
        /// </summary>
        /// <param name="simObject">the object to visit</param>
        public override void VisitSimObject(ISimObject simObject)
        {
            SimObjectUnitOfWorkProcessor.AssembleItemMsg(simObject, this.itemMsg);
        }

        /// <summary>
        ///   Visits a ISimulation.
        /// </summary>
        /// <param name="simulation">the object to visit</param>
        public override void VisitSimulation(ISimulation simulation)
        {
            // The degree-of-freedom counts come from the main flowsheet, while the mode values
            // come from the simulation and are sent as their enum names.
            IInternalFlowsheet flowsheet = simulation.MainFlowsheet;
            this.itemMsg.AddInt("DisplayDegreesOfFreedom", flowsheet.DisplayDegreesOfFreedom);
            this.itemMsg.AddInt("NumberOfUnderSpecifications", flowsheet.NumberOfUnderSpecifications);
            this.itemMsg.AddInt("NumberOfOverSpecifications", flowsheet.NumberOfOverSpecifications);
            this.itemMsg.AddString("SolveSufficiencyMode", simulation.SolveSufficiencyMode.ToString());
            this.itemMsg.AddString("Mode", simulation.CurrentSimulationMode.ToString());
            this.itemMsg.AddString("DynamicsMode", simulation.CurrentDynamicsMode.ToString());
            // MissingModelTypes is written only when the flowsheet flags a missing model type, so
            // otherwise the key is absent from the message.
            if(simulation.MainFlowsheet.ModelTypeMissing)
            {
                this.itemMsg.AddString("MissingModelTypes", MissingModelTypes(simulation));
            }
        }

        /// <summary>
        ///   Visits an Slate.
        /// </summary>
        /// <param name="slate">the object to visit</param>
        public override void VisitSlate(Slate slate)
        {
            // The three fixed slate keys are written first, then each variable type under its own
            // key; the load visitor's IsProperty list skips these fixed keys when reading them
            // back, so they do not end up among the variable types.
            this.itemMsg.AddString("Category", slate.Category);
            this.itemMsg.AddString("SlateType", slate.SlateType);
            this.itemMsg.AddString("UpdateSlateDescription", slate.Description);
            foreach (KeyValuePair<string, string> kvp in slate.VariableTypes)
            {
                this.itemMsg.AddString(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        ///   Visits an ISimulation Snapshot.
        /// </summary>
        /// <param name="snapshot">the object to visit</param>
        public override void VisitSnapshot(ISnapshot snapshot)
        {
            this.itemMsg.AddBool("IsSolved", snapshot.IsSolved);
            this.itemMsg.AddBool("IsAutoSnapshot", snapshot.IsAutoSnapshot);
            this.itemMsg.AddString("SimulationMode", snapshot.SimulationMode.ToString());
            // The creation date is formatted with the invariant culture so the text does not
            // depend on the server's locale.
            this.itemMsg.AddString("CreatedDate", snapshot.CreatedDate.ToString(CultureInfo.InvariantCulture));
            this.itemMsg.AddBool("HasHistory", snapshot.HasHistory);
            this.itemMsg.AddString("SnapshotActions", snapshot.SnapshotActions.ToString());
        }

        /// <summary>
        ///   Visits a Variable.
        /// </summary>
        /// <param name="variableInstance">the object to visit</param>
        public override void VisitVariableInstance(IVariableInstance variableInstance)
        {
            VariableUnitOfWorkProcessor.AssembleItemMsg(variableInstance, this.itemMsg);
        }


        // Private and helper methods ...
        #region helper
        private static string MissingModelTypes(ISimulation simulation)
        {
            // Joins the missing model type names with ';' and then drops the trailing separator:
            // for names A and B the builder holds A;B; and the result is A;B. With no names the
            // builder stays empty and nothing is removed.
            var retval = PooledStringBuilder.GetInstance();
            var sb = retval.Builder;
            foreach (var model in simulation.MainFlowsheet.MissingModelTypes)
            {
                sb.Append(model);
                sb.Append(';');
            }
            if (sb.Length > 1)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return retval.ToStringAndFree();
        }
        #endregion
    }
}
