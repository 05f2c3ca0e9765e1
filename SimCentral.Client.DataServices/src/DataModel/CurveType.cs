/*
 * Keeps a client-side curve type in step with server unit-of-work messages by routing each new,
 * clean, dirty or removed item by its ItemType. Variables go to independent, dependent or
 * parametric collections, and the other items go to curve sets, curve tables or graphical objects.
 * Creation requests go the other way: CreateObject builds a unit of work with GenerateUowForCreate
 * and hands it to the client data access. Booleans and integers in messages are unmarshaled onto
 * the MarshalKey properties IsError and Scaled. A static helper finds display units for a
 * variable's server type, and data extensions are delegated to a held DataExtension instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Proxy.ISimSessionService;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class CurveType : GraphicalContainer, ICurveType, IDataExtension
    {
        #region Types, etc...
        /// <summary>
        /// One marshaler is shared by every instance and maps message keys onto this type's
        /// MarshalKey properties.
        /// </summary>
        static readonly Marshaler Marshaler = new(typeof(CurveType));
        /// <summary>
        /// Passed as the graphic strings when a CurveTypeVariable is created, so the new variable
        /// carries a Type of Dependent; the next line does the same for Parametric.
        /// </summary>
        static readonly IReadOnlyDictionary<string, string> DependentVariableType = new Dictionary<string, string> { { "Type", "Dependent" } };
        static readonly IReadOnlyDictionary<string, string> ParametricVariableType = new Dictionary<string, string> { { "Type", "Parametric" } };
        #endregion


        bool isError;
        public CurveType(ISimObject owner, string name) : base(owner, name, nameof(CurveType))
        {
        }

        public CurveType(ISimObject owner, ItemMsg item) : base(owner, nameof(CurveType), item)
        {
        }
        /// <summary>
        /// Independent variables are the only collection that gets forwarded child unit-of-work
        /// messages in ProcessUnitOfWork and has its primary keys refreshed in UpdatePrimaryKey.
        /// </summary>
        public SimObjectCollection<CurveTypeVariable> IndependentVariables { get; } = new SimObjectCollection<CurveTypeVariable>();

        public SimObjectCollection<CurveTypeVariable> DependentVariables { get; } = new SimObjectCollection<CurveTypeVariable>();

        public SimObjectCollection<CurveTypeVariable> ParametricVariables { get; } = new SimObjectCollection<CurveTypeVariable>();

        public SimObjectCollection<CurveTypeCurveSet> CurveSets { get; } = new SimObjectCollection<CurveTypeCurveSet>();

        public SimObjectCollection<CurveTypeTable> CurveTables { get; } = new SimObjectCollection<CurveTypeTable>();

        /// <summary>
        /// A curve type belongs to no owner collection, so any caller reading this property gets an
        /// InvalidOperationException.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        #region ICurveType implementation...
        /// <summary>
        /// Marked for unmarshaling, so message booleans reach this property through
        /// ProcessDirtyItemMsgBooleans and SetProperty raises the change.
        /// </summary>
        [MarshalKey]
        public bool IsError
        {
            get { return isError; }
            set { SetProperty(ref isError, value, nameof(IsError)); }
        }

        public override string UserFriendlyName => "Curve";

        bool scaled;
        [MarshalKey]
        public bool Scaled
        {   
            get { return scaled; }
            set { SetProperty(ref scaled, value, nameof(Scaled)); }
        }

        #endregion
                
        #region ISequencible implementation...
        /// <summary>
        /// Overriden to handle CurveVariables (which can have VariableTypes for child objects occuring in the
        /// message item!)...
        /// </summary>
        /// <param name="work"></param>
        public override void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            base.ProcessUnitOfWork(work);
            // This is to handle the "Variable...ItemsType" notifications! Note that we have to wait till after
            // the "above" processing of the messgage (in order for the original base object to at least exist)!
            if (PrimaryKeyInfo.ChildMatchMessage(work))
            {
                // A message key with more levels than ours is addressed to a child; for example, a
                // two-level parent key and a three-level message key send the work on to the
                // matching variable.
                var primaryKey = new PrimaryKey(work.Namespace, work.NameKey);
                var parentKeyLength = PrimaryKeyInfo.OriginalLevels.Count;
                // Only the independent variables are searched, and the null-conditional call drops
                // the message when no variable has that ObjectId.
                if (primaryKey.OriginalLevels.Count > parentKeyLength)
                {
                    // We now know that this message is for a variable object (but because we could be "remoteName" our (child!)...
                    IndependentVariables.GetSimObject(work.ObjectId)?.ProcessUnitOfWork(work);
                }
            }
        }
        /// <summary>
        /// Unmarshal any message booleans that map to our properties...
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            // Fills IsError and Scaled from itemMsg.Bools after the base class has handled its own
            // booleans.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        /// <summary>
        /// Returns false when ClientDataModel is null or no unit of work could be built. True only
        /// means the update was awaited and sent; it does not mean the new object is already in any
        /// collection here.
        /// </summary>
        public async Task<bool> CreateObject(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> graphicStrings)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, null, null);
                if (uow != null)
                {
                    await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    return true;
                }
            }
            return false;
        }

        public Task<bool> AddDependentVariable()
        {
            // A dependent variable is requested with no model type and no doubles; its only string
            // is Type=Dependent.
            return CreateObject("CurveTypeVariable", null, null, DependentVariableType);
        }
        public Task<bool> AddParametricVariable()
        {
            return CreateObject("CurveTypeVariable", null, null, ParametricVariableType);
        }
        public Task<bool> AddCurveSet()
        {
            // A curve set is requested with no model type, doubles or strings.
            return CreateObject("CurveTypeCurveSet", null, null, null);
        }


        public override void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
            // The base class handles the items first, and the loop then adds or refreshes the
            // children this type owns.
            base.ProcessUnitOfWorkNewItems(items);
            foreach (var item in items)
            {
                switch(item.ItemType)
                {
                    case "GraphicalObject":
                        {
                            // Graphics completely redone for v10! Only add graphical objects for the MyCanvas (container itself)
                            // for selections. This is intended to display (on the browser version) what's been selected and has no
                            // effect on the hosted service...
                            if (item.Name == null)
                            {
                                // An unnamed graphical item becomes MyCanvas, which is the name
                                // the null-ItemType dirty branch later looks up.
                                item.Name = "MyCanvas";
                            }
                            // Reusing a graphic found by ObjectId means a repeated new or clean
                            // item updates it rather than adding a duplicate.
                            var selectedGraphic = GetGraphicalObject(item.ObjectId);
                            if (selectedGraphic == null)
                            {
                                selectedGraphic = new GraphicalObject(this, item);
                                GraphicalObjects.Add(selectedGraphic);
                            }
                            selectedGraphic.ProcessDirtyItemMsg(item);
                        }
                        break;
                    case "CurveTypeVariable":
                        // An existing variable is refreshed rather than added again.
                        AddNewCurveVariable(item);
                        break;
                    case "CurveTypeTable":
                        // A table is created only if missing, but its doubles and strings are
                        // applied either way.
                        AddNewCurveTableAndProcessItemMsg(item);
                        break;
                    case "CurveTypeCurveSet":
                        // An existing curve set is not added again.
                        AddNewCurveSet(item);
                        break;
                }
            }
        }

        //
        // Settings of booleans will end up generating "cleanItems" for things like "Scaled"...
        //
        public override void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkCleanItems(items);
            // Note that we don't know what type the clean items are (documentation wrong?), so we simply
            // pass the message to ourselves and (hopefully?) do the "right thing"...
            ProcessUnitOfWorkNewItems(items);
        }

        public override void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);
            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "GraphicalObject":
                        // A dirty graphic that is not already held is ignored rather than created.
                        var dirtyGraphicalObject = (ISimObject)GraphicalObjects.GetSimObject(item.ObjectId);
                        if (dirtyGraphicalObject != null)
                        {
                            dirtyGraphicalObject.ProcessDirtyItemMsg(item);
                        }
                        break;
                    case "CurveTypeVariable":
                        // The item does not say which collection holds the variable, so all three
                        // collections are given the item.
                        IndependentVariables.ProcessUnitOfWorkDirtyItems(item);
                        DependentVariables.ProcessUnitOfWorkDirtyItems(item);
                        ParametricVariables.ProcessUnitOfWorkDirtyItems(item);
                        break;
                    case "CurveTypeTable":
                        CurveTables.ProcessUnitOfWorkDirtyItems(item);
                        break;
                    case "CurveTypeCurveSet":
                        CurveSets.ProcessUnitOfWorkDirtyItems(item);
                        break;
                    // Items with no ItemType are treated as changes to the MyCanvas graphic and
                    // are skipped when no such graphic exists.
                    case null:
                        // Update MyCanvas object if required...
                        var graphicsObject = (ISimObject)GraphicalObjects.GetSimObject("MyCanvas");
                        if (graphicsObject != null)
                        {
                            graphicsObject.ProcessDirtyItemMsg(item);
                        }
                        break;
                }
            }
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            // The integer counterpart of the boolean unmarshaling, applied after the base class's
            // integers.
            Marshaler.UnmarshalKeyedProperties<int>(itemMsg.Ints, this);
        }

        public override void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);
            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "CurveTypeVariable":
                        // This is coming from our parent, which might have variables with Type Dependent or Parametric...
                        DependentVariables.ProcessRemovedItems(item);
                        ParametricVariables.ProcessRemovedItems(item);
                        break;
                    case "CurveTypeCurveSet":
                        CurveSets.ProcessRemovedItems(item);
                        break;
                    case "CurveTypeTable":
                        // A curve table item may remove the whole table or only some of its
                        // contents.
                        RemoveCurveTableOrCurveTableItems(item);
                        break;
                }
            }
        }

        //
        // We own our independent variables...these can change!
        //
        public override void UpdatePrimaryKey()
        {
            base.UpdatePrimaryKey();
            // The owned independent variables refresh their keys only after the base has updated
            // this object's own key.
            IndependentVariables.UpdatePrimaryKeys();
        }

        #endregion

        #region Public methods...
        /// <summary>
        /// Utility method to get the correct units to display based on the selectedCurveTypeVariable type (int, double, string)...
        /// </summary>
        public static List<string> GetCurveTypeVariableUnits(CurveTypeVariable selectedCurveTypeVariable)
        {
            // Matches on the selected variable's ServerVarType against every variable type in the
            // client data model.
            var matchingServerTypeVarTypes = ServerFactory.ClientDataModel.AllVariableTypes.Where(variableType => variableType.VarType == selectedCurveTypeVariable.ServerVarType);
            // Reuses the sequence if it is already an array, so the filter is not enumerated
            // twice.
            var matchingServerTypeVarTypeArray = matchingServerTypeVarTypes as VariableType[] ?? matchingServerTypeVarTypes.ToArray();
            List<string> displayUnits= new List<string>();

            // Only the first matching variable type supplies units, and when nothing matches the
            // result is an empty list.
            if (matchingServerTypeVarTypeArray.Length!=0)
            {
                displayUnits.Clear();
                displayUnits.AddRange(matchingServerTypeVarTypeArray.First().Units);
            }

            return displayUnits;
        }
        #endregion

        #region Private methods...
        void AddNewCurveTableAndProcessItemMsg(ItemMsg item)
        {
            // The Dependent name is read with the indexer, while CurveSet is optional and read
            // with TryGetValue.
            var dependentName = item.Strings["Dependent"];
            item.Strings.TryGetValue("CurveSet", out string curveSetName);
            var dependent = this.DependentVariables.GetSimObject (dependentName);
            var curveSet = this.CurveSets?.GetSimObject(curveSetName);
            // Dependent and curve-set links are bound only when a table is first built; an
            // existing table keeps its links and just takes the new doubles and strings.
            var curveTypeTable = CurveTables.GetSimObject(item.ObjectId);

            if (curveTypeTable==null)
            {
                curveTypeTable = new CurveTypeTable(this, item, dependent, curveSet);
                CurveTables.Add(curveTypeTable);
            }

            curveTypeTable.ProcessNewItemMsgDoubles(item);
            curveTypeTable.UpdateStringsFromItemMsg(item);
        }

        void AddNewCurveVariable(ItemMsg item)
        {
            // Looks through all three variable collections so that a variable already held
            // anywhere is refreshed instead of being added a second time.
            var existingVariable = IndependentVariables.GetSimObject(item.ObjectId) ?? DependentVariables.GetSimObject(item.ObjectId) ?? ParametricVariables.GetSimObject(item.ObjectId);
            if (existingVariable != null)
            {
                existingVariable.ProcessDirtyItemMsg(item);
                return;
            }
            // Dependent is the default: a missing CurveVariableType string, or one such as "Other"
            // that matches no case, leaves the variable dependent.
            var curveVariableType = CurveVariableType.Dependent;
            if (item.Strings.TryGetValue("CurveVariableType", out string curveVariableTypeString))
            {
                switch (curveVariableTypeString)
                {
                    case "Independent":
                        curveVariableType = CurveVariableType.Independent;
                        break;
                    case "Dependent":
                        curveVariableType = CurveVariableType.Dependent;
                        break;
                    case "Parametric":
                        curveVariableType = CurveVariableType.Parametric;
                        break;
                }
            }
            // The variable is placed in its collection before its values are applied from the same
            // item.
            var curveVariable = new CurveTypeVariable(this, item, curveVariableType);
            switch (curveVariableType)
            {
                case CurveVariableType.Independent:
                    IndependentVariables.Add(curveVariable);
                    break;
                case CurveVariableType.Dependent:
                    DependentVariables.Add(curveVariable);
                    break;
                case CurveVariableType.Parametric:
                    ParametricVariables.Add(curveVariable);
                    break;
            }
            curveVariable.ProcessDirtyItemMsg(item);
        }

        void AddNewCurveSet(ItemMsg item)
        {
            // An existing curve set returns at once, so the doubles in a repeated item are not
            // applied here.
            if (CurveSets.GetSimObject(item.ObjectId) != null)
            {
                return;
            }
            var curveSet = new CurveTypeCurveSet(this, item);
            // Each double in the item becomes an initial entry in the new set's parameter
            // dictionary.
            foreach (var sv in item.Doubles)
            {
                curveSet.ParameterDictionary.Add(sv.Key, sv.Value);
            }
            CurveSets.Add(curveSet);
        }


        private void RemoveCurveTableOrCurveTableItems(ItemMsg item)
        {
            CurveTypeTable ct = CurveTables.GetSimObject(item.ObjectId);
            // The table is dropped whole only when a RemoveTable boolean key is present; its value
            // is not checked. Subscriptions are cleared before removal.
            if(ct != null && item.Bools != null && item.Bools.ContainsKey("RemoveTable"))
            {
                ct.ClearAllSubscriptions();
                CurveTables.Remove(ct);
                // Clearing the reference makes the next line skip a removed table; otherwise the
                // table handles the removed item itself, and an unknown ObjectId does nothing.
                ct = null;
            }
            ct?.ProcessUnitOfWorkRemovedItems(item);
        }

        #endregion

        #region IDataExtension...

        /// <summary>
        /// Holds all extensions; the members below only delegate to it.
        /// </summary>
        readonly DataExtension dataExtension = new DataExtension();

        public IReadOnlyDictionary<Type, object> DataExtensions => this.dataExtension.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => this.dataExtension.NamedDataExtensions;

        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.dataExtension.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            return this.dataExtension.GetExtension<T>();
        }

        #endregion
    }
}
