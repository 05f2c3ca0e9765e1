/*
 * Stores and reads filters as XML through an injected filter repository, which supplies a base
 * filter source and a separate custom filter document. Reads look in the base source first and
 * fall back to the custom document only when it exists, and listings return base filters followed
 * by custom ones. Writes go only to the custom document: each one loads the whole document, edits
 * it in memory and saves it back as a string, under a lock shared by all instances. Filters are
 * matched by type and name ignoring case, and their elements round-trip as FilterElement children
 * holding Name and IsApplied.
 */
namespace SimCentral.Server.ApplicationServices.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Server.Repository.Interfaces.Resources;

    /// <summary>
    /// Filter Repository Operations.
    /// </summary>
    public class FilterFile : IFilterFile
    {
        /// <summary>
        /// Static, so every FilterFile instance runs its load-edit-save cycle on the custom
        /// document one at a time; without it two concurrent writers could each save a copy that
        /// drops the other's change. Reads do not take this lock.
        /// </summary>
        private static readonly object LockObject = new object();
        private readonly IFilterRepository filterRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterFile"/> class.
        /// </summary>
        public FilterFile()
        {
            // The repository is resolved once per instance here; FilterManager keeps a single
            // static instance, so for it this happens once.
            this.filterRepository = DependencyContainer.ServiceProvider.GetService<IFilterRepository>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <inheritdoc />
        public IEnumerable<Filter> Filters
        {
            get
            {
                // Not cached: each read of Filters reloads and reparses the repository, so
                // enumerating it twice does the work twice and may give different results.
                return this.GetFilters();
            }
        }

        /// <inheritdoc />
        public void CreateFilter(Filter filter)
        {
            // Built before taking the lock because it touches no shared state; XAttribute rejects
            // null values, so Name and FilterType must be set.
            XElement filterElement = CreateXmlFromFilterObject(filter);
            lock (LockObject)
            {
                // Makes sure the custom document exists before it is loaded, so the edit below
                // always has a document to work on.
                this.filterRepository.EnsureCusFilterFileExists();

                XDocument filterDocument = this.filterRepository.LoadCustomFilters();
                // The same type and name, ignoring case, count as the same filter, so the stored
                // entry is replaced rather than duplicated.
                XElement filterElementFromXml = FetchFilterXml(filterDocument.Root, filter.Name, filter.FilterType);
                if (filterElementFromXml != null)
                {
                    // The stored IsCustom value is copied onto the new element before the old
                    // entry is removed; e.g. a stored IsCustom="false" overwritten by a filter
                    // with IsCustom true is saved as false.
                    UpdateIsCustomElement(filterElementFromXml, filterElement);
                    filterElementFromXml.Remove();
                }

                // The new element goes at the end of the root, so an overwritten filter moves to
                // the last position in the document and in later listings.
                filterDocument.Root.Add(filterElement);
                this.filterRepository.SaveFilters(filterDocument.ToString());
            }
        }

        /// <summary>
        /// Acts only when both elements carry IsCustom; the new element always has one from
        /// CreateXmlFromFilterObject, so when the stored entry lacks the attribute the incoming
        /// value stands.
        /// </summary>
        private static void UpdateIsCustomElement(XElement existingfilter, XElement newFilterElement)
        {
            // Updates IsCustom element while overwriting to protect existing IsCustom setting.
            XAttribute newIsCustomxAttribute = newFilterElement.Attribute("IsCustom");
            XAttribute existingIsCustomxAttribute = existingfilter.Attribute("IsCustom");

            if (newIsCustomxAttribute != null && existingIsCustomxAttribute != null)
            {
                newIsCustomxAttribute.Value = existingIsCustomxAttribute.Value;
            }
        }

        /// <inheritdoc />
        public void DeleteFilter(Filter filter)
        {
            // Uses the same lock and matching as creation; the document is saved back even when no
            // filter matched, in which case its content is unchanged.
            lock (LockObject)
            {
                XDocument filterFile = this.filterRepository.LoadCustomFilters();

                XElement selectedFilter = FetchFilterXml(filterFile.Root, filter.Name, filter.FilterType);
                if (selectedFilter != null)
                {
                    selectedFilter.Remove();
                }

                this.filterRepository.SaveFilters(filterFile.ToString());
            }
        }

        /// <inheritdoc />
        public Filter FetchFilter(string filterType, string filterName)
        {
            Filter filter = null;
            // The repository's own lookup is tried first, so a hit there wins over a custom filter
            // with the same type and name.
            XElement xmlElement = this.filterRepository.LoadFilterDetails(filterType, filterName);

            if (xmlElement == null)
            {
                // The custom document is read only when it exists; otherwise filter stays null and
                // the exception below reports the miss.
                if (this.filterRepository.IsCustomFilterExists())
                {
                    filter = this.FetchFilterDetailsFromXml(filterType, filterName);
                }
            }
            else
            {
                filter = CreateFilterObjectFromXml(xmlElement);
            }

            if (filter == null)
            {
                // Both kinds of miss end here, with the requested type and name in the message.
                throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "The Filter Repository file is invalid or not found (filter type: {0}, filter name: {1})", filterType ?? string.Empty, filterName ?? string.Empty));
            }

            return filter;
        }

        private IEnumerable<Filter> GetFilters()
        {
            List<Filter> itemList;
            // A missing base source is an error, whereas a missing custom document just yields the
            // base filters alone.
            XElement filterElement = this.filterRepository.LoadFilters();
            if (filterElement != null)
            {
                itemList = GetFilterInfo(filterElement).ToList();
                if (this.filterRepository.IsCustomFilterExists())
                {
                    XDocument customFilters = this.filterRepository.LoadCustomFilters();
                    if (customFilters != null)
                    {
                        // Custom filters are appended after the base ones without removing
                        // duplicates, so a type and name present in both appear twice.
                        itemList.AddRange(GetFilterInfo(customFilters.Root).ToList());
                    }
                }
            }
            else
            {
                throw new ArgumentException("The Filter Repository file is invalid or not found");
            }

            return itemList;
        }

        private static IEnumerable<Filter> GetFilterInfo(XElement xmlDocument)
        {
            // Descendants finds Filter elements at any depth. Each needs Name, FilterType and
            // IsCustom attributes, or reading Value throws; IsCustom matches "true" in any case.
            // Elements are not read, so listed filters have an empty FilterElements.
            return xmlDocument.Descendants("Filter")
                .Select(xmlFilter =>
                        new Filter(xmlFilter.Attribute("Name").Value)
                        {
                            FilterType = xmlFilter.Attribute("FilterType").Value,
                            IsCustom = xmlFilter.Attribute("IsCustom").Value.Equals("true", StringComparison.OrdinalIgnoreCase)
                        });
        }

        /// <summary>
        /// CreateXmlFromFilterObject.
        /// </summary>
        /// <param name="newFilter"> newFilter.</param>
        /// <returns> XElement.</returns>
        private static XElement CreateXmlFromFilterObject(Filter newFilter)
        {
            XElement xmlFilter = new XElement("Filter");
            xmlFilter.Add(new XAttribute("Name", newFilter.Name));
            xmlFilter.Add(new XAttribute("FilterType", newFilter.FilterType));
            // XAttribute writes a bool as lowercase "true" or "false", which the case-sensitive
            // check in CreateFilterObjectFromXml reads back correctly.
            xmlFilter.Add(new XAttribute("IsCustom", newFilter.IsCustom));

            CreateXmlFromFilterElementObject(newFilter.FilterElements, xmlFilter);

            return xmlFilter;
        }

        private static void CreateXmlFromFilterElementObject(List<FilterElement> filterElements, XElement filter)
        {
            foreach (FilterElement filterElement in filterElements)
            {
                // Each element gets its own FilterElements wrapper, and readers ignore it by using
                // Descendants. A null IsApplied writes an empty element, <IsApplied />, which
                // reads back as null because bool.TryParse fails on an empty string.
                filter.Add(new XElement("FilterElements", new XElement("FilterElement", new XElement("Name", filterElement.Name), new XElement("IsApplied", filterElement.IsApplied))));
            }
        }

        private Filter FetchFilterDetailsFromXml(string filterType, string filterName)
        {
            Filter matchingFilter = null;
            // Searches only the custom document and returns null when it can't be loaded or holds
            // no match.
            XDocument filterFile = this.filterRepository.LoadCustomFilters();

            if (filterFile != null)
            {
                // Try and get the filter by type/name
                XElement selectedFilter = FetchFilterXml(filterFile.Root, filterName, filterType);

                if (selectedFilter != null)
                {
                    matchingFilter = CreateFilterObjectFromXml(selectedFilter);
                }
            }

            return matchingFilter;
        }

        private static Filter CreateFilterObjectFromXml(XElement selectedfilter)
        {
            XAttribute name = selectedfilter.Attribute("Name");
            AssertUtilities.IsNotNull(name);

            XAttribute filterType = selectedfilter.Attribute("FilterType");
            AssertUtilities.IsNotNull(filterType);

            // A missing IsCustom means false, and the check is case-sensitive: "True" gives false
            // here although GetFilterInfo reads it as true.
            XAttribute isCustomfilter = selectedfilter.Attribute("IsCustom");
            Filter filter = new Filter(name.Value)
            {
                FilterType = filterType.Value,
                IsCustom = isCustomfilter != null && isCustomfilter.Value == "true"
            };

            List<FilterElement> filterElements = CreateFilterElementFromXml(selectedfilter);
            filter.FilterElements.AddRange(filterElements);

            return filter;
        }

        private static List<FilterElement> CreateFilterElementFromXml(XElement selectedfilter)
        {
            // Get the filter element list of the selected filter
            List<FilterElement> filterElement = new List<FilterElement>();
            // Each FilterElement needs Name and IsApplied children; otherwise Element returns null
            // and reading Value throws.
            foreach (XElement element in selectedfilter.Descendants("FilterElement"))
            {
                FilterElement filterElem = new FilterElement();
                filterElem.Name = element.Element("Name").Value;
                bool isApplied;
                // IsApplied text that is empty or not a boolean leaves IsApplied null instead of
                // failing the load.
                if (element.Element("IsApplied").Value != null && bool.TryParse(element.Element("IsApplied").Value, out isApplied))
                {
                    filterElem.IsApplied = isApplied;
                }

                filterElement.Add(filterElem);
            }

            return filterElement;
        }

        private static XElement FetchFilterXml(XElement xmlDocument, string filterName, string filterType)
        {
            // Returns the first match in document order. A Filter element met before the match
            // that lacks FilterType (or, with a matching type, lacks Name) throws during the scan.
            return xmlDocument.Descendants("Filter")
                .Where(xmlFilter => IsNameMatch(xmlFilter.Attribute("FilterType").Value, filterType) && IsNameMatch(xmlFilter.Attribute("Name").Value, filterName)).FirstOrDefault();
        }

        private static bool IsNameMatch(string source, string target)
        {
            // Ordinal and case-insensitive; two nulls count as a match.
            return string.Equals(source, target, StringComparison.OrdinalIgnoreCase);
        }
    }
}
