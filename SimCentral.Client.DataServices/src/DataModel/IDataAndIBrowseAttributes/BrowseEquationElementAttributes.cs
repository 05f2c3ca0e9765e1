/*
 * Keeps an equation's comma-separated component list, and its elements' formulas and variable
 * names, in step with browse notifications about the equation's elements.
 * EntitiesCollectionChanged sends each Add, Remove or Replace notification to the add or remove
 * path, then passes the notification on to the base collection handler. The add path reads each
 * incoming entity into three parallel lists (element name, formula, variable names) and merges
 * them with what the equation already holds. It then writes them onto the equation's elements in
 * Index order, registers the element properties and starts value monitoring. The remove path only
 * takes names out of the component list.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using static Ixvoto.Utilities.Logging.LogUtilities;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    using EntityInfo = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfo;

    /// <summary>
    /// IBrowse monitor collection attributes for browse equation elements.
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IEquation))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class BrowseEquationElementAttributes : IBrowseMonitorCollectionBase<IEquation>, IBrowseEquationElementAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseEquationElementAttributes"/> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseEquationElementAttributes()
            : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseEquationElementAttributes"/> class.
        /// </summary>
        /// <param name="queueManager">The browse item queue manager.</param>
        public BrowseEquationElementAttributes(IBrowseItemQueueManager queueManager)
            : base(queueManager)
        {
        }

        /// <summary>
        /// Updates equation element on collection changed.
        /// </summary>
        /// <param name="monitorType">IBrowse monitor type.</param>
        /// <param name="equation">equation.</param>
        /// <param name="notifyCollectionChangedEventArgs">
        /// The notify collection changed event args.
        /// </param>
        public override void EntitiesCollectionChanged(
            IBrowseMonitors monitorType,
            IEquation equation,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The finally block passes every notification to the base handler, even when the
            // action is not handled here or when updating the equation throws.
            try
            {
                switch (notifyCollectionChangedEventArgs.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        using (DiagCommunication.Measure.Block(equation.Name, "NotifyCollectionChangedAction.Add"))
                        {
                            // The helpers take the concrete Equation type, so the equation must be
                            // one for the cast to succeed; NewItems entries are read as
                            // EntityInfo.
                            AddEquationElementsFromNotification((Equation)equation, notifyCollectionChangedEventArgs);
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        using (DiagCommunication.Measure.Block(equation.Name, "NotifyCollectionChangedAction.Remove"))
                        {
                            RemoveEquationElementsFromNotification((Equation)equation, notifyCollectionChangedEventArgs);
                        }

                        break;
                    case NotifyCollectionChangedAction.Replace:
                        using (DiagCommunication.Measure.Block(equation.Name, "NotifyCollectionChangedAction.Replace"))
                        {
                            // A replace runs the remove path on OldItems before the add path on
                            // NewItems; in the other order, names that were just added would be
                            // stripped again when old and new names match.
                            RemoveEquationElementsFromNotification((Equation)equation, notifyCollectionChangedEventArgs);
                            AddEquationElementsFromNotification((Equation)equation, notifyCollectionChangedEventArgs);
                        }

                        break;
                    default:
                        // Move and Reset actions change nothing here; returning still runs the
                        // finally block.
                        return;
                }
            }
            finally
            {
                base.EntitiesCollectionChanged(monitorType, equation, notifyCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Removes equation elements from notification.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <param name="notifyCollectionChangedEventArgs">
        /// The notify collection changed event args.
        /// </param>
        private static void RemoveEquationElementsFromNotification(Equation equation, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only OldItems is read, and each removed item is expected to be an EntityInfo.
            IEnumerable<EntityInfo> equationElements = notifyCollectionChangedEventArgs.OldItems.Cast<EntityInfo>();

            RemoveEquationElements(equation, equationElements);
        }


        /// <summary>
        /// Adds equation element from notification.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <param name="notifyCollectionChangedEventArgs">
        /// The notify collection changed event args.
        /// </param>
        private static void AddEquationElementsFromNotification(Equation equation, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var equationElements = notifyCollectionChangedEventArgs.NewItems.Cast<EntityInfo>().ToList();

            AddEquationElements(equation, equationElements);
        }

        /// <summary>
        /// The remove equation elements.
        /// </summary>
        /// <param name="equation">
        /// The equation.
        /// </param>
        /// <param name="equationElements">
        /// The equation elements.
        /// </param>
        internal static void RemoveEquationElements(Equation equation, IEnumerable<EntityInfo> equationElements)
        {
            // Only the CompList string is edited; the equation's elements and their formulas and
            // variable names stay as they are.
            List<string> components = equation.CompList.Split(',').ToList();
            List<string> compNames = new List<string>();
            var entityParser = new EntityParser();
            foreach (var equationElement in equationElements)
            {
                entityParser.Parse(equationElement);
                // The name is passed through GetElementName first, as on the add path.
                var compName = BrowseCommonMethods.GetElementName(entityParser.GetPropertyValue<string>("Name"));

                compNames.Add(compName);
            }

            foreach (var compName in compNames)
            {
                // List.Remove drops only the first matching entry, so a name listed twice keeps
                // one copy, and a name not in the list is ignored. Example: CompList "A,B,C" with
                // B removed becomes "A,C".
                components.Remove(compName);
            }

            equation.CompList = string.Join(",", components);

            var moreComponents = !string.IsNullOrEmpty(equation.CompList);

            // Once the last name is gone, the join gives an empty string and IsCompList is
            // cleared; this method never sets it back to true.
            if (!moreComponents)
            {
                equation.IsCompList = false;
            }
        }

        /// <summary>
        /// The add equation elements.
        /// </summary>
        /// <param name="equation">
        /// The equation.
        /// </param>
        /// <param name="equationElements">
        /// The equation elements.
        /// </param>
        internal static void AddEquationElements(Equation equation, IReadOnlyCollection<EntityInfo> equationElements)
        {
            List<string> componentList = new List<string>();
            List<string> formulaList = new List<string>();
            List<Newtonsoft.Json.Linq.JArray> variableNameList = new List<Newtonsoft.Json.Linq.JArray>();
            // AddFormula fills the three lists in the order of the incoming entities, so index i
            // in each list refers to the same element.
            AddFormula(equationElements, componentList, variableNameList, formulaList);
            string newCompList = string.Join(",", componentList);
            // When there is no existing list, the incoming names, formulas and variable names are
            // used as they are.
            if (string.IsNullOrEmpty(equation.CompList))
            {
                equation.CompList = newCompList;          
            }
            else
            {
                // An ordinal match means the same names in the same order are already applied, so
                // the method returns before touching elements, registering properties or starting
                // monitoring.
                bool compListAlreadyPopulated = equation.CompList.Equals(newCompList, System.StringComparison.Ordinal);
                if (compListAlreadyPopulated)
                {
                    return;
                }

                // The merge replaces formulaList and variableNameList with lists that start with
                // the existing elements' values and end with those of the newly listed components.
                formulaList = AppendEquationElementtData(equation, componentList, formulaList, ref variableNameList);

            }

            // Starts at -1 because UpdateEquationElement increments before indexing, so the first
            // element reads index 0.
            int currentCount = -1;

            UpdateEquationElement(equation, currentCount, variableNameList, formulaList);
            equation.RegisterIDataPropertiesForElement();
            // Value monitoring starts on the EquationElements monitor only after the elements
            // carry their new values and their properties are registered.
            equation.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues(equation.Monitoring.GetMonitorForType(IBrowseMonitors.EquationElements).MonitorId, true);

        }

        /// <summary>
        /// Merges incoming elements into an equation that already has a component list. Names
        /// already in GetComponents are skipped. Each new name is appended to CompList, and its
        /// formula and variable names are taken from the same position in the incoming lists.
        /// Example: existing A,B and incoming B,C give CompList "A,B,C" and formulas [A's, B's,
        /// C's], with C's read from incoming index 1. The merged variable names come back through
        /// the ref parameter and the merged formulas as the result.
        /// </summary>
        private static List<string> AppendEquationElementtData(Equation equation, List<string> components, List<string> formulas, ref List<Newtonsoft.Json.Linq.JArray> variableNames)
        {
            // Existing elements always contribute both a formula and variable names, so the two
            // lists keep the same length.
            List<string> existingComponents = equation.GetComponents;
            string newCompList = equation.CompList;
            List<Newtonsoft.Json.Linq.JArray> variableNamesNew = new List<Newtonsoft.Json.Linq.JArray>();
            // Existing formulas are read in Index order, the same order UpdateEquationElement
            // later writes them back in.
            List<string> formulasTemp = equation.EquationElements
                .OrderBy(equationElement => equationElement.Index)
                .Select(equationElement => equationElement.Formula).ToList();
            foreach (var item in equation.EquationElements.OrderBy(item => item.Index))
            {
                variableNamesNew.Add(item.VariableNames);
            }

            int count = 0;
            foreach (string compName in components)
            {
                bool added = existingComponents.Any(name => name == compName);
                if (!added)
                {
                    newCompList = newCompList + "," + compName;
               
                    formulasTemp.Add(formulas[count]);
                    variableNamesNew.Add(variableNames[count]);
                }
                // count advances for every incoming name, skipped or not, so it stays aligned with
                // the incoming formulas and variable names.
                count++;
            }

            equation.CompList = newCompList;
            
            variableNames = variableNamesNew;
            formulas = formulasTemp;
            return formulas;
        }

        /// <summary>
        /// Writes formulas and variable names onto the elements in Index order. Each list needs at
        /// least as many entries as the equation has elements; entries past that count are not
        /// used.
        /// </summary>
        private static void UpdateEquationElement(Equation equation, int currentCount, List<Newtonsoft.Json.Linq.JArray> variableNamesNew, List<string> formulas)
        {
            foreach (var equationElement in equation.EquationElements.OrderBy(item => item.Index))
            {
                currentCount++;
                equationElement.Formula = formulas[currentCount];
                equationElement.VariableNames = variableNamesNew[currentCount];
            }
        }

        /// <summary>
        /// One EntityParser is reused and parses each entity before it is read. Formula and Name
        /// are read as strings and VariableNames as the raw JSON array.
        /// </summary>
        private static void AddFormula(IReadOnlyCollection<EntityInfo> equationElements, List<string> components, List<Newtonsoft.Json.Linq.JArray> variableNames, List<string> formulas)
        {
            var entityParser = new EntityParser();
            foreach (var equationElements1 in equationElements)
            {
                entityParser.Parse(equationElements1);
                var formula = entityParser.GetPropertyValue<string>("Formula");
                var variableNamesNew = entityParser.GetRawPropertyValue<Newtonsoft.Json.Linq.JArray>("VariableNames");
                var fullname = entityParser.GetPropertyValue<string>("Name");
                variableNames.Add(variableNamesNew);
                // The stored name is the element name derived from the full Name, the same form
                // the remove path looks for.
                var name = BrowseCommonMethods.GetElementName(fullname);
                components.Add(name);
                formulas.Add(formula);
            }
        }
    }
}
