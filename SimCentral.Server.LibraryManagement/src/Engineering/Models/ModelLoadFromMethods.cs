/*
 * Copies values from an ItemMsg's string, double, integer and boolean dictionaries onto a library
 * model by matching each key against a fixed set of property names. Keys shaped as
 * GD:object:property go to graphical objects held by the model. The string and double paths create
 * a missing object, while the integer path only updates an existing one. LoadFrom applies strings,
 * then doubles, then integers, then booleans, so objects made by the first two exist before
 * integer values look them up. Bad direction or connection kinds are logged by exception type and
 * rethrown as ArgumentException.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public static class ModelLoadFromMethods
    {
        /// <summary>
        /// Each dictionary is skipped when null, and properties whose keys are absent keep their
        /// current values.
        /// </summary>
        public static void LoadFrom(ILmModelBase model, ItemMsg message)
        {
            if (message.Strings != null)
            {
                // pull things out of the items before we process the numerics
                LoadFromItemStrings(model, message);
            }

            LoadFromIntsOrDoubles(model, message);

            if (message.Bools != null)
            {
                LoadFromItemBools(model, message);
            }
        }

        /// <summary>
        /// Only the Dimension string is read for a model type; every other key is ignored.
        /// </summary>
        public static void LoadFrom(IModelType model, ItemMsg itemMsg)
        {
            LoadFromItemStrings(model, itemMsg);
        }

        /// <summary>
        /// Doubles run before ints because the double loop adds a missing graphical object and the
        /// int loop does not, so a double GD:Pump1:Width lets an int GD:Pump1:Layer land on the
        /// same object.
        /// </summary>
        private static void LoadFromIntsOrDoubles(ILmModelBase model, ItemMsg message)
        {
            if (message.Doubles != null)
            {
                LoadFromItemDoubles(model, message);
            }

            if (message.Ints != null)
            {
                LoadFromItemInts(model, message);
            }
        }
        private static void LoadFromItemStrings(IModelType model, ItemMsg itemMsg)
        {
            if (itemMsg.Strings == null)
            {
                return;
            }

            // Pull out the values
            if (itemMsg.Strings.TryGetValue("Dimension", out var value))
            {
                // When the model is a ModelType, a new value here re-parses and re-checks the
                // dimension expression; an unchanged value does nothing.
                model.Dimension = value;
            }
        }

        /// <summary>
        /// Strings must be non-null, and LoadFrom checks this before calling. Keys are handled one
        /// at a time in dictionary order, and unknown keys fall through to the graphical-object
        /// loader, which ignores keys without a colon.
        /// </summary>
        public static void LoadFromItemStrings(ILmModelBase model, ItemMsg item)
        {
            foreach (var key in item.Strings.Keys)
            {
                var val = item.Strings[key];

                switch (key)
                {
                    case "Classification":
                        {
                            // The value must name an LmModelImplementationType member, and a parse
                            // failure here is not caught. The parsed value is compared with the
                            // model's existing implementation, not assigned to it.
                            var type = (LmModelImplementationType)Enum.Parse(typeof(LmModelImplementationType), val);
                            AssertUtilities.AreEqual(model.Implementation, type);

                            // if classification did not change, then update booleans that are dirty
                            // however, if classification did changed, then updateBool are being set from new classification file
                            ModelUpdateMethods.UpdateDirtyItemMsgBooleans(model, item);
                            break;
                        }
                    case "Direction":
                        LoadPortDeclarationDirection(model, val); break;
                    case "PortDeclarationConnections":
                        LoadPortDeclarationConnections(model, val); break;
                    case "Validation":
                        // The value of the Validation key is ignored; the key's presence alone
                        // triggers validation of the model and its child types.
                        ModelValidateMethods.Validate(model);
                        ModelValidateMethods.ValidateChildTypes(model);
                        break;

                    case "FromPort":
                        LoadStringForFromPort(model, val); break;
                    case "ToPort":
                        LoadStringForToPort(model, val); break;

                    case "PortLineThickness":
                        model.PortLineThickness = val; break;
                    case "PortLineColor":
                        model.PortLineColor = val; break;
                    case "NamePrefix":
                        ModelUpdateMethods.UpdateNamePrefix(model, val); break;
                    case "NameStartingNumber":
                        // A string NameStartingNumber only clears the number; an actual number is
                        // set from the Ints dictionary.
                        model.NameStartingNumber = null; break;
                    case "PortLineStyle":
                        model.PortLineStyle = val; break;
                    case "CanvasBackgroundColor":
                        model.CanvasBackgroundColor = val; break;

                    default:
                        LoadGraphicalObject(model, key, val);
                        break;
                }
            }
        }

        private static void LoadGraphicalObject(ILmModelBase model, string key, string value)
        {
            // A key is split as prefix:object:property. For example, GD:Tank1:FillColor sets the
            // string FillColor on graphical object Tank1, which is created first if the model has
            // none by that name.
            if (key.Contains(':'))
            {
                var keys = key.Split(':');
                var firstKey = keys[0];
                var secondKey = keys[1];
                var thirdKey = keys[2];

                switch (firstKey)
                {
                    case "GD":
                        var graphical = model.GetGraphicalObject(secondKey) ?? model.AddGraphicalObject(secondKey);
                        // If neither the lookup nor the creation yields an object, the value is
                        // dropped.
                        if (graphical != null)
                        {
                            graphical.SetSValue(thirdKey, value);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Any failure is logged by exception type only and replaced with an ArgumentException that
        /// carries the rejected text, so the original exception is not kept.
        /// </summary>
        private static void LoadPortDeclarationDirection(ILmModelBase model, string value)
        {
            try
            {
                var direction = (LmModelDirectionType)Enum.Parse(typeof(LmModelDirectionType), value);
                model.Direction = direction;
            }
            catch (Exception e)
            {
                LogUtilities.LogInfo("Type: {0}", e.GetType().Name);
                throw new ArgumentException("Invalid direction type: " + value);
            }
        }

        private static void LoadPortDeclarationConnections(ILmModelBase model, string value)
        {
            try
            {
                // The cast to LmModelBase sits inside the try, so a model of another type is also
                // reported as an invalid portDeclarationConnections type.
                var type = (LmModelBase.PortDeclarationConnectionsType)Enum.Parse(typeof(LmModelBase.PortDeclarationConnectionsType), value);
                ((LmModelBase)model).PortDeclarationConnections = type;
            }
            catch (Exception e)
            {
                LogUtilities.LogInfo("Type: {0}", e.GetType().Name);
                throw new ArgumentException("Invalid portDeclarationConnections type: " + value);
            }
        }

        /// <summary>
        /// An empty value or the literal placeholder &lt;ToPort&gt; clears the port, and any other
        /// value becomes a key relative to the model's owner. When the referenced object is an
        /// LmModelBase, its ConnectionCount is set to 1, not incremented.
        /// </summary>
        private static void LoadStringForToPort(ILmModelBase model, string value)
        {
            model.ToPort = !string.IsNullOrEmpty(value) && value != "<ToPort>" ? new RelativeKey(model.Owner, value) : null;
            if (model.ToPort != null && model.ToPort.SimObject is LmModelBase)
            {
                (model.ToPort.SimObject as LmModelBase).ConnectionCount = 1;
            }
        }

        /// <summary>
        /// Works the same way as LoadStringForToPort, with &lt;FromPort&gt; as the placeholder.
        /// </summary>
        private static void LoadStringForFromPort(ILmModelBase model, string value)
        {
            model.FromPort = !string.IsNullOrEmpty(value) && value != "<FromPort>" ? new RelativeKey(model.Owner, value) : null;
            if (model.FromPort != null && model.FromPort.SimObject is LmModelBase)
            {
                (model.FromPort.SimObject as LmModelBase).ConnectionCount = 1;
            }
        }

        /// <summary>
        /// Works on any IGraphicalContainer. Only GD:object:property keys are used, other double
        /// keys are ignored, and a missing graphical object is created before its value is set.
        /// </summary>
        public static void LoadFromItemDoubles(IGraphicalContainer graphic, ItemMsg item)
        {
            foreach (var key in item.Doubles.Keys)
            {
                var val = item.Doubles[key];

                if (key.Contains(':'))
                {
                    var keys = key.Split(':');
                    var firstKey = keys[0];
                    var secondKey = keys[1];
                    var thirdKey = keys[2];

                    switch (firstKey)
                    {
                        case "GD":
                            var graphical = graphic.GetGraphicalObject(secondKey) ?? graphic.AddGraphicalObject(secondKey);
                            graphical.SetDValue(thirdKey, val);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each key is checked twice. A GD:object:property key sets an integer only on an existing
        /// graphical object, and values for unknown objects are skipped. The whole key is then
        /// matched against the model's own integer properties.
        /// </summary>
        public static void LoadFromItemInts(ILmModelBase model, ItemMsg item)
        {
            foreach (var key in item.Ints.Keys)
            {
                var val = item.Ints[key];

                if (key.Contains(':'))
                {
                    var keys = key.Split(':');
                    var firstKey = keys[0];
                    var secondKey = keys[1];
                    var thirdKey = keys[2];

                    switch (firstKey)
                    {
                        case "GD":
                            var graphical = model.GetGraphicalObject(secondKey);
                            graphical?.SetIValue(thirdKey, val);
                            break;
                    }
                }

                switch (key)
                {
                    case "PortLineThicknessIndex":
                        model.PortLineThicknessIndex = val; break;
                    case "PortLineStyleIndex":
                        model.PortLineStyleIndex = val; break;
                    case "ConnectionCount":
                        model.ConnectionCount = val; break;
                    case "NameStartingNumber":
                        model.NameStartingNumber = val; break;
                }
            }
        }

        /// <summary>
        /// Only three flags are recognised; other boolean keys are ignored.
        /// </summary>
        public static void LoadFromItemBools(ILmModelBase model, ItemMsg item)
        {
            foreach (var key in item.Bools.Keys)
            {
                var value = item.Bools[key];

                switch (key)
                {
                    case "HideLibraryObject":
                        model.HideLibraryObject = value; break;
                    case "IsConnectionModel":
                        model.IsConnectionModel = value; break;
                    case "IsReplaceableModel":
                        model.IsReplaceableModel = value; break;
                }
            }
        }
    }
}
