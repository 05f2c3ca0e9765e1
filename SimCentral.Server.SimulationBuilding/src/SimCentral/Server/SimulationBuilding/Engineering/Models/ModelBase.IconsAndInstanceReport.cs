/*
 * Manages the icon a model instance shows and builds its plain-text instance reports. LoadIcon
 * reads the "Icons" graphical object from the library model type, caches its default XAML in the
 * shared IconsMap under ModelTypePrimaryKey, and then either evaluates icon conditions or moves
 * ports for the default icon. Condition evaluation tests keys in sequence order, copies the chosen
 * icon into this instance's own "Icons" object, increments Revision and repositions ports from
 * that icon's port data. GetDefaultIcon reads IconsMap with fixed XAML fallbacks, and
 * UpdateOnSimRename rekeys simulation-scoped entries. The two report methods write header, errors,
 * tooltip, equations, variable and parameter tables and connection details into one StringBuilder,
 * in that order.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using Graphical;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using LibraryManagement.Engineering.Models;
    using LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement;
    using Shared;
    using SimulationBuilding.Interfaces;
    using Utilities;
    using ILmGraphicalObject = SimCentral.Server.LibraryManagement.Interfaces.IGraphicalObject;

    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase
    {
        /// <summary>
        /// Icon used for connectors.
        /// </summary>
        private const string ConnectorIconXaml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n                    <Canvas Name=\"svg2\" Width=\"48\" Height=\"48\">\r\n                        <Canvas Name=\"layer1\">\r\n                            <Canvas.RenderTransform>\r\n                                <TranslateTransform X=\"0\" Y=\"-1004.3622\" />\r\n                            </Canvas.RenderTransform>\r\n                            <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path2985\" StrokeThickness=\"4\" Stroke=\"#FF000000\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n                                <Path.Data>\r\n                                    <PathGeometry Figures=\"m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0\" FillRule=\"NonZero\" />\r\n                                </Path.Data>\r\n                            </Path>\r\n                        </Canvas>\r\n                    </Canvas>\r\n                </Viewbox>";

        /// <summary>
        /// Icon used for model types without a registered icon.
        /// </summary>
        private const string DefaultModelIconXaml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t            </Canvas>\r\n            </Viewbox>";

        /// <summary>
        /// Icon used for foreign model implementations.
        /// </summary>
        private const string ForeignModelIconXaml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n\t                <Canvas Width=\"17.850\" Height=\"22.320\" RenderTransformOrigin=\"0.5,0.5\">\r\n                        <Canvas.RenderTransform>\r\n\t\t\t                <TransformGroup>\r\n\t\t\t\t                 <ScaleTransform/>\r\n\t\t\t\t                 <SkewTransform/>\r\n\t\t\t\t                 <RotateTransform Angle=\"270\"/>\r\n\t\t\t\t                 <TranslateTransform/>\r\n\t\t\t                </TransformGroup>\r\n\t\t                </Canvas.RenderTransform>\r\n\t\t                <Path StrokeThickness=\"0.6\" Stroke=\"#ff191917\" StrokeMiterLimit=\"1.0\" Fill=\"#ffebebeb\" Data=\" M 1.809,0.655 L 2.885,1.050 L 11.709,0.906 L 16.337,5.031 L 16.875,9.156 L 16.730,20.743 L 1.306,21.281 L 1.271,3.453 L 1.809,0.655 Z\"/>\r\n\t\t                <Path Fill=\"#ff000000\" Data=\" M 15.623,8.925 L 8.925,8.925 L 8.925,2.228 L 2.239,2.228 L 2.239,20.077 L 15.623,20.077 L 15.623,8.925 Z M 11.164,6.698 L 15.623,6.698 C 15.623,6.421 15.592,6.179 15.529,5.973 C 15.471,5.762 15.404,5.586 15.338,5.449 C 15.252,5.289 15.162,5.149 15.061,5.028 L 12.834,2.891 C 12.713,2.770 12.572,2.656 12.412,2.559 C 12.271,2.477 12.101,2.399 11.890,2.329 C 11.683,2.263 11.441,2.228 11.164,2.228 L 11.164,6.698 L 11.164,6.698 Z M 13.384,1.119 C 13.945,1.678 14.507,2.231 15.061,2.789 C 15.619,3.343 16.177,3.905 16.742,4.467 C 17.016,4.751 17.229,5.028 17.382,5.310 C 17.534,5.586 17.644,5.863 17.714,6.144 C 17.783,6.421 17.822,6.698 17.834,6.975 C 17.846,7.256 17.850,7.532 17.850,7.806 L 17.850,21.196 C 17.850,21.349 17.822,21.493 17.764,21.626 C 17.706,21.758 17.628,21.879 17.526,21.980 C 17.421,22.082 17.304,22.164 17.171,22.227 C 17.039,22.289 16.895,22.316 16.742,22.320 L 1.120,22.320 C 0.968,22.316 0.823,22.289 0.687,22.227 C 0.547,22.164 0.430,22.082 0.324,21.980 C 0.223,21.879 0.145,21.758 0.086,21.626 C 0.027,21.493 0.000,21.349 0.000,21.196 L 0.000,1.119 C 0.000,0.808 0.109,0.542 0.324,0.324 C 0.542,0.109 0.808,0.000 1.120,0.000 L 10.045,0.000 C 10.325,0.000 10.606,0.004 10.883,0.016 C 11.164,0.027 11.441,0.066 11.718,0.137 C 11.999,0.207 12.275,0.316 12.553,0.468 C 12.830,0.620 13.106,0.839 13.384,1.119 L 13.384,1.119 Z\"/>\r\n\t                </Canvas>\r\n                </Viewbox>";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is icon evaluated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is icon evaluated; otherwise, <c>false</c>.
        /// </value>
        public bool IsIconEvaluated { get; set; }

        /// <summary>
        /// Initializes the icon for connector.
        /// </summary>
        private void InitializeIconForConnector()
        {
            // Stores the connector XAML as the "Default" string value of the Icons graphical
            // object that AddGraphicalObject returns. GetDefaultIcon returns the same constant for
            // a connector that has no primary key.
            this.AddGraphicalObject("Icons").SetSValue("Default", ConnectorIconXaml);
        }

        /// <summary>
        /// Returns DefaultIconHeight unless a derived model overrides it.
        /// </summary>
        public virtual double IconHeight { get { return DefaultIconHeight; } }

        /// <summary>
        /// Returns DefaultIconWidth unless a derived model overrides it.
        /// </summary>
        public virtual double IconWidth { get { return DefaultIconWidth; } }

        /// <summary>
        /// Updates the icon keys after changing the simulation name.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public static void UpdateOnSimRename(string oldName, string newName)
        {
            // Only keys in the Sim namespace are considered. ToArray takes a snapshot because the
            // loop removes and re-adds entries, and changing a Dictionary while enumerating it
            // throws InvalidOperationException.
            foreach (var keyValuePair in IconsMap.Where(a => ((NamespaceKey) a.Key).Namespace == NamespaceKey.NamespacePrefix.Sim).ToArray())
            {
                // The match ignores case, so oldName "Sim1" also renames a key whose FirstName is
                // "SIM1".
                if (!keyValuePair.Key.FirstName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // The entry is removed before FirstName is changed and is re-added afterwards, so
                // the map is looked up with the renamed key and keeps the same icon value.
                IconsMap.Remove(keyValuePair.Key);
                keyValuePair.Key.FirstName = newName;
                IconsMap[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        /// <summary>
        /// Loads the icon for instance.
        /// </summary>
        public void LoadIcon()
        {
            // Passes true to GetModelTypeSource. When there is no library type source, nothing is
            // loaded and IsIconEvaluated keeps its current value.
            var modelTypeSource = (ILmModelBase)this.GetModelTypeSource(true);
            if (modelTypeSource == null)
            {
                return;
            }
            // When the library type has no "Icons" object, the icon cache, the evaluation flag and
            // the ports all stay unchanged.
            if (((LibraryManagement.Interfaces.IGraphicalContainer)modelTypeSource).GraphicalObjectsDictionary.TryGetValue("Icons", out var CasIconsSource))
            {
                // A non-empty default is cached in the static IconsMap so GetDefaultIcon can
                // return it for every instance of this type. An empty value leaves any earlier
                // entry in place.
                var svalue = CasIconsSource.GetSValue("Default");
                if (!string.IsNullOrEmpty(svalue))
                {
                    IconsMap[ModelTypePrimaryKey] = svalue;
                }

                // With conditions, each instance may end up with a different icon. Without them,
                // the evaluation is marked done at once and ports are placed using the DefaultIcon
                // key.
                if (CasIconsSource.Conditions.Count > 0)
                {
                    this.EvaluateModelIconBasedOnConditions(CasIconsSource);
                }
                else
                {
                    this.IsIconEvaluated = true;
                    this.UpdatePortPositions(CasIconsSource, CasIconsSource.DefaultIcon);
                }
            }
        }

        /// <summary>
        /// Checks if the model icon is already evaluated based on Icon Conditions. If Icon is not evaluated then gets the current Icon depending on Icon Conditions.
        /// </summary>
        /// <param name="sourceIcons">Original Icons specified in CAS.</param>
        /// <returns>Icon to be used for the model instance.</returns>
        public ICanvasGraphicalObject GetCurrentIcons(ILmGraphicalObject sourceIcons)
        {
            // Once the instance has its own "Icons" object, that object is returned and
            // sourceIcons is ignored. The argument only matters on the first call.
            if (this.GraphicalObjectsDictionary.TryGetValue("Icons", out var sourceCtIcons))
            {
                return sourceCtIcons;
            }

            // Builds the instance object from the library icons and stores it under its own Name,
            // so later calls return this same object.
            sourceCtIcons = new GraphicalObject(this, "Icons", sourceIcons);
            this.GraphicalObjectsDictionary[((ISimObject)sourceCtIcons).Name] = sourceCtIcons;
            return sourceCtIcons;
        }

        /// <summary>
        /// Gets the name of the icon based on evaluation of icon conditions.
        /// </summary>
        /// <returns>Icon Name</returns>
        public string GetCurrentIconNameFromConditions()
        {
            // Uses the same type-source and "Icons" lookup as LoadIcon. Returns null when either
            // is missing, otherwise the result of the overload below.
            var modelTypeSource = (ILmModelBase)this.GetModelTypeSource(true);
            if (modelTypeSource == null)
            {
                return null;
            }
            if (((LibraryManagement.Interfaces.IGraphicalContainer)modelTypeSource).GraphicalObjectsDictionary.TryGetValue(
                "Icons",
                out var lmIconsTemplateObject))
            {
                return this.GetCurrentIconNameFromConditions(lmIconsTemplateObject);
            }

            return null;
        }

        /// <summary>
        /// Gets the name of the icon based on evaluation of icon conditions.
        /// </summary>
        /// <param name="iconsTemplateObject"></param>
        /// <returns>Icon Name</returns>
        public string GetCurrentIconNameFromConditions(ILmGraphicalObject iconsTemplateObject)
        {
            // Keys are ordered by ascending SequenceIds value, and only keys with a condition
            // entry are kept. For example, with A=2 and B=1, both having conditions, B is tested
            // first. The first condition that holds wins.
            foreach (var iconKey in iconsTemplateObject.SequenceIds.OrderBy(s => s.Value).Select(s => s.Key).Where(a => iconsTemplateObject.Conditions.ContainsKey(a)))
            {
                var conditionStatement = iconsTemplateObject.Conditions[iconKey];
                // An empty condition string never selects its icon; the loop moves on to the next
                // key.
                if (!String.IsNullOrEmpty(conditionStatement))
                {
                    // Conditions are tested only for Mof implementations. For any other
                    // implementation the loop never returns, so the method returns null.
                    if (this.Implementation == ModelImplementationType.Mof)
                    {
                        // TestSimObjectCondition is called with null as its second argument, and a
                        // true result selects this key.
                        if (this.TestSimObjectCondition(conditionStatement, null))
                        {
                            return iconKey;
                        }
                    }
                }
            }

            // Null means no condition selected an icon; EvaluateModelIconBasedOnConditions then
            // falls back to source.DefaultIcon.
            return null;
        }

        /// <summary>
        /// Evaluates the model icon based on conditions.
        /// </summary>
        /// <param name="source">The source.</param>
        public void EvaluateModelIconBasedOnConditions(ILmGraphicalObject source)
        {
            // Cleared first so the flag reads false while evaluation is in progress. Each of the
            // three paths below sets it back to true and increments Revision.
            this.IsIconEvaluated = false;

            // Connectors skip condition evaluation and always get the fixed connector icon. Their
            // ports are not repositioned.
            if (this.Implementation == ModelImplementationType.Connector)
            {
                this.InitializeIconForConnector();
                this.IsIconEvaluated = true;
                Revision++;
                return;
            }

            //we have many options, some HTML icons which are not supported in .NET. We try to look for the highest priority icon that meets the requirements
            var currentIconKey = this.GetCurrentIconNameFromConditions(source) ?? source.DefaultIcon;

            // This branch runs when a condition matched or the source has a non-empty DefaultIcon.
            if (!string.IsNullOrEmpty(currentIconKey))
            {     //evaluation of conditions resulted in finding an icon entry                 
                // If the key has no XAML in source.Icons, the instance icon is left as it was, but
                // ports are still moved using that key.
                if (source.Icons.TryGetValue(currentIconKey, out var icon))
                {
                    this.GetCurrentIcons(source).SetSValue("Default", icon);
                }

                this.IsIconEvaluated = true;
                Revision++;
                // Port layout is stored per icon key, so ports follow whichever icon was chosen.
                this.UpdatePortPositions(source, currentIconKey);
            }
            else
            {
                // With no key at all, only the flag and Revision change. The icon and the ports
                // are untouched.
                this.IsIconEvaluated = true;
                Revision++;
            }
        }

        /// <summary>
        /// Gets the default icon for the model type.
        /// </summary>
        /// <returns>Default Icon</returns>
        public string GetDefaultIcon()
        {
            // When a primary key exists, the method returns the cached XAML, or
            // DefaultModelIconXaml if nothing is cached yet (for example, before LoadIcon ran or
            // when the type's Default value was empty). The Foreign and Connector fallbacks apply
            // only without a primary key.
            if (this.ModelTypePrimaryKey != null)
            {
                if (!IconsMap.TryGetValue(this.ModelTypePrimaryKey, out var icon))
                {
                    return DefaultModelIconXaml;
                }

                return icon;
            }

            if (this.implementation == ModelImplementationType.Foreign)
            {
                return ForeignModelIconXaml;
            }

            if (this.implementation == ModelImplementationType.Connector)
            {
                return ConnectorIconXaml;
            }

            // Returns an empty string when there is no primary key and the implementation is
            // neither Foreign nor Connector.
            return String.Empty;
        }

        /// <summary>
        /// Updates the port positions and PointConnectors (X2, Y2).
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="lookUpKey">The look up key.</param>
        public void UpdatePortPositions(ILmGraphicalObject source, string lookUpKey)
        {
            // A null or empty key, or a key with no entry in source.PortsData, leaves every port
            // where it is.
            if (string.IsNullOrEmpty(lookUpKey))
            {
                return;
            }

            if (!source.PortsData.TryGetValue(lookUpKey, out var portDataInfos))
            {
                return;
            }

            // Each port instance is checked, and only those accepted by IsPortUpdateValid get new
            // coordinates.
            foreach (var modelBase in PortInstanceDictionary)
            {
                if (IsPortUpdateValid(modelBase, out var icon))
                {
                    // Names are compared after ToUpperInvariant, so port "inlet" matches data
                    // named "INLET". The first matching entry is used.
                    var point = portDataInfos.FirstOrDefault(p => p.Name.ToUpperInvariant() == modelBase.Name.ToUpperInvariant());
                    if (point != null)
                    {
                        // The coordinates are written to the port's "ParentCanvas" graphical
                        // object, not to the port itself.
                        icon.SetDValue("X", point.X);
                        icon.SetDValue("Y", point.Y);

                        if (modelBase is IPortInstance port)
                        {
                            // Orientation is set on the port instance itself, unlike X and Y.
                            port.Orientation = point.Orientation;
                            // Multiple ports also get a second point, X2 and Y2, and IsPointPort
                            // as the string "True" or "False".
                            if (port.IsMultiple)
                            {
                                icon.SetDValue("X2", point.X2);
                                icon.SetDValue("Y2", point.Y2);
                                icon.SetSValue("IsPointPort", point.IsPointPort.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A port qualifies only if it is a PortInstance that is not a port element and has a
        /// "ParentCanvas" graphical object. That object is returned through icon; otherwise icon
        /// stays null and the result is false.
        /// </summary>
        private static bool IsPortUpdateValid(ModelBase modelBase, out ICanvasGraphicalObject icon)
        {
            icon = null;

            if (modelBase is PortInstance port && !port.IsPortElement)
            {
                return modelBase.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out icon);
            }

            return false;
        }

        /// <summary>
        /// Sections are appended in a fixed order: header, simulation spec errors, optional
        /// tooltip, equations, external equations, then variables and parameters, connections, and
        /// optionally port connections and the sorted error report. Each section is controlled by a
        /// flag in options.ModelInstanceReportOptions.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options, String header = "Nothing")
        {
            var sb = new StringBuilder();

            this.ModelInstanceReportHeader(header, sb);
            SimulationSpecError(sb, simulation);

            var modelInstanceOptions = options.ModelInstanceReportOptions;
            var showModelTooltip = modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowModelToolTip);
            this.ModelInstanceReportTooltip(showModelTooltip, sb);

            var showReducedAttributes = modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowReducedAttributes);
            // The prefix returned by the equations section is passed to later sections, which use
            // it with the flattened variable and parameter names.
            var prefix = this.ModelInstanceReportEquationsRecursive(sb, showReducedAttributes);
            this.ModelInstanceReportExternalEquationsRecursive(sb);
          
            sb.AppendLine();
            // ShowVariables selects the full variable and parameter listings. Without it, the
            // hidden tables are written instead; they have VarTypeAttr, SolvedStatus and Message
            // columns.
            if (modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowVariables))
            {
                this.ModelInstanceReportVariablesRecursive(sb, prefix, options);
                this.ModelInstanceReportParametersRecursive(prefix, sb, options);
            }
            else
            {
                ModelInstanceReportHiddenVariablesRecursive(prefix, sb, options);
                ModelInstanceReportHiddenParametersRecursive(prefix, sb, options);
            }

            var showFullErrorDetails = modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowFullErrorDetails);
            // AppendLineIfNotNullOrEmpty leaves out empty connection sections.
            // ShowFullErrorDetails turns on the detailed connection report and also the
            // statistics.
            sb.AppendLineIfNotNullOrEmpty(this.ConnectionReport(prefix, showFullErrorDetails));
            if (showFullErrorDetails)
            {
                sb.AppendLineIfNotNullOrEmpty(this.ConnectionStats());
            }

            // The port connections report appears only when ShowFullErrorDetails is set.
            if (modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowFullErrorDetails))
            {
                AppendPortConnectionsReport(prefix, sb, this);
            }

            // The sorted error report is added last and only when ShowErrorReport is set.
            if (modelInstanceOptions.HasFlag(ModelInstanceReportOptions.ShowErrorReport))
            {
                this.AppendModelInstanceErrorReport(sb);
            }

            return sb.ToString();
        }
        [ExcludeFromCodeCoverage]
        private void GetSortedErrorReport(IModelBase modelKernel, SortedDictionary<string, string> errorReport)
        {
            // A model whose error summary is empty returns at once, and its children and ports are
            // not visited. The walk therefore only goes below models that have errors.
            var errorStateSummary = modelKernel.ErrorState.ErrorStateSummaryWithNumberOfChildrenInError();
            if (errorStateSummary.IsNullOrEmpty())
            {
                return;
            }

            // The flattened name is the sort key. When it is empty, the plain Name is used
            // instead.
            var overallName = modelKernel.FlattenName();
            if (string.IsNullOrEmpty(overallName))
            {
                overallName = modelKernel.Name;
            }
            // SortedDictionary.Add throws ArgumentException if two models produce the same name.
            errorReport.Add(overallName, errorStateSummary);
            // Child models that are model references are skipped. Ports are always visited, using
            // the same error rule.
            foreach (var child in modelKernel.GetAllModels())
            {
                if (((ModelBase)child).IsModelReference)
                {
                    continue;
                }
                this.GetSortedErrorReport(child, errorReport);
            }
            foreach (var child in modelKernel.GetPorts())
            {
                this.GetSortedErrorReport(child, errorReport);
            }
        }
        /// <summary>
        /// Appends the model errors to the report.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        [ExcludeFromCodeCoverage]
        private void AppendModelInstanceErrorReport(StringBuilder sb)
        {
            // The ordinal comparer sorts by character code, so "B" comes before "a".
            var errorReport = new SortedDictionary<string, string>(StringComparer.Ordinal);
            this.GetSortedErrorReport(this, errorReport);

            // When there are no errors, nothing is appended, not even the "Model Error Report:"
            // heading.
            if (errorReport.Count == 0)
            {
                return;
            }
            sb.AppendLine("Model Error Report:");
            // The same ErrorReportHeaderFormat lays out the column titles and every name and error
            // row.
            sb.AppendLine(ErrorReportHeaderFormat.FormatWith("Name", "Error Information"));

            foreach (KeyValuePair<string, string> kvp in errorReport)
            {
                var name = kvp.Key;
                var errorInformation = kvp.Value;
                sb.AppendLine(ErrorReportHeaderFormat.FormatWith(name, errorInformation));
            }
        }

        /// <summary>
        /// Gets the report of the instance (model instance, variable values, errors).
        /// </summary>
        /// <returns>Report of model instance</returns>
        public string ModelInstanceReport(string header = "Nothing", Boolean showModelTooltip = false,
            Boolean showVariableValues = true, ISimulationInternal simulation = null)
        {
            // A variant of ModelInstanceReportWithOptions with fixed choices. It writes error
            // state instead of spec errors, always reduces attributes, and always adds the full
            // connection report and stats.
            var sb = new StringBuilder();

            this.ModelInstanceReportHeader(header, sb);
            this.ModelInstanceReportErrorState(sb);
            this.ModelInstanceReportTooltip(showModelTooltip, sb);

            var prefix = this.ModelInstanceReportEquationsRecursive(sb, true);
            this.ModelInstanceReportExternalEquationsRecursive(sb);
            sb.AppendLine();

            if (showVariableValues)
            {
                // Showing values uses G3 formatting and prints near-zero values as "0", using the
                // options that GetDisplayValue checks.
                var options = new ModelInstanceReportStructureOptions(
                    ModelInstanceReportOptions.ShowErrorMessageForEachSolvedStatus
                    | ModelInstanceReportOptions.ShowZerosWithoutDecimals,
                    "G3");
                this.ModelInstanceReportVariablesRecursive(sb, prefix, options);
                this.ModelInstanceReportParametersRecursive(prefix, sb, options);
            }
            else
            {
                // Although this option set is broad, ShowAllParameters is not in it, so the hidden
                // parameter table lists only Internal parameters.
                var options = new ModelInstanceReportStructureOptions(
                    ModelInstanceReportOptions.ShowErrorReport
                    | ModelInstanceReportOptions.ShowModelToolTip
                    | ModelInstanceReportOptions.ShowReducedAttributes
                    | ModelInstanceReportOptions.ShowVariables
                    | ModelInstanceReportOptions.ShowErrorMessageForEachSolvedStatus
                    | ModelInstanceReportOptions.ShowFullErrorDetails
                    | ModelInstanceReportOptions.ShowEquations,
                    "G3");
                ModelInstanceReportHiddenVariablesRecursive(prefix, sb, options);
                ModelInstanceReportHiddenParametersRecursive(prefix, sb, options);
            }

            // Both connection sections are requested here without checking any option flags.
            sb.AppendLineIfNotNullOrEmpty(this.ConnectionReport(prefix, true));
            sb.AppendLineIfNotNullOrEmpty(this.ConnectionStats());

            return sb.ToString();
}

        private void ModelInstanceReportHiddenParametersRecursive(string prefix, StringBuilder sb,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            // Returns without output when there are no parameters, so no blank line or table
            // header is written. The variable table differs: it always prints its header.
            var parametersDictionary = GetSortedParametersRecursive(reportStrutureOptions);

            if (parametersDictionary.Count == 0)
            {
                return;
            }

            sb.AppendLine();
            // The name column is left-aligned and padded to VariableOrParameterNameWidth. For
            // example, a width of 30 gives "     {0,-30} {1,-14} {2,-25} {3}".
            var format = "     {0," + "-" + reportStrutureOptions.VariableOrParameterNameWidth + "} " + "{1,-14} {2,-25} {3}";
            sb.AppendLine(format.FormatWith("Parameter", "VarTypeAttr", "SolvedStatus", "Message"));

            foreach (var pair in parametersDictionary)
            {
                var parameter = pair.Value;
                // Each sorted key is passed through StringRight with the prefix from the equations
                // section before it is printed.
                var flattenedParaName = pair.Key.StringRight(prefix);
                sb.AppendLine(FormatWithSolvedStatus(format, flattenedParaName, parameter));
            }
        }

        /// <summary>
        /// Without ShowAllParameters, only parameters whose ParameterDataType is Internal are
        /// included. Keys are flattened names sorted with the default string comparer, and Add
        /// throws if two parameters share a flattened name.
        /// </summary>
        private SortedDictionary<string, IParameterInstance> GetSortedParametersRecursive(IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            var parametersDictionary = new SortedDictionary<string, IParameterInstance>();

            foreach (var parameter in reportStrutureOptions.ModelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.ShowAllParameters)
            ? this.ParametersRecursive
            : this.ParametersRecursive.Where(p => p.ParameterDataType == ParameterDataType.Internal))
            {
                parametersDictionary.Add(parameter.FlattenName(), parameter);
            }

            return parametersDictionary;
        }

        /// <summary>
        /// Models the instance report hidden variables recursive.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="sb">The sb.</param>
        private void ModelInstanceReportHiddenVariablesRecursive(string prefix, StringBuilder sb, IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            // The header line is written even when GetSortedVariables returns no entries.
            var format = "     {0," + "-" + reportStrutureOptions.VariableOrParameterNameWidth + "} " + "{1,-14} {2,-25} {3}";
            sb.AppendLine(format.FormatWith("Variable", "VarTypeAttr", "SolvedStatus", "Message"));

            // Rows follow the key order of GetSortedVariables.
            foreach (var pair in GetSortedVariables())
            {
                var variable = pair.Value;
                var flattenedVarName = pair.Key.StringRight(prefix);
                sb.AppendLine(FormatWithVarTypeAndSolveStatus(format, flattenedVarName, variable));
            }
        }

        /// <summary>
        /// With ShowZerosWithoutDecimals set, any value whose magnitude is at most 1e-8 prints as
        /// "0", so 5e-9 gives "0". Other values use ValueNumberFormat with the invariant culture;
        /// with "G3", 1234.5 gives "1.23E+03". Without the flag, the default invariant ToString is
        /// used, so 1e-9 prints as "1E-09".
        /// </summary>
        private static string GetDisplayValue(double value, IModelInstanceReportStructureOptions options)
        {
            var modelInstanceOptions = options.ModelInstanceReportOptions;
            var showZeroAsZero = modelInstanceOptions.HasFlag(
                ModelInstanceReportOptions.ShowZerosWithoutDecimals);

            return showZeroAsZero
                ? Math.Abs(value) <= 1e-8
                    ? "0"
                    : value.ToString(options.ValueNumberFormat, System.Globalization.CultureInfo.InvariantCulture)
                : value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
