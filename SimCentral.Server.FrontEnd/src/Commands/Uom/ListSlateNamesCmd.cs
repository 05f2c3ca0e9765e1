/*
 * Replies with a summary of every slate the UOM manager holds: name, description, type, category
 * and creation date. Owner is left null, and unlike GetSlateCmd no variable types are copied. A
 * null slate list yields an empty message, not a null response.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands.Uom
{
    public class ListSlateNamesCmd : Command
    {
        private readonly IUomManager uomManager;

        public ListSlateNamesCmd(SessionDetail sessionDetail, IUomManager uomManager) : base(sessionDetail)
        {
            this.uomManager = uomManager;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var availableSlatesMsg = new AvailableSlatesMsg();
            var slates = uomManager.SlatesWithVariableTypes;
            if (slates != null)
            {
                // Slates are added in the order the manager enumerates them.
                foreach (var slate in slates)
                {
                    var slateMsg = new SlateMsg
                    {
                        Name = slate.Name,
                        Description = slate.Description,
                        SlateType = slate.SlateType,
                        Owner = null,
                        Category = slate.Category,
                        CreatedDate = slate.CreatedDate
                    };

                    availableSlatesMsg.Slates.Add(slateMsg);
                }
            }

            response = availableSlatesMsg;
        }
    }
}
