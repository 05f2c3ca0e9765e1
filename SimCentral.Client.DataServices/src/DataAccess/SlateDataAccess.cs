/*
 * Turns each slate operation into a single unit-of-work message in the "Uom:" namespace and passes
 * it to the injected IUnitOfWorkDataAccess. Each message holds one item of type "UomSlate", placed
 * in NewItems to create, RemovedItems to delete, or DirtyItems for every other change. The change
 * itself travels in the item's Strings or Doubles dictionary under a fixed key such as "Rename" or
 * "CopySlate", or under a key the caller supplies. The methods return without awaiting the task
 * that UpdateUnitOfWork returns.
 */
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;


namespace SimCentral.Client.DataServices.DataAccess
{
    public class SlateDataAccess : ISlateDataAccess
    {
        /// <summary>
        /// Stores the unit-of-work sink that every slate method sends its message through.
        /// </summary>
        public SlateDataAccess(IUnitOfWorkDataAccess unitOfWorkDataAccess)
        {
            this.unitOfWorkDataAccess = unitOfWorkDataAccess;
        }

        public void CreateSlate()
        {
            // The new slate is sent with a null Name and an empty Strings dictionary, so the
            // message carries no name for it; the parent item type is "Repository".
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Repository",
                NewItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = null, 
                        ItemType = "UomSlate",
                        Strings = new System.Collections.Generic.Dictionary<string, string>()
                    }
                }
            };

            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void DeleteSlate(string name)
        {
            // Deletion lists the slate by name in RemovedItems, with no strings or doubles
            // attached.
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Repository",
                RemovedItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = name,
                        ItemType = "UomSlate"
                    }
                }
            };

            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void RenameSlate(string key, string slateName, string newSlateName, string clientId)
        {
            // Unlike the other methods, the parent ItemType here is "Uom" rather than
            // "Repository". The current name identifies the item, and the new name travels under
            // the "Rename" key beside "ClientID".
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Uom",
                DirtyItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = slateName,
                        ItemType = "UomSlate",
                        Strings = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"Rename", newSlateName},
                            {"ClientID", clientId},
                        }
                    }
                }
            };

            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void CopyUomSlate(string fromSlate, string toSlate)
        {
            // Copying is sent as a dirty update of the source slate, with the target slate name
            // under "CopySlate"; NameKey is not assigned in this message.
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                ItemType = "Repository",
                DirtyItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = fromSlate,
                        ItemType = "UomSlate",
                        Strings = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"CopySlate", toSlate}
                        }
                    }
                }
            };

            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void UpdateSlate(string name, string variableType, string unit)
        {
            // The variable type becomes the string key and the unit its value: variableType
            // "Temperature" with unit "C" gives Strings {"Temperature": "C"}. ObjectRevision is
            // always sent as 1.
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Repository",
                DirtyItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = name,
                        ItemType = "UomSlate",
                        ObjectRevision = 1,
                        Strings = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {variableType, unit}
                        }
                    }
                }
            };

            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void UpdateSlateString(string name, string key, string value)
        {
            // Same shape as UpdateSlate but with a caller-chosen key; a null key makes the
            // dictionary initializer throw ArgumentNullException before anything is sent.
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Repository",
                DirtyItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = name,
                        ItemType = "UomSlate",
                        ObjectRevision = 1,
                        Strings = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {key, value}
                        }
                    }
                }
            };
            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        public void UpdateSlateDoubles(string name, string key, double value, string clientId)
        {
            // The number goes in Doubles under the given key, while the client id goes in Strings
            // under "ClientID". Because these are two separate dictionaries, a key named
            // "ClientID" cannot collide.
            var uow = new Messages.UnitOfWorkMsg
            {
                Namespace = "Uom:",
                NameKey = null,
                ItemType = "Repository",
                DirtyItems = new[]
                {
                    new Messages.ItemMsg
                    {
                        Name = name,
                        ItemType = "UomSlate",
                        ObjectRevision = 1,
                        Doubles = new System.Collections.Generic.Dictionary<string, double>
                        {
                            {key, value}
                        },
                        Strings = new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"ClientID", clientId},
                        }
                    }
                }
            };
            unitOfWorkDataAccess.UpdateUnitOfWork(uow);
        }

        /// <summary>
        /// The sink shared by all methods; it is readonly, so it cannot be replaced after
        /// construction.
        /// </summary>
        private readonly IUnitOfWorkDataAccess unitOfWorkDataAccess;

    }
}
