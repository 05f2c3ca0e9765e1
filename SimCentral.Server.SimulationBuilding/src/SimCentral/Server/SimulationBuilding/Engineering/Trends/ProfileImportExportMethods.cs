namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    using Interfaces;
    using NewCode;
    using Shared;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// This class can write and read data to and from XML representations of Profile objects
    /// </summary>
    /// <seealso cref="SimCentral.Server.SimulationBuilding.Engineering.SimObjectImportExportCollection{SimCentral.Server.SimulationBuilding.Engineering.Trends.Profile, SimCentral.Server.SimulationBuilding.Interfaces.IFlowsheet}" />
    public class ProfileImportExportMethods : SimObjectImportExportCollection<Profile, IFlowsheet>
    {
        #region Public methods

        /// <summary>
        /// Accesses the collection.
        /// </summary>
        /// <param name="flowSheet">The flow sheet.</param>
        /// <returns></returns>
        public override IEnumerable<Profile> AccessCollection(IFlowsheet flowSheet)
        {
            // The cast assumes the concrete Flowsheet type and throws InvalidCastException for any
            // other IFlowsheet.
            return ((Flowsheet)flowSheet).Profiles;
        }

        /// <summary>
        /// Gets the name of the XML collection.
        /// </summary>
        /// <value>
        /// The name of the XML collection.
        /// </value>
        public override string XmlCollectionName => "Profiles";

        /// <summary>
        /// Assembles the XML representation of the profile.
        /// </summary>
        /// <param name="ns">Namespace.</param>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public override XElement AssembleObjectXmlMsg(Profile profile, XNamespace ns)
        {
            return AssembleObjectXmlMsg2(profile, ns);
        }

        public static XElement AssembleObjectXmlMsg2(Profile profile, XNamespace ns)
        {
            var xmlProfile = new XElement(ns + profile.ItemTypeString);

            // Basic properties are written first, then items, axes and configuration; the loader
            // reads elements by name, so the order matters only to readers of the XML.
            PlotImportExportMethods.AssembleBasicProperties(profile, ns, xmlProfile);

            var xmlProfileItems = new XElement(ns + "ProfileItems");
            // An empty ProfileItems element is left out altogether, and on load a missing list
            // results in one default item.
            if (profile.ProfileItems.Count > 0)
            {
                AssembleProfileItems(ns, profile, xmlProfileItems);
                xmlProfile.Add(xmlProfileItems);
            }

            PlotImportExportMethods.AssemblePlotAxes(profile, ns, xmlProfile);
            PlotImportExportMethods.AssemblePlotConfiguration(profile, ns, xmlProfile);
            return xmlProfile;
        }

        /// <summary>
        /// Creates the profile from XML.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static ISimObject CreateProfileFromXml(IModelBase model, XNamespace ns, XElement element)
        {
            string profileName = (string)element.Element(ns + "Name");
            Flowsheet flowsheet = (Flowsheet)model;

            // rename if needed because of duplicate name
            string newName;
            // An imported profile whose name collides with any existing child is given a unique
            // name derived from it, so an import never replaces or clashes with an existing
            // object.
            if (!flowsheet.TryGetChildByName(profileName, out ISimObject child))
            {
                newName = profileName;
            }
            else
            {
                newName = flowsheet.GetUniqueNameFromExistingName(profileName);
            }

            var profile = Profile.AddProfile(flowsheet, newName);

            LoadProfileItemsFromXml(profile, ns, element);
            // A profile must always hold at least one item, so an import with no ProfileItem
            // elements still gets a single default line.
            if (profile.ProfileItems.Count == 0)
            {
                profile.AddProfileItem();             // one is required
            }

            // Axes and configuration are loaded after the items exist, so anything they apply to
            // the items finds them in place.
            PlotImportExportMethods.LoadAxesFromXml(profile, ns, element);
            PlotImportExportMethods.LoadConfigurationFromXml(profile, ns, element);

            return profile;
        }

        /// <summary>
        /// Loads the profile item info from XML.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The XML profile.</param>
        private static void LoadProfileItemsFromXml(Profile profile, XNamespace ns, XElement element)
        {
            // get list element
            XElement xmlProfileItemList = element.Element(ns + "ProfileItems");
            if (xmlProfileItemList == null)
            {
                return;
            }

            // step through individual items
            foreach (XElement xmlProfileItem in xmlProfileItemList.Elements(ns + "ProfileItem"))
            {
                LoadProfileItemFromXml(profile, ns, xmlProfileItem);
            }
        }

        /// <summary>
        /// Loads a profile item from XML.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="profileXElement">The xml.</param>
        private static void LoadProfileItemFromXml(Profile profile, XNamespace ns, XElement profileXElement)
        {
            // The item is added to the profile before any field is read, so an element with no
            // children still yields a line with the constructor defaults.
            var profileItem = profile.AddProfileItem();

            string label = (string)profileXElement.Element(ns + "Label");
            // Missing or empty elements keep the constructor defaults, which matches the writer
            // omitting values equal to those defaults.
            if (!string.IsNullOrEmpty(label))
            {
                profileItem.Label = label;
            }

            string displayUnits = (string)profileXElement.Element(ns + "UOM");
            if (!string.IsNullOrEmpty(displayUnits))
            {
                profileItem.DisplayUnits = displayUnits;
                // A stored UOM counts as a user choice, because the writer stores units only when
                // IsUnitsSetByUser was true.
                profileItem.IsUnitsSetByUser = true;
            }

            string axis = (string)profileXElement.Element(ns + "Axis");
            if (!string.IsNullOrEmpty(axis))
            {
                profileItem.Axis = axis;
            }

            string seriesColor = (string)profileXElement.Element(ns + "SeriesColor");
            if (!string.IsNullOrEmpty(seriesColor))
            {
                profileItem.SeriesColor = seriesColor;
            }

            // load grid line style
            string gridLineStyle = (string)profileXElement.Element(ns + "GridLineStyle");
            if (!string.IsNullOrEmpty(gridLineStyle))
            {
                profileItem.GridLineStyle = gridLineStyle;
            }

            // load MarkerStyle
            string markerStyle = (string)profileXElement.Element(ns + "MarkerStyle");
            if (!string.IsNullOrEmpty(markerStyle))
            {
                profileItem.MarkerStyle = markerStyle;
            }

            // load LinePattern
            string markerType = (string)profileXElement.Element(ns + "LinePattern");
            if (!string.IsNullOrEmpty(markerType))
            {
                profileItem.LinePattern = markerType;
            }

            // load variable
            LoadVariableItemsFromXml(profileItem, ns, profileXElement);
            LoadXVariableItemsFromXml(profileItem, ns, profileXElement);
        }

        /// <summary>
        /// Loads the variable items from XML.
        /// </summary>
        /// <param name="profileitem">The profileitem.</param>
        /// <param name="ns">The namespace.</param>
        /// <param name="element">The element.</param>
        private static void LoadVariableItemsFromXml(ProfileItem profileitem, XNamespace ns, XElement element)
        {
            XElement variableItemList = element.Element(ns + "Variables");
            if (variableItemList == null)
            {
                return;
            }

            // step through variable in list element
            foreach (var xmlVariableItem in variableItemList.Elements(ns + "Variable"))
            {
                LoadVariableItemFromXml(profileitem, ns, xmlVariableItem);
            }
        }

        /// <summary>
        /// Loads the X variable items from XML.
        /// </summary>
        /// <param name="profileItem">The profile item.</param>
        /// <param name="ns">The namespace.</param>
        /// <param name="element">The element.</param>
        private static void LoadXVariableItemsFromXml(ProfileItem profileItem, XNamespace ns, XElement element)
        {
            XElement xVariableItem = element.Element(ns + "XAxisVariable");
            if (xVariableItem == null)
            {
                return;
            }

            LoadXVariableItemFromXml(profileItem, ns, xVariableItem);
        }

        /// <summary>
        /// Loads a variable item from XML.
        /// </summary>
        /// <param name="profileitem">The profileitem.</param>
        /// <param name="ns">The namespace.</param>
        /// <param name="variableXElement">The name.</param>
        private static void LoadVariableItemFromXml(ProfileItem profileitem, XNamespace ns, XElement variableXElement)
        {
            var variableName = (string)variableXElement.Element(ns + "Name");

            // Duplicate names, compared without regard to case, are ignored by AddVariableItem, so
            // repeated Variable elements add only one item.
            profileitem.AddVariableItem(variableName);
        }

        /// <summary>
        /// Loads the X variable item from XML.
        /// </summary>
        /// <param name="profileitem">The profileitem.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="variableXElement">The name.</param>
        private static void LoadXVariableItemFromXml(ProfileItem profileitem, XNamespace ns, XElement variableXElement)
        {
            var variableName = (string)variableXElement.Element(ns + "Name");
            // Only one X variable is kept; a later call replaces the earlier one.
            profileitem.AddXVariableItem(variableName);

            string displayUnits = (string)variableXElement.Element(ns + "UOM");
            if (!string.IsNullOrEmpty(displayUnits))
            {
                profileitem.XAxisLabelDisplayUnits = displayUnits;
                profileitem.IsXAxisLabelUnitsSetByUser = true;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the profile item.
        /// </summary>
        /// <param name="ns">The ns.</param>
        /// <param name="profile">The profile.</param>
        /// <param name="element">The element.</param>
        private static void AssembleProfileItems(XNamespace ns, Profile profile, XElement element)
        {
            // go through all items and changed objects
            foreach (var profileItem in profile.ProfileItems)
            {
                var profileItemElement = CreateXmlProfileItem(ns, profileItem);

                // Label is optional, it gets defaulted.  Check for Empty and "default"
                if (!string.IsNullOrEmpty(profileItem.Label) && !profileItem.Label.Equals(ProfileItem.DefaultLabel, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "Label", profileItem.Label));
                }

                // Uom is optional (blank is fine), it gets defaulted
                if (profileItem.IsUnitsSetByUser && !string.IsNullOrEmpty(profileItem.DisplayUnits))
                {
                    profileItemElement.Add(new XElement(ns + "UOM", profileItem.DisplayUnits));
                }

                // Axis is optional, it gets defaulted.  Check for Empty and "L"
                if (!string.IsNullOrEmpty(profileItem.Axis) && !profileItem.Axis.Equals(ProfileItem.DefaultAxis, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "Axis", profileItem.Axis));
                }

                // SeriesColor is optional, it gets defaulted.  Check for Empty and "default"
                if (!string.IsNullOrEmpty(profileItem.SeriesColor) && !profileItem.SeriesColor.Equals(ProfileItem.DefaultSeriesColor, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "SeriesColor", profileItem.SeriesColor));
                }

                // GridLineStyle is optional, it gets defaulted.  Check for Empty and "default"
                if (!string.IsNullOrEmpty(profileItem.GridLineStyle) && !profileItem.GridLineStyle.Equals(ProfileItem.DefaultGridLineStyle, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "GridLineStyle", profileItem.GridLineStyle));
                }

                // MarkerStyle is optional, it gets defaulted.  Check for Empty and "None"
                if (!string.IsNullOrEmpty(profileItem.MarkerStyle) && !profileItem.MarkerStyle.Equals(ProfileItem.DefaultMarkerStyle, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "MarkerStyle", profileItem.MarkerStyle));
                }

                // LinePattern is optional, it gets defaulted.  Check for Empty and "Line"
                if (!string.IsNullOrEmpty(profileItem.LinePattern) && !profileItem.LinePattern.Equals(ProfileItem.DefaultLinePattern, StringComparison.Ordinal))
                {
                    profileItemElement.Add(new XElement(ns + "LinePattern", profileItem.LinePattern));
                }

                // Should always have at least 1 Variable Item
                if (profileItem.VariableItems.Count > 0)
                {
                    AnyVarItem(ns, profileItem, profileItemElement);
                }

                // X-AXIS Variable
                if (profileItem.XAxisVariableItem != null)
                {
                    AnyXVarItem(ns, profileItem, profileItemElement);
                }

                element.Add(profileItemElement);
            }
        }

        /// <summary>
        /// Add any X var items to the XML element
        /// </summary>
        /// <param name="ns"></param>
        /// <param name="profileItem"></param>
        /// <param name="xmlProfileItem"></param>
        private static void AnyXVarItem(XNamespace ns, ProfileItem profileItem, XElement xmlProfileItem)
        {
            var xVarItem = profileItem.XAxisVariableItem.CachedReferenceName;
            // With an empty reference name no XAxisVariable element is written, so on load the
            // item has no X variable.
            if (!string.IsNullOrEmpty(xVarItem))
            {
                var xVariableXElement = new XElement(ns + "XAxisVariable");

                xVariableXElement.Add(new XElement(ns + "Name", xVarItem));
                if (profileItem.IsXAxisLabelUnitsSetByUser && !string.IsNullOrEmpty(profileItem.XAxisLabelDisplayUnits))
                {
                    xVariableXElement.Add(new XElement(ns + "UOM", profileItem.XAxisLabelDisplayUnits));
                }
                xmlProfileItem.Add(xVariableXElement);
            }
        }

        /// <summary>
        /// Creates the XML profile item.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="profileItem">The profile item.</param>
        /// <returns></returns>
        private static XElement CreateXmlProfileItem(XNamespace ns, ProfileItem profileItem)
        {
            return new XElement(ns + profileItem.ItemTypeString);
        }

        /// <summary>
        /// Add any var items to the XML element.
        /// </summary>
        /// <param name="ns"></param>
        /// <param name="profileItem"></param>
        /// <param name="xmlProfileItem"></param>
        private static void AnyVarItem(XNamespace ns, ProfileItem profileItem, XElement xmlProfileItem)
        {
            // Create sub-element
            var xVariablesXElement = new XElement(ns + "Variables");

            // Step through variable items (Y-Axis)
            foreach (var item in profileItem.VariableItems)
            {
                // get name
                var name = item.CachedReferenceName;
                // Entries named "Select" (any case) are not saved; an item whose entries are all
                // "Select" is written with an empty Variables element.
                if (!name.Equals("Select", StringComparison.OrdinalIgnoreCase))
                {
                    // Create "Variable" element and sub-elements
                    var variableXElement = new XElement(ns + "Variable");
                    variableXElement.Add(new XElement(ns + "Name", name));
                    xVariablesXElement.Add(variableXElement);
                }
            }

            // Add "Variable" under the Profile Item List element
            xmlProfileItem.Add(xVariablesXElement);
        }
        #endregion
    }
}
