/*
 * Represents a simulation library on the client and routes server unit-of-work messages to
 * per-item-type managers. New, clean, dirty and removed items are looked up by their ItemType in
 * the shared, case-insensitive LibraryTypeManagers table and handed to the matching manager
 * together with this library; unknown types are logged rather than thrown. Child collections such
 * as models, fluid types and assay types are reached through those managers, and the assay type
 * manager, for one, keeps its collection in this library's data extensions. Outgoing create, paste
 * and delete requests are built as single-item UnitOfWorkMsg messages addressed to this library
 * and passed to ServerFactory.ClientDataAccess. Construction and renames keep the global and
 * per-simulation lists of available library names in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// This class contains the data necessary to represent a <see cref="Library"/>
    /// </summary>
    public class Library : SimObject, ILibrary
    {
        #region Fields

        /// <summary>
        /// Shared by every Library instance; maps a message ItemType to the manager that handles
        /// that kind of child. The comparer ignores case, so "model" and "MODEL" both reach the
        /// model manager. Every dispatch loop and the type check in DeleteLibraryItem go through
        /// this table, so a type missing here is logged as unknown or rejected.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, ILibraryTypeManager> LibraryTypeManagers = new Dictionary<string, ILibraryTypeManager>(StringComparer.OrdinalIgnoreCase)
        {
            ["Model"] = new LibraryModelTypeManager(),
            ["FluidType"] = new LibraryFluidTypeManager(),
            ["FluidComponent"] = new LibraryFluidComponentManager(),
            ["Blend"] = new LibraryBlendManager(),
            ["CurveType"] = new LibraryCurveTypeManager(),
            ["CutSetType"] = new LibraryCutSetTypeManager(),
            ["AssayType"] = new LibraryAssayTypeManager(),
            ["CutSetTypeTemperature"] = new LibraryCutSetTypeTemperatureManager(),
            ["DistillationGravity"] = new LibraryDistillationGravityManager()
        };

        /// <summary>
        /// Holds five of the same manager instances taken from LibraryTypeManagers, not new ones.
        /// Static initializers run in declaration order, so this field must stay below
        /// LibraryTypeManagers or the indexer would run against a null dictionary.
        /// </summary>
        public static readonly IReadOnlyCollection<ILibraryTypeManager> LibraryChildrenTypeManager =
            new[]
            {
                LibraryTypeManagers["Model"],
                LibraryTypeManagers["FluidType"],
                LibraryTypeManagers["CurveType"],
                LibraryTypeManagers["CutSetType"],
                LibraryTypeManagers["AssayType"]
            };

        /// <summary>
        /// Holds the Process, FluidFlow and Dynamics flags that ProcessDirtyItemMsgBooleans copies
        /// from server messages; assigned once in the constructor.
        /// </summary>
        public IModesForModelDragDropWarning ModelDragDropWarningModes { get; private set; }

        /// <summary>
        /// Backing store for the data extensions; the assay type manager keeps this library's assay
        /// type collection here.
        /// </summary>
        private readonly DataExtension dataExtensionImplementation = new DataExtension();
        /// <summary>
        /// Built only on first access through HelpObjectContainer, so a library that is never asked
        /// for help never creates a HelpContainer.
        /// </summary>
        private readonly Lazy<IHelpContainer> helpContainer;
        /// <summary>
        /// Starts true; RenamePostProcess only ever sets it to true, and otherwise it changes only
        /// through the public setter.
        /// </summary>
        private bool isAssociatedLibrary = true;

        #endregion // fields

        #region Constructors

        public Library(ISimObject owner, string name) : this(owner, name, null)
        {
        }

        /// <summary>
        /// The base class receives "Library" as the object type. The new name is then added to the
        /// client's global list of available libraries, and the drag-drop warning flags start with
        /// all three false.
        /// </summary>
        public Library(ISimObject owner, string name, ItemMsg item) : base(owner, name, "Library", item, null)
        {
            helpContainer = new Lazy<IHelpContainer>(() => new HelpContainer(this));
            SetAvailableLibrary(name);
            ModelDragDropWarningModes = new ModesForModelDragDropWarning();
        }

        /// <summary>
        /// Change-notifying holder for three flags. Each setter writes and raises PropertyChanged
        /// only when the value actually differs, so repeated server messages carrying the same
        /// value raise no events.
        /// </summary>
        private class ModesForModelDragDropWarning : IModesForModelDragDropWarning, INotifyPropertyChanged
        {
            public bool Process
            {
                get => process;
                set
                {
                    if (process != value)
                    {
                        process = value;
                        OnPropertyChanged();
                    }
                }
            }
            private bool process;
            public bool FluidFlow
            {
                get => fluidFlow;
                set
                {
                    if (fluidFlow != value)
                    {
                        fluidFlow = value;
                        OnPropertyChanged();
                    }
                }
            }
            private bool fluidFlow;
            public bool Dynamics
            {
                get => dynamics;
                set
                {
                    if (dynamics != value)
                    {
                        dynamics = value;
                        OnPropertyChanged();
                    }
                }
            }
            private bool dynamics;
            #region INotifyPropertyChanged
            public event PropertyChangedEventHandler PropertyChanged;

            [NotifyPropertyChangedInvocator]
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                // CallerMemberName fills propertyName with the calling property's name, for
                // example "Dynamics".
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }

        /// <summary>
        /// This method is used to create a new library in the available libraries
        /// </summary>
        /// <param name="name">Name of the new library</param>
        private static void SetAvailableLibrary(string name)
        {
            // Does nothing when the global list is null.
            ServerFactory.ClientDataModel.AvailableLibraries?.Add(name);
        }

        /// <inheritdoc cref="SimObject.RenamePostProcess"/>
        public override void RenamePostProcess(string oldName, string newName)
        {
            // Each open simulation that lists the old name gets it replaced by the new one, and
            // any simulation that then lists the new name marks this library as associated.
            // Example: renaming "A" to "B" while a simulation lists "A" removes "A", adds "B" and
            // sets IsAssociatedLibrary to true. The flag is never cleared here.
            if (ServerFactory.ClientDataModel.OpenSims != null)
            {
                foreach (ISimulation openSimulation in ServerFactory.ClientDataModel.OpenSims)
                {
                    if (openSimulation.AvailableLibraries != null &&
                        openSimulation.AvailableLibraries.Contains(oldName))
                    {
                        openSimulation.AvailableLibraries.Remove(oldName);
                        openSimulation.AvailableLibraries.Add(newName);
                    }
                    if (openSimulation.AvailableLibraries != null &&
                        openSimulation.AvailableLibraries.Contains(newName))
                    {
                        IsAssociatedLibrary = true;
                    }
                }
            }

            // The global list is updated after the per-simulation lists, and the rename pair is
            // recorded there as well.
            AddAvailableLibraries(oldName, newName);
        }

        /// <summary>
        /// This method is used to update the libraries based on name change
        /// </summary>
        /// <param name="oldName">Given old name</param>
        /// <param name="newName">Requested new name</param>
        private static void AddAvailableLibraries(string oldName, string newName)
        {
            // The old name is replaced only if it is present; a name that was never listed is not
            // added.
            if (ServerFactory.ClientDataModel.AvailableLibraries != null &&
                ServerFactory.ClientDataModel.AvailableLibraries.Contains(oldName))
            {
                ServerFactory.ClientDataModel.AvailableLibraries.Remove(oldName);
                ServerFactory.ClientDataModel.AvailableLibraries.Add(newName);
            }
            // Recorded on every rename, even when the old name was not in the list.
            ServerFactory.ClientDataModel.LibraryRenameInfo = new Tuple<string, string>(oldName, newName);
        }

        #endregion // constructors

        #region Properties
        #region Properties of children
        /// <summary>
        /// Gets the <see cref="Model"/>s owned by this library
        /// </summary>
        public SimObjectCollection<IModel> Models => LibraryModelTypeManager.GetLibraryData(this);

        /// <summary>
        /// Finds and returns the model with the specified name.
        /// </summary>
        /// <param name="modelName">The name of the model to find</param>
        /// <returns>The model that was found</returns>
        public IModel FindModel(string modelName) => LibraryModelTypeManager.FindModel(this, modelName);

        /// <summary>
        /// Gets the <see cref="FluidType"/>s owned by this library
        /// </summary>
        public SimObjectCollection<IFluidType> FluidTypes => LibraryFluidTypeManager.GetLibraryData(this);

        /// <summary>
        /// Set to true only while ClearAndUnregister removes the children, and reset to false
        /// afterwards.
        /// </summary>
        public bool Clear { get; set; }

        /// <summary>
        /// Gets the <see cref="CurveType"/>s owned by this library
        /// </summary>
        public SimObjectCollection<ICurveType> CurveTypes => LibraryCurveTypeManager.GetLibraryData(this).CurveTypes;

        /// <summary>
        /// Gets the <see cref="CutSetType"/>s owned by this library
        /// </summary>
        public SimObjectCollection<ICutSetType> CutSetTypes => LibraryCutSetTypeManager.GetLibraryData(this);

        /// <summary>
        /// Gets the <see cref="AssayType"/>s owned by this library
        /// </summary>
        public SimObjectCollection<IAssayType> AssayTypes => LibraryAssayTypeManager.GetLibraryData(this);
        #endregion // Properties of children
        /// <summary>
        /// This property is used to determine where if the library is associated to an opened simulation/ Dynamic simulation
        /// </summary>
        public bool IsAssociatedLibrary
        {
            get
            {
                return isAssociatedLibrary;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                isAssociatedLibrary = value;
                OnPropertyChanged();
            }
        }

        #endregion // properties

        #region Functions

        /// <summary>
        /// This function is used to send a small uow for creating item type in the library
        /// </summary>
        /// <param name="itemType">item type</param>
        public async Task CreateItemType(string itemType, Dictionary<string, string> strings = null)
        {
            // The returned task finishes after the awaited UpdateUnitOfWork call does; nothing is
            // sent when ClientDataModel is null.
            await UpdateUnitOfWorkToCreateItemTypeAsync(itemType, strings).ConfigureAwait(false);
        }

        /// <summary>
        /// This function is used to send a small uow for creating item type in the library
        /// </summary>
        /// <param name="itemType">item type</param>
        private async Task UpdateUnitOfWorkToCreateItemTypeAsync(string itemType, Dictionary<string, string> strings)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                // All header fields come from this library, so the message is addressed to it and
                // carries exactly one new item.
                var uow = new UnitOfWorkMsg
                {
                    Namespace = PrimaryKeyInfo.Namespace,
                    TopObjectId = TopObjectId,
                    ObjectId = ObjectId,
                    NameKey = PrimaryKeyInfo.OriginalKey,
                    ItemType = EOType,
                    MessageId = UnitOfWorkId,
                    NewItems = new[]
                    {
                        new ItemMsg
                        {
                            // The item carries no name and revision -1; the optional strings
                            // dictionary, which may be null, is passed through as the item's
                            // Strings.
                            Name = null,
                            ItemType = itemType,
                            ObjectRevision = -1,
                            Strings = strings
                        }
                    }
                };

                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// This function is used to send a small uow for creating models in the library
        /// </summary>
        public void PasteModel(string textType, string itemType)
        {
            // Same message shape as CreateItemType, but textType becomes the item's ModelType and
            // no strings are sent.
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = new UnitOfWorkMsg
                {
                    Namespace = PrimaryKeyInfo.Namespace,
                    TopObjectId = TopObjectId,
                    ObjectId = ObjectId,
                    NameKey = PrimaryKeyInfo.OriginalKey,
                    ItemType = EOType,
                    MessageId = UnitOfWorkId,
                    NewItems = new[]
                    {
                        new ItemMsg
                        {
                            Name = null,
                            ItemType = itemType,
                            ModelType = textType,
                            ObjectRevision = -1
                        }
                    }
                };

                // Not awaited, so the method returns without waiting for the send to finish.
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
            }
        }

        /// <summary>
        /// This function is used to send a small uow to delete the selected library item
        /// </summary>
        /// <param name="obj">Parent object</param>
        public void DeleteLibraryItem(ISimObject obj)
        {
            // Checked before anything else, so an unsupported type throws even when
            // ClientDataModel is null. The lookup ignores case, and the message lists every key
            // joined by " or ", for example "Model or FluidType or ...".
            if (!LibraryTypeManagers.ContainsKey(obj.EOType))
            {
                throw new ArgumentException("Deletion of Engineering Objects other than " + string.Join(" or ", LibraryTypeManagers.Keys) + " is not supported");
            }
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = new UnitOfWorkMsg
                {
                    Namespace = PrimaryKeyInfo.Namespace,
                    TopObjectId = TopObjectId,
                    ObjectId = ObjectId,
                    NameKey = PrimaryKeyInfo.OriginalKey,
                    ItemType = EOType,
                    MessageId = UnitOfWorkId,
                    RemovedItems = new[]
                    {
                        new ItemMsg
                        {
                            // The removed item is identified by the object's id, name and type,
                            // and its ItemId is sent as ObjectRevision.
                            ObjectId = obj.ObjectId,
                            Name = obj.Name,
                            ItemType = obj.EOType,
                            ObjectRevision = obj.ItemId
                        }
                    }
                };

                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
            }
        }
       
        /// <summary>
        /// Process a UnitOfWork that applies to this EngineeringObject.
        /// Derived classes should call this method first if they want the child objects
        /// handled correctly.
        /// </summary>
        /// <param name="work">The UnitOfWork to process.  It matches on the namespace and name key</param>
        public override void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            // process for parent
            base.ProcessUnitOfWork(work);

            // Base processing runs first; after that, messages that match neither this library nor
            // a child key stop here.
            if (!PrimaryKeyInfo.ChildMatchMessage(work))
            {
                // it's not for this engineering object or one of it's children
                return;
            }

            // The manager is chosen by the message's ItemType; for example, work typed "AssayType"
            // goes to LibraryAssayTypeManager, which forwards it to the named assay type.
            if (LibraryTypeManagers.TryGetValue(work.ItemType, out var  typeManager))
            {
                typeManager.ProcessUnitOfWork(this, work);
            }
            else
            {
                // Unknown types are logged and dropped rather than thrown.
                LogUtilities.LogError("Received unknown request of type {0}", work.ItemType);
            }
        }

        /// <summary>
        /// Get the OwnerCollection property.  The owner of this EOB should create the collection
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Every read throws, so no caller can reach an owning collection through the
                // library itself.
                throw new InvalidOperationException();
            }
        }

        #region Help Implementation
        /// <summary>
        /// First access creates the HelpContainer through the lazy field.
        /// </summary>
        public IHelpContainer HelpObjectContainer => helpContainer.Value;
        public Help HelpInstance { get; set; }
        public string StatusMsg { get; set; }

        /// <summary>
        /// This function is used to send a small Unit of work for creating objects in library
        /// </summary>
        /// <param name="objType">object type</param>
        /// <param name="modelType">model type</param>
        /// <param name="name">new model name</param>
        public bool CreateObject(string objType, string modelType, string name)
        {
            // Returns true only when ClientDataModel is set and objType is exactly "Model"; true
            // means the message was handed to UpdateUnitOfWork, which is not awaited, not that the
            // server accepted it.
            var result = false;
            if (ServerFactory.ClientDataModel != null)
            {
                //Generate UoW
                var newUow = GenerateUowForCreate(objType, modelType, name);
                if (newUow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(newUow);
                    result = true;
                }
            }

            return result;
        }

        public UnitOfWorkMsg GenerateUowForCreate(string newObjectType, string newModelType, string name)
        {
            UnitOfWorkMsg uow = null;
            // Case-sensitive comparison, unlike the manager table: "model" yields null, and
            // CreateObject then returns false.
            if (newObjectType == "Model")
            {
                uow = new UnitOfWorkMsg
                {
                    Namespace = PrimaryKeyInfo.Namespace,
                    TopObjectId = TopObjectId,
                    ObjectId = ObjectId,
                    NameKey = PrimaryKeyInfo.OriginalKey,
                    ItemType = EOType,
                    MessageId = UnitOfWorkId,
                    NewItems = new[]
                    {
                        new ItemMsg
                        {
                            Name = name,
                            ItemType = newObjectType,
                            ModelType = newModelType,
                            ObjectRevision = -1
                        }
                    }
                };
            }

            // Null for every object type other than "Model".
            return uow;
        }

        #endregion
        /// <summary>
        /// Update the Key for this and all children to reflect the last call to Rename
        /// </summary>
        public override void UpdatePrimaryKey()
        {
            // The base key update runs first, then every manager updates the keys of its own
            // children.
            base.UpdatePrimaryKey();
            foreach (var manager in LibraryTypeManagers.Values)
                manager.UpdatePrimaryKey(this);
        }

        /// <summary>
        /// Process the boolean portion of the ItemMessage.  This is the only type we use in this object
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            // Only flags present in Bools are applied; missing keys leave the current value
            // unchanged, and a null Bools changes nothing.
            if (itemMsg.Bools != null)
            {
                if (itemMsg.Bools.TryGetValue("Process", out var newValue))
                    ModelDragDropWarningModes.Process = newValue;
                if (itemMsg.Bools.TryGetValue("FluidFlow", out var state0))
                    ModelDragDropWarningModes.FluidFlow = state0;
                if (itemMsg.Bools.TryGetValue("Dynamics", out var state1))
                    ModelDragDropWarningModes.Dynamics = state1;
            }
        }

        /// <summary>
        /// Process the double/floats portion of the ItemMessage.
        /// </summary>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            // Always throws DoesNotExecuteException; the int handler below does the same.
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        /// <summary>
        /// Process the int portion of the ItemMessage.
        /// </summary>
        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        /// <summary>
        /// The dictionary is keyed by type, so each kind of child collection, such as
        /// SimObjectCollection&lt;IAssayType&gt;, has a single entry per library.
        /// </summary>
        public IReadOnlyDictionary<Type, object> DataExtensions => dataExtensionImplementation.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => dataExtensionImplementation.NamedDataExtensions; 

        public void AddExtension<T>(T dataExtension) where T : class => dataExtensionImplementation.AddExtension(dataExtension);

        public T GetExtension<T>() where T : class => dataExtensionImplementation.GetExtension<T>();

        public override void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkCleanItems(items);

            // Every manager prepares first, and the assay type manager empties its collection
            // here; each clean item is then rebuilt, so a clean message replaces the previous
            // contents rather than adding to them.
            foreach (var item in LibraryTypeManagers.Values)
            {
                item.PreProcessCleanItems(this);
            }

            // Each item goes to the manager for its own ItemType, so one message can refresh
            // several kinds of children.
            foreach (var item in items)
            {
                if (LibraryTypeManagers.TryGetValue(item.ItemType, out var manager))
                {
                    manager.ProcessCleanItems(this, item);
                }
                else
                {
                    LogUtilities.LogError("Received unknown request of type {0}", item.ItemType);
                }
            }
        }
        
        public override void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);

            // Each new item is created by its type's manager; unlike clean processing, existing
            // children are kept.
            foreach (var item in items)
            {
                if (LibraryTypeManagers.TryGetValue(item.ItemType, out var manager))
                {
                    manager.ProcessNewItems(this, item);
                }
                else
                {
                    LogUtilities.LogError("Received unknown request of type {0}", item.ItemType);
                }
            }
        }        
        
        public override void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);

            // The pre and post hooks run for every manager on every dirty batch, even for managers
            // with no items in it.
            foreach (var item in LibraryTypeManagers.Values)
                item.PreProcessDirtyItems(this);

            foreach (var item in items)
            {
                // Exact, case-sensitive match: items typed "library" are sent to the help
                // container instead of to a manager.
                if (item.ItemType == "library")
                {
                    ProcessDirtyItemsForHelp(item);
                    continue;
                }
                if (LibraryTypeManagers.TryGetValue(item.ItemType, out var manager))
                {
                    manager.ProcessDirtyItems(this, item);

                }
                else
                {
                    LogUtilities.LogError("Received unknown request of type {0}", item.ItemType);
                }
            }

            foreach (var item in LibraryTypeManagers.Values)
                item.PostProcessDirtyItems(this);
        }

        public void ProcessDirtyItemsForHelp(ItemMsg item)
        {
            // Reading HelpObjectContainer here creates the help container if it does not exist
            // yet.
            HelpObjectContainer.ProcessDirtyItemsForHelp(item);
        }

        public override void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);

            foreach (var item in items)
            {
                // Each removed item goes to its type's manager; for assay types that manager finds
                // the child by id or name and removes it.
                if (LibraryTypeManagers.TryGetValue(item.ItemType, out var manager))
                {
                    manager.ProcessRemovedItems(this, item);
                }
                else
                {
                    LogUtilities.LogError("Received unknown request of type {0}", item.ItemType);
                }
            }
        }

        /// <summary/>
        public static void RemoveElement<T>(T m, SimObjectCollection<T> collection) where T : class, IGraphicalContainer
        {
            // The element's children and references are cleared before it leaves the collection.
            m.ClearChildren();
            m.CleanReferences();
            collection.Remove(m);
        }

        /// <summary/>
        public static void RemoveElements<T>(SimObjectCollection<T> collection) where T : class, IGraphicalContainer
        {
            // Every element is cleaned first and the collection is emptied in one call afterwards,
            // so the collection is not modified while it is being enumerated.
            foreach (var fluidType in collection)
            {
                fluidType.ClearChildren();
                fluidType.CleanReferences();
            }
            collection.Clear();
        }
        public string HelpContainerType => HelpObjectContainer.HelpContainerType;

        /// <summary>
        /// Delegates to the help container, creating it on first use.
        /// </summary>
        public bool LoadHelpObject(IEnumerable<byte> content) => HelpObjectContainer.LoadHelpObject(content);
        #region Clear Functions
        /// <summary>
        /// This method is used to clear data from the library
        /// </summary>
        public void ClearAndUnregister()
        {
            // Clear stays true while every manager removes its children and the library cleans its
            // own references, then returns to false.
            Clear = true;
            foreach (var manager in LibraryTypeManagers.Values)
                manager.RemoveElements(this);
            CleanReferences();
            Clear = false;
        }

        /// <summary>
        /// Releases subscriptions
        /// </summary>
        public virtual void PreDelete()
        {
            // Each manager releases its own data; the assay type manager clears its collection
            // only if one was already created.
            foreach (var manager in LibraryTypeManagers.Values)
                manager.PreDelete(this);
        }

        #endregion
        #endregion



    }
}
