/*
 * Attaches print settings to flowsheets as extensions, creating a PrintInfo on first request and
 * reusing it afterwards. The main flowsheet also holds a cache of entity parsers keyed by
 * sub-flowsheet id, which fills a sub-flowsheet's PrintInfo when it is first created. Order
 * matters: a parser must be cached under a sub-flowsheet's id before that sub-flowsheet's first
 * GetPrintInfo call, since later calls return the existing PrintInfo and leave the cache
 * untouched.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Interfaces.Print;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.DataModel.Print
{
    public static class PrintInfoHelper
    {
        public static IPrintInfo GetPrintInfo(this IGraphicalFlowsheet subFlowsheet)
        {
            //Create a PrintInfo object for the specified flowsheet, if not already created.
            if (!(subFlowsheet.GetExtension<IPrintInfo>() is IPrintInfo printInfo))
            {
                // The owner is cast to IFlowsheet to reach the parser cache; a cached parser is
                // used once, removed, and fills the new PrintInfo before it is attached.
                printInfo = new PrintInfo(subFlowsheet, subFlowsheet.ObjectId);
                ((IFlowsheet)subFlowsheet.Owner).GetPrintInfoParserFromCacheAndClear(subFlowsheet.ObjectId)?.Populate(printInfo);
                subFlowsheet.AddExtension(printInfo);
            }
            return printInfo;
        }

        public static IPrintInfo GetPrintInfo(this IFlowsheet mainFlowsheet)
        {
            //Create a PrintInfo object for the main flowsheet, if not already created.
            if (!(mainFlowsheet.GetExtension<IPrintInfo>() is IPrintInfo printInfo))
            {
                printInfo = new PrintInfo(mainFlowsheet, mainFlowsheet.ObjectId);
                mainFlowsheet.AddExtension(printInfo);
            }
            return printInfo;
        }

        public static void CachePrintInfoParser(this IFlowsheet mainFlowsheet,
                                                long SubFlowsheetId,
                                                EntityParser entityParser)
        {
            // The cache dictionary is created lazily and kept as an extension of the main
            // flowsheet.
            if (!(mainFlowsheet.GetExtension<IDictionary<long, EntityParser>>() is IDictionary<long, EntityParser> entityParsers))
            {
                entityParsers = new Dictionary<long, EntityParser>();
                mainFlowsheet.AddExtension(entityParsers);
            }
            // A clone is stored, so later changes to the caller's parser do not reach the cache; a
            // second call for the same id replaces the earlier entry.
            entityParsers[SubFlowsheetId] = entityParser.Clone();
        }

        public static void RemovePrintInfoParserFromCache(this IFlowsheet mainFlowsheet,
                                                          long SubFlowsheetId)
        {
            // Does nothing when no cache has been created yet or the id is absent.
            mainFlowsheet.GetExtension<IDictionary<long, EntityParser>>()?.Remove(SubFlowsheetId);
        }

        /// <summary>
        /// Hands out each cached parser at most once: a hit removes it, and a miss or absent cache
        /// returns null.
        /// </summary>
        public static EntityParser GetPrintInfoParserFromCacheAndClear(this IFlowsheet mainFlowsheet,
                                                                       long SubFlowsheetId)
        {
            if (mainFlowsheet.GetExtension<IDictionary<long, EntityParser>>() is IDictionary<long, EntityParser> entityParsers &&
                entityParsers.TryGetValue(SubFlowsheetId, out EntityParser entityParser))
            {
                entityParsers.Remove(SubFlowsheetId);
                return entityParser;
            }
            return null;
        }
    }
}
