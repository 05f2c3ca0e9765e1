/*
 * Loads simulation templates once, when the shared part is composed, and then serves them by id or
 * as an ordered sequence. The constructor asks the repository for every template id and loads each
 * XML document. Every Template child of the document root becomes a SimulationTemplate through the
 * per-element setters. Only after all files are read does it sort the whole list by DisplayOrder
 * and raise RevisionNumber from 0 to 1. Name is asserted present, and other elements are only
 * logged when absent, but a DisplayOrder or ShowInHomePage value that does not parse throws and
 * stops construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;

namespace SimCentral.Server.SimulationBuilding.Templates
{
    [Export(typeof(ISimulationTemplateManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationTemplateManager : ISimulationTemplateManager
    {
        #region Constants

        private const string TemplateElement = "Template";
        private const string NameElement = "Name";
        private const string DescriptionElement = "Description";
        private const string ConnectionModelElement = "ConnectionModel";
        private const string IdElement = "Id";
        private const string DisplayOrderElement = "DisplayOrder";
        private const string ShowInHomePageElement = "ShowInHomePage";
        private const string IconElement = "Icon";
        private const string LibraryElement = "Library";

        #endregion

        #region Fields

        /// <summary>
        /// Filled only during construction; GetTemplate and Templates read it afterwards without
        /// locking, and Templates hands out this list itself, not a copy.
        /// </summary>
        private readonly List<ISimulationTemplate> simulationTemplates = new List<ISimulationTemplate>();

        #endregion

        [ImportingConstructor]
        public SimulationTemplateManager(ISimulationTemplateRepository templateRepository)
        {
            foreach (var file in templateRepository.GetTemplateRepositoryIdList())
            {
                LoadTemplateInfo(templateRepository, file);
            }
           
            // Sorting once after every file is loaded orders templates across all documents, not
            // just within one.
            SortTemplateByDisplayOrder();

            // The manager's own revision starts at 0, so after one load it is 1, the same value
            // each new template is given.
            RevisionNumber++;
        }

        private void SortTemplateByDisplayOrder()
        {
            // List.Sort is not stable, so templates sharing a DisplayOrder may come out in any
            // relative order; a template without DisplayOrder keeps 0 and sorts before ones with
            // 1, 2 and so on.
            simulationTemplates.Sort(delegate(ISimulationTemplate template1, ISimulationTemplate template2)
            {
                return template1.DisplayOrder.CompareTo(template2.DisplayOrder);
            });
        }

        private void LoadTemplateInfo(ISimulationTemplateRepository templateRepository, string file)
        {
            XDocument doc = templateRepository.Load(file);
            // Root is checked here because LoadElements dereferences it with no check of its own.
            AssertUtilities.IsNotNull(doc.Root);

            LoadElements(doc);
        }

        private void LoadElements(XDocument doc)
        {
            // Only direct children of the root named Template count; a document with none adds
            // nothing and is not reported.
            foreach (XElement element in doc.Root.Elements(TemplateElement))
            {
                AddTemplate(element);
            }
        }

        private void AddTemplate(XElement element)
        {
            // Libraries starts empty so AddLibrariesToTemplate and later readers such as the
            // simulation generator can use Count and foreach without a null check.
            ISimulationTemplate simulationTemplate = new SimulationTemplate
                                                         {
                                                             Libraries = new List<string>(), RevisionNumber = 1
                                                         };

            SetNameElement(element, simulationTemplate);
            SetDisplayOrderElement(element, simulationTemplate);
            SetDescriptionElement(element, simulationTemplate);
            SetConnectionModelElement(element, simulationTemplate);
            SetIconElement(element, simulationTemplate);
            SetShowInHomePageElement(element, simulationTemplate);
            SetIdElement(element, simulationTemplate);

            AddLibrariesToTemplate(element, simulationTemplate);

            simulationTemplates.Add(simulationTemplate);
        }

        private static void SetDisplayOrderElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            XElement displayOrderElement = element.Element(DisplayOrderElement);

            if (displayOrderElement != null)
            {
                // Invariant culture makes parsing the same on any server locale; text such as "3"
                // gives 3, while "3.0" or an empty element throws FormatException.
                simulationTemplate.DisplayOrder = int.Parse(displayOrderElement.Value,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingDisplayOrder);
            }
        }

        private static void SetShowInHomePageElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            XElement showInHomePageElement = element.Element(ShowInHomePageElement);

            if (showInHomePageElement != null)
            {
                // bool.Parse accepts "true" or "false" in any letter case, trimming surrounding
                // whitespace, and throws for anything else such as "1".
                simulationTemplate.ShowInHomePage = bool.Parse(showInHomePageElement.Value);
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingShowInHomepage);
            }
        }

        private static void SetIdElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            XElement idElement = element.Element(IdElement);

            if (idElement != null)
            {
                // Without an Id element the template's Id stays null, so GetTemplate can never
                // return it.
                simulationTemplate.Id = idElement.Value;
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingId);
            }
        }

        private static void SetNameElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            var nameElement = element.Element(NameElement);
            // Name is the only element checked by assertion rather than logged, and its Value is
            // read right after.
            AssertUtilities.IsNotNull(nameElement);
            simulationTemplate.Name = nameElement.Value;
        }

        private static void SetConnectionModelElement(XContainer element, ISimulationTemplate simulationTemplate)
        {
            XElement connectionElement = element.Element(ConnectionModelElement);
            if (connectionElement != null)
            {
                simulationTemplate.ConnectionModel = connectionElement.Value;
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingConnectionModel);
            }
        }

        private static void SetDescriptionElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            var descriptionElement = element.Element(DescriptionElement);
            if (descriptionElement != null)
            {
                simulationTemplate.Description = descriptionElement.Value;
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingDescription);
            }
        }

        private static void SetIconElement(XElement element, ISimulationTemplate simulationTemplate)
        {
            var iconElement = element.Element(IconElement);
            if (iconElement != null)
            {
                simulationTemplate.Icon = iconElement.Value;
            }
            else
            {
                LogUtilities.WriteLine(StringResources.MissingIcon);
            }
        }

        private static void AddLibrariesToTemplate(XElement element, ISimulationTemplate simulationTemplate)
        {
            // Each Library child contributes the text of its Name child; a Library without Name is
            // skipped silently, and duplicate names are kept as separate entries.
            foreach (var libraryElement  in element.Elements(LibraryElement))
            {
                var nameElement = libraryElement.Element(NameElement);
                if (nameElement != null)
                {
                    var name = nameElement.Value;
                    simulationTemplate.Libraries.Add(name);
                }
            }
        }

        #region ISimulationTemplateManager Members

        public ISimulationTemplate GetTemplate(string id)
        {
            AssertUtilities.IsNotNullOrEmpty(id, string.Empty);
            // Matching is exact and case-sensitive; with duplicate ids the first in DisplayOrder
            // wins, and an unknown id returns null.
            return simulationTemplates.FirstOrDefault(template => template.Id == id);
        }

        public IEnumerable<ISimulationTemplate> Templates
        {
            get { return simulationTemplates; }
        }

        /// <summary>
        /// Any holder of the interface can set this; the manager itself changes it only once, in
        /// the constructor.
        /// </summary>
        public int RevisionNumber { get; set; }

        #endregion
    }
}
