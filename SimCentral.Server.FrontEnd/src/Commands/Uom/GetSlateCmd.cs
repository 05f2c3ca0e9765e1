/*
 * Finds one slate by name among the UOM manager's slates and replies with its fields and variable
 * types, matching the name without regard to case. If the slate list is null or no slate matches,
 * the response is null rather than an empty message.
 */
using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands.Uom
{
    public class GetSlateCmd : Command
    {
        private readonly IUomManager uomManager;
        private readonly string slateName;

        public GetSlateCmd(string name, SessionDetail sessionDetail, IUomManager uomManager) : base(sessionDetail)
        {
            // Rejecting a null or empty name here means ExecuteTask can rely on having a name to
            // match.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name of the slate must not be null or empty");
            }

            slateName = name;
            this.uomManager = uomManager;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            SlateMsg slateMsg = null;
            var slates = uomManager.SlatesWithVariableTypes;
            if (slates != null)
            {
                // The first match wins: if "Metric" and "METRIC" both exist, a request for
                // "metric" returns whichever comes first.
                var slate = slates
                    .Where(t => string.Equals(t.Name, slateName, StringComparison.OrdinalIgnoreCase))
                    .FirstOrDefault();

                if (slate != null)
                {
                    slateMsg = new SlateMsg
                    {
                        Name = slate.Name,
                        Description = slate.Description,
                        Category = slate.Category,
                        SlateType = slate.SlateType,
                        CreatedDate = slate.CreatedDate
                    };

                    foreach (var variableType in slate.VariableTypes)
                    {
                        // Each variable type is copied as its key and value pair into the
                        // message's map.
                        slateMsg.VariableTypes.Add(variableType.Key, variableType.Value);
                    }
                }
            }

            response = slateMsg;
        }
    }
}
