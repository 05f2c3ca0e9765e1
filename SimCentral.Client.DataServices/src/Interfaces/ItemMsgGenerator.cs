/*
 * Fills the Messages.ItemMsg used to create an object from its graphic numbers, strings and
 * booleans. GetGenerator picks a fill method from the object type and from whether any numbers are
 * given, and the returned delegate takes the data plus an existing item to fill.
 * GenerateCreateReferenceMsg builds and fills a new item itself. The methods differ in how they
 * treat numbers: copied as they are, merged under parent-canvas formatted keys, or ignored.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataMarshaling;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class ItemMsgGenerator
    {
        /// <summary>
        /// graphicDoubles is not read here, but the parameter list matches the other generators so
        /// GetGenerator can return any of them. Only a non-null strings dictionary is copied, and
        /// the item's existing Doubles stay as they are.
        /// </summary>
        public static void GenerateItemMsgForCreateGenericStringsBasedItem(IReadOnlyDictionary<string, double> graphicDoubles,
                                                                           IReadOnlyDictionary<string, string> graphicStrings,
                                                                           Messages.ItemMsg item)
        {
            if (graphicStrings != null)
            {
                item.Strings = graphicStrings.ToDictionary();
            }
        }

        public static void GenerateItemMsgForCreateObject(IReadOnlyDictionary<string, double> graphicDoubles,
                                                          IReadOnlyDictionary<string, string> graphicStrings,
                                                          Messages.ItemMsg item)
        {
            // Doubles is replaced with a copy of the given numbers, while Strings is left
            // untouched when no strings are passed.
            item.Doubles = graphicDoubles.ToDictionary();

            // The Strings Dictionary is allowed to be null if no strings are being passed
            if (graphicStrings != null)
            {
                item.Strings = graphicStrings.ToDictionary();
            }
        }

        public static void GenerateItemMsgForCreateModel(IReadOnlyDictionary<string, double> graphicDoubles,
                                                         IReadOnlyDictionary<string, string> graphicStrings,
                                                         Messages.ItemMsg item)
        {
            // An existing Doubles dictionary is kept and added to rather than replaced, so numbers
            // already on the item survive. The incoming keys are rewritten by
            // GraphicObjectParentCanvasFormatting on the way in.
            if (item.Doubles == null)
                item.Doubles = new Dictionary<string, double>();
            UowUtilities.AddWithKeyFormatting(graphicDoubles, item.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);
            if (graphicStrings != null)
            {
                item.Strings = graphicStrings.ToDictionary();
            }
        }

        public static Messages.ItemMsg GenerateCreateReferenceMsg(string newObjectType, IReadOnlyDictionary<string, double> graphicDoubles,
            Dictionary<string, string> strings, IReadOnlyDictionary<string, bool> boolData)
        {
            Messages.ItemMsg item = new Messages.ItemMsg
            {
                Name = null,
                ItemType = newObjectType,
                ObjectRevision = -1,
            };

            // Without any numbers, the item carries only its type, null name and revision -1; the
            // given strings and booleans are dropped as well.
            if (graphicDoubles != null && graphicDoubles.Count > 0)
            {
                item.Bools = boolData.ToDictionary();
                item.Doubles = graphicDoubles.ToDictionary();
                item.Strings = strings.ToDictionary();
                // Doubles already holds the plain copy made above, and the same numbers are added
                // again under keys formatted for the parent canvas.
                UowUtilities.AddWithKeyFormatting(graphicDoubles, item.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);
            }
            
            return item;
        }

        public static Action<IReadOnlyDictionary<string, double>, IReadOnlyDictionary<string, string>, Messages.ItemMsg> GetGenerator(string newObjectType, IReadOnlyDictionary<string, double> graphicDoubles)
        {
            // Model and the graphical object types get a generator only when at least one number
            // is given. For example, "Shape" with an empty dictionary falls through this block,
            // and since it is not one of the strings-based types, the method returns null.
            if (graphicDoubles != null && graphicDoubles.Count > 0)
            {
                switch (newObjectType)
                {
                    case "Model":
                        return GenerateItemMsgForCreateModel;

                    case "Shape":
                    case "Table":
                    case "Equation":
                    case "VariableReference":
                    case "HeatCurve":
                    case "PhaseEnvelope":
                    case "BVLEDiagram":
                    case "TernaryPhaseDiagram":
                    case "GraphicalObject":
                    case "GraphicalFlowsheet":
                        return GenerateItemMsgForCreateObject;
                }
            }

            // These types get the strings-only generator whatever graphicDoubles holds, even when
            // it is null.
            if (newObjectType == "TrendTimeSeries" ||
                newObjectType == "FluidComponent" ||
                newObjectType == "CurveTypeVariable")
            {
                return GenerateItemMsgForCreateGenericStringsBasedItem;
            }

            // Any other type, or a graphical type without numbers, gets null, so the result must
            // be checked before it is invoked.
            return null;
        }
    }
}
