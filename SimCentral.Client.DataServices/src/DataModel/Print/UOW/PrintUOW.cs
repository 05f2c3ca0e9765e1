/*
 * Sends print page settings for a named sub-flowsheet to the server as extension units of work
 * against the active simulation, each tagged with the Simulation.PrintServices item type. Every
 * update carries the sub-flowsheet name under FlowSheetName plus exactly one setting: page break,
 * page size, orientation, scale or single-page mode. Nothing is returned, so callers learn nothing
 * about the outcome from these methods.
 */
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Interfaces.Print;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SimCentral.Client.DataServices.DataModel.Print.UOW
{
    /// <summary>
    /// MEF shares one instance within the container, which holds only the injected data model and
    /// no per-call state.
    /// </summary>
    [Export(typeof(IPrintUOW))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintUOW : IPrintUOW
    {
        readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Each key is a nameof its own constant, so renaming a constant changes the key sent to
        /// the server.
        /// </summary>
        private const string ShowPageBreak = nameof(ShowPageBreak);
        private const string PageSize = nameof(PageSize);
        private const string FlowSheetName = nameof(FlowSheetName);
        private const string IsLandscapeOrientation = nameof(IsLandscapeOrientation);
        private const string PageScale = nameof(PageScale);
        private const string IsSinglePage = nameof(IsSinglePage);
        private const string printServicesItemTypeMessage = "Simulation.PrintServices";

        [ImportingConstructor]
        public PrintUOW(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// The two nulls skip the arguments between the strings and the bools, so the flag travels
        /// in the bool dictionary.
        /// </summary>
        public void UpdatePageBreak(string subFlowsheetName, bool value)
        {
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                                                 printServicesItemTypeMessage,
                                                 clientDataModel.ActiveSimulation,
                                                 new Dictionary<string, string>(StringComparer.Ordinal) { [FlowSheetName] = subFlowsheetName },
                                                 null,
                                                 null,
                                                 new Dictionary<string, bool>(StringComparer.Ordinal) { [ShowPageBreak] = value });
        }

        /// <summary>
        /// Page size is text, so it shares the strings dictionary with the flowsheet name and needs
        /// no other dictionaries.
        /// </summary>
        public void UpdatePageSize(string subFlowsheetName, string value)
        {
            var Strings = new Dictionary<string, string>(StringComparer.Ordinal) { [PageSize] = value, [FlowSheetName] = subFlowsheetName };
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                                                 printServicesItemTypeMessage,
                                                 clientDataModel.ActiveSimulation,
                                                 Strings);
        }

        /// <summary>
        /// The value is true for landscape and false otherwise, sent under IsLandscapeOrientation.
        /// </summary>
        public void UpdatePageOrientation(string subFlowsheetName, bool value)
        {
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                                                 printServicesItemTypeMessage,
                                                 clientDataModel.ActiveSimulation,
                                                 new Dictionary<string, string>(StringComparer.Ordinal) { [FlowSheetName] = subFlowsheetName },
                                                 null,
                                                 null,
                                                 new Dictionary<string, bool>(StringComparer.Ordinal) { [IsLandscapeOrientation] = value });
        }

        /// <summary>
        /// The scale goes in the argument right after the strings, the only update here that fills
        /// it.
        /// </summary>
        public void UpdatePageScale(string subFlowsheetName, double value)
        {
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                                                 printServicesItemTypeMessage,
                                                 clientDataModel.ActiveSimulation,
                                                 new Dictionary<string, string>(StringComparer.Ordinal) { [FlowSheetName] = subFlowsheetName },
                                                 new Dictionary<string, double>(StringComparer.Ordinal) { [PageScale] = value });
        }

        /// <summary>
        /// True asks for single-page printing; false asks for multiple pages.
        /// </summary>
        public void UpdateSingleOrMultiplePage(string subFlowsheetName, bool value)
        {
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                                                 printServicesItemTypeMessage,
                                                 clientDataModel.ActiveSimulation,
                                                 new Dictionary<string, string>(StringComparer.Ordinal) { [FlowSheetName] = subFlowsheetName },
                                                 null,
                                                 null,
                                                 new Dictionary<string, bool>(StringComparer.Ordinal) { [IsSinglePage] = value });
        }
    }
}
