/*
 * Keeps unit-of-measure slates in memory, built from a standard XML document and an optional
 * custom XML document read through IUomRepository, and writes changes back to the custom document
 * only. The first read of the combined collection lazily loads both documents and parses each
 * Slate element into a UomSlate. Missing pressure basis, annual basis and dates get defaults, and
 * custom slates get any missing system variable types. Create, delete, rename and update edit the
 * custom XDocument, save it through Persist, and then apply the same change to the combined
 * dictionary and the custom-only dictionary. These changes and the name search run under one
 * static lock, and FindNextSlateName proposes the lowest free "UomSlate" number.
 */
namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;

    using SimCentral.Server.Repository.Interfaces.Resources;
    using SimCentral.Server.Shared;

    #endregion



    /// <summary>
    /// Class for UomFile Wrapper
    /// </summary>
    [Export(typeof(IUomFile))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class UomFile : IUomFile
    {
        /// <summary>
        /// Static and shared by every instance; holds the number FindNextSlateName last chose, and
        /// that method returns it unchanged when there are no slates at all (0 before any choice).
        /// </summary>
        private static volatile int lastMax;
        
        private readonly IUomRepository uomRepository;

        /// <summary>
        /// Item1 is the standard document, which is null when the repository returns none. Item2 is
        /// the case-insensitive dictionary of standard and custom slates together. The tuple is
        /// built on the first access to Value.
        /// </summary>
        private Lazy<Tuple<XDocument, Dictionary<string, UomSlate>>> allSlatesCollection;

        /// <summary>
        /// Item1 is the custom document that every edit targets and Persist saves. Item2 holds only
        /// the custom slates, as UomSlate objects separate from those in the combined dictionary
        /// when loaded. It stays null until a custom file has been found.
        /// </summary>
        private Tuple<XDocument, Dictionary<string, UomSlate>> customSlates;

        private const string SlatePBasisElementName = "PBasis";

        private const string SlatePBasisUnitElementName = "UOM";

        private const string SlateBasisValueElementName = "Value";

        private const string SlateAnnualBasisElementName = "AnnualBasis";

        #region

        [ImportingConstructor]
        public UomFile(IUomRepository uomRep)
        {
            this.uomRepository = uomRep;
            // Only sets up the lazy loader, so no repository read happens until the slates are
            // first needed.
            InitializeAllSlates();
        }

        private void InitializeAllSlates()
        {
            // A Lazy given only a factory uses the thread-safe ExecutionAndPublication mode, so
            // the factory runs once; if it throws, the exception is cached and rethrown on every
            // later access to Value.
            this.allSlatesCollection = new Lazy<Tuple<XDocument, Dictionary<string, UomSlate>>>(GetSlateDictionaryTuple);
        }

        /// <summary>
        /// Loads the standard slate elements, appends the custom ones through GetCustomSlates, and
        /// builds one dictionary from the combined list. Standard elements come first and
        /// duplicates are skipped, so a custom slate whose name matches a standard one (ignoring
        /// case) is left out of the combined dictionary but stays in the custom one.
        /// </summary>
        private Tuple<XDocument, Dictionary<string, UomSlate>> GetSlateDictionaryTuple()
        {
            try
            {
                XDocument document = this.uomRepository.LoadUomSlates();
                List<XElement> allSlates = new List<XElement>();
                List<XElement> customAllSlates = new List<XElement>();
                // A null standard document leaves the list empty, so only custom slates, if any,
                // are loaded, and Item1 of the result is null.
                if (document != null)
                {
                    allSlates.AddRange(document.Root.Elements());
                }

                // Besides appending to allSlates, this call sets customSlates as a side effect.
                this.GetCustomSlates(allSlates,customAllSlates);
                Dictionary<string, UomSlate> slateCollection = CreateSlateDictionary(allSlates);

                return new Tuple<XDocument, Dictionary<string, UomSlate>>(document, slateCollection);
            }
            catch (Exception unUsed)
            {
                LogUtilities.LogInfo("Type: {0}", unUsed.GetType());
                LogUtilities.LogError(unUsed);
                // Every failure in loading or parsing, not only a missing file, is reported with
                // this message, followed by the original message and the stack trace.
                throw new ApplicationException(
                    "The UOM Repository file is not found: " + unUsed.Message + ExceptionHelpers.GetFormattedStackTrace(unUsed));
            }
        }

        /// <summary>
        /// When the repository reports a custom file, loads it, replaces customSlates with a fresh
        /// document and dictionary, and appends the same elements to allSlates. When there is no
        /// custom file, customSlates keeps its current value.
        /// </summary>
        private void GetCustomSlates(List<XElement> allSlates, List<XElement> customAllSlates)
        {
            if (this.uomRepository.IsCustomUomExists())
            {
                XDocument documentCustom = this.uomRepository.LoadCustomUomSlates();
                customAllSlates.AddRange(documentCustom.Root.Elements());
                // Building from customAllSlates alone gives the custom dictionary its own UomSlate
                // objects, separate from the ones created later for the combined dictionary from
                // allSlates.
                var customSlateCollection = CreateSlateDictionary(customAllSlates);
                this.customSlates = new Tuple<XDocument, Dictionary<string, UomSlate>>(documentCustom, customSlateCollection);
                allSlates.AddRange(documentCustom.Root.Elements());
            }
        }

        private static Dictionary<string, UomSlate> CreateSlateDictionary(IEnumerable<XElement> allSlates)
        {
            Dictionary<string, UomSlate> slateDictionary = new Dictionary<string, UomSlate>(StringComparer.OrdinalIgnoreCase);

            foreach (XElement slateElement in allSlates)
            {
                UomSlate slate = CreateSlate(slateElement);

                // The comparer ignores case, so "Test" after "TEST" counts as a duplicate: the
                // first one stays and the later one is only logged.
                if (!DictionaryUtilities.TryAdd(slateDictionary, slate.Name, slate))
                {
                    LogUtilities.LogError(string.Format(CultureInfo.InvariantCulture,
                        "Skipping duplicated slate name in collection : {0}", slate.Name));
                }
            }

            return slateDictionary;
        }

        /// <example>
        /// &lt;Slate Description=&quot;TEST&quot; Name=&quot;TESTslate&quot;
        ///    Type =&quot;Custom&quot;
        ///    CreatedDate=&quot;2011-09-12&quot;&gt;
        ///    &lt;PBasis&gt;&lt;UOM&gt;psi&lt;/UOM&gt;&lt;Value&gt;500&lt;/Value&gt;&lt;/PBasis&gt;
        ///    &lt;VariableTypes&gt;
        ///       &lt;VariableType&gt;
        ///          &lt;Type&gt;Temperature&lt;/Type&gt;
        ///          &lt;Unit&gt;K&lt;/Unit&gt;
        ///       &lt;/VariableType&gt;
        ///       &lt;VariableType&gt;
        ///          &lt;Type&gt;Enthalpy&lt;/Type&gt;
        ///          &lt;Unit&gt;J&lt;/Unit&gt;
        ///       &lt;/VariableType&gt;
        ///    &lt;/VariableTypes&gt;
        ///&lt;/Slate&gt;
        /// </example>
        private static UomSlate CreateSlate(XElement xmlSlate)
        {
            // Name and Type attributes are required, because Value on a missing attribute throws.
            // Description defaults to empty. A present CreatedDate is parsed with the invariant
            // culture and converted to UTC; a missing one uses the current UTC time.
            bool isAppended;
            var slate = new UomSlate(xmlSlate.Attribute("Name").Value)
            {
                SlateType = xmlSlate.Attribute("Type").Value,
                Category = "Repository",
                Description =
                    xmlSlate.Attribute("Description") != null
                        ? xmlSlate.Attribute("Description").Value
                        : string.Empty,
                CreatedDate =
                    xmlSlate.Attribute("CreatedDate") != null
                        ? DateTime.Parse(xmlSlate.Attribute("CreatedDate").Value, CultureInfo.InvariantCulture).ToUniversalTime()
                        : DateTime.UtcNow,
                VariableTypes = GetVariableType(xmlSlate, SystemVariableTypes.VariableTypes, out isAppended),
                IsAppended = isAppended,
            };

            // In the example above, PBasis yields PBasisDisplayUnit "psi" and PBasisValue 500.
            // Without PBasis, the defaults "kPa" and 101.325 stay, since both setters accept a
            // null element.
            XElement pBasisElement = xmlSlate.Element(SlatePBasisElementName);
            SetPBasisValue(pBasisElement, slate);
            SetPBasisDisplayUnit(pBasisElement, slate);
            SetAnnualBasisValue(xmlSlate.Element(SlateAnnualBasisElementName), slate);

            return slate;
        }

        private static void SetPBasisDisplayUnit(XElement pBasisElement, UomSlate slate)
        {
            // "kPa" stays when PBasis or its UOM child is absent; an empty UOM element sets an
            // empty string.
            slate.PBasisDisplayUnit = "kPa";

            if(pBasisElement == null)
            {
                return;
            }

            XElement pBasisUom = pBasisElement.Element(SlatePBasisUnitElementName);

            if(pBasisUom != null)
            {
                slate.PBasisDisplayUnit = pBasisUom.Value;
            }
        }

        private static void SetPBasisValue(XElement pBasisElement, UomSlate slate)
        {
            slate.PBasisValue = 101.325;

            if(pBasisElement == null)
            {
                return;
            }

            // A Value such as "1,013.25" parses as 1013.25 because AllowThousands is set, and the
            // invariant culture treats the comma only as a group separator.
            XElement pBasisValue = pBasisElement.Element(SlateBasisValueElementName);

            if(pBasisValue != null)
            {
                // When Value is present but cannot be parsed, PBasisValue keeps the default. It is
                // parsed with the invariant culture.
                if (double.TryParse(pBasisValue.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var temp))
                {
                    slate.PBasisValue = temp;
                }
            }
        }

        private static void SetAnnualBasisValue(XElement annualBasisElement, UomSlate slate)
        {
            // 8760 is used when AnnualBasis is missing or its Value cannot be parsed. As with the
            // pressure value, a parse failure here keeps the default.
            slate.AnnualBasisValue = 8760;

            if (annualBasisElement == null)
            {
                return;
            }
            XElement annualBasisValue = annualBasisElement.Element(SlateBasisValueElementName);

            // A missing Value element passes null to TryParse, which returns false, so 8760 stays.
            if (double.TryParse(annualBasisValue?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double annualBasisValAsDouble))
            {
                slate.AnnualBasisValue = annualBasisValAsDouble;
            }
        }
        

        /// <example>
        /// &lt;VariableTypes&gt;
        ///   &lt;VariableType&gt;
        ///    &lt;Type&gt;Temperature&lt;/Type&gt;
        ///    &lt;Unit&gt;K&lt;/Unit&gt;
        ///   &lt;/VariableType&gt;
        ///</example>
        internal static Dictionary<string, string> GetVariableType(
            XElement xmlSlate,
            Dictionary<string, VariableType> systemVariableTypes,
            out bool isAppended)
        {
            // Each tuple holds the variable type, the unit and the sort name; the sort name only
            // decides the order in which entries are added.
            var typesWithSortOrder = new List<Tuple<string, string, string>>();
            var dictionary = new Dictionary<string, string>();
            isAppended = false;
            // VariableType entries whose Type text is not a key of systemVariableTypes are dropped
            // without notice.
            foreach (XElement type in GetXmlElement(xmlSlate))
            {
                GetVariableTypeWithSortOrder(typesWithSortOrder, type, systemVariableTypes);
            }

            // Only slates whose Type attribute is "Custom", in any case, and that matched fewer
            // types than the system defines get the missing ones, each with its internal unit.
            // Example: with five system types and a custom slate listing only Temperature, four
            // are appended and isAppended is true. A standard slate listing one type keeps just
            // that one.
            if ((xmlSlate.Attribute("Type")?.Value.Equals("Custom", StringComparison.OrdinalIgnoreCase) ?? false) &&
                (typesWithSortOrder.Count < systemVariableTypes.Count))
            {
                foreach (KeyValuePair<string, VariableType> varType in systemVariableTypes)
                {
                    // Compares the stored variable type with the dictionary key using
                    // case-sensitive ordinal equality.
                    if (!typesWithSortOrder.Exists(b => b.Item1.Equals(varType.Key, StringComparison.Ordinal)))
                    {
                        var writeType = new Tuple<string, string, string>(
                            varType.Value.VarType,
                            varType.Value.InternalUnit,
                            varType.Value.SortName);
                        typesWithSortOrder.Add(writeType);
                    }
                }

                isAppended = true;
            }

            GetVariableTypeDictionary(typesWithSortOrder, dictionary);

            return dictionary;
        }

        private static void GetVariableTypeDictionary(
            List<Tuple<string, string, string>> types,
            Dictionary<string, string> dictionary)
        {
            // Order Variable Types according to ascending order of the sort name of each variable type
            foreach (Tuple<string, string, string> type in types.OrderBy(x => x.Item3))
            {
                // Dictionary.Add throws if two tuples share a variable type, for example when the
                // same Type appears twice in the XML.
                dictionary.Add(type.Item1, type.Item2);
            }
        }

        private static IEnumerable<XElement> GetXmlElement(XContainer xmlSlate)
        {
            // Reads only VariableType elements under direct VariableTypes children of the slate,
            // while GetMatchedVariableType searches all descendants.
            return xmlSlate.Elements("VariableTypes").Elements("VariableType");
        }

        private static void GetVariableTypeWithSortOrder(
            List<Tuple<string,string,string>> types,
            XContainer type,
            Dictionary<string, VariableType> variableTypes)
        {
            // Appending the variable types with the sort name of each variable type. This sort order will be used to 
            // generate the UomSlate with variable types ordered.
            if (variableTypes != null && variableTypes.TryGetValue(type.Element("Type").Value, out var varType))
            {
                // The unit stored is what GetUomDisplayName returns for the XML Unit text, not the
                // raw text; a VariableType without a Type or Unit child throws.
                var readType = new Tuple<string, string, string>(
                    varType.VarType,
                    varType.GetUomDisplayName(type.Element("Unit").Value),
                    varType.SortName);
                types.Add(readType);
            }

        }

        /// <summary>
        /// Obtains a published list of Slates On Server
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Consumed by JavaScript based clients.")]
        public IEnumerable<UomSlate> Slates
        {
            get
            {
                lock (LockObject)
                {
                    // The first access may run the lazy load inside this lock. The returned list
                    // is a snapshot, so later additions or removals do not show in it, but its
                    // UomSlate objects are the ones the dictionary holds.
                    return this.allSlatesCollection.Value.Item2.Values.ToList();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method that Creates the slate on the Server
        /// </summary>
        /// <param name="slate"></param>
        public void CreateSlate(UomSlate slate)
        {
            // The element is built outside the lock from the slate's current values; CreateElement
            // throws if VariableTypes or PBasisDisplayUnit is null.
            XElement element = CreateElement(slate);
            lock (LockObject)
            {
                // The custom file is ensured first so that GetOrCreateCustomSlate has a document
                // to load; customSlates is loaded only if it is still null.
                this.uomRepository.EnsureCusUomFileExists();
                this.GetOrCreateCustomSlate();

                this.customSlates.Item1.Root.Add(element);
                // Saving happens before the dictionaries change, so a save that throws leaves both
                // dictionaries as they were.
                this.Persist();
                // If the combined collection has not been loaded yet, reading its Value here runs
                // the loader, which calls GetCustomSlates again and replaces customSlates with a
                // freshly loaded document and dictionary.
                this.AddSlateToCollection(slate);
            }
        }

        /// <summary>
        /// Method to add the slate to all slate repository collection and custom slate collection
        /// </summary>
        /// <param name="slate"></param>
        private void AddSlateToCollection(UomSlate slate)
        {
            // The custom dictionary gets the slate only when the combined dictionary accepted the
            // name; otherwise neither changes. When it is added, both dictionaries hold the same
            // object.
            if (DictionaryUtilities.TryAdd(this.allSlatesCollection.Value.Item2, slate.Name, slate))
            {
                this.customSlates.Item2.Add(slate.Name, slate);
            }
        }

        /// <summary>
        /// Method for get the custom slate, if customSlates null call GetCustomSlates method for load the custom slates
        /// </summary>
        private void GetOrCreateCustomSlate()
        {
            // The two lists exist only because GetCustomSlates needs them; the call is made for
            // its side effect of setting customSlates.
            if (this.customSlates == null)
            {
                List<XElement> allSlates = new List<XElement>();
                List<XElement> customAllSlates = new List<XElement>();
                this.GetCustomSlates(allSlates,customAllSlates);
            }
        }

        /// <summary>
        /// Method that deletes a  slate on the Server
        /// </summary>
        /// <param name="slate"></param>
        public void DeleteSlate(UomSlate slate)
        {
            lock (LockObject)
            {
                // Delete, rename and update all require customSlates to be loaded already; none of
                // them loads it.
                AssertUtilities.IsNotNull(this.customSlates);
                XDocument doc = this.customSlates.Item1;
                // Only the custom document is searched, so a standard slate or an unknown name
                // makes RemoveElementIfExists throw InvalidOperationException before anything is
                // saved or removed.
                RemoveElement(slate, doc);
                this.Persist();
                // Both dictionaries ignore case, so the entry is removed whatever casing the
                // caller used.
                this.allSlatesCollection.Value.Item2.Remove(slate.Name);
                this.customSlates.Item2.Remove(slate.Name);
            }
        }

        private static void RemoveElement(UomSlate slate, XDocument doc)
        {
            // Takes the first Slate descendant whose name matches, ignoring case; any later
            // element with the same name stays.
            XElement xelement = doc.Descendants("Slate").FirstOrDefault(slateElement => IsNameMatch(slateElement.Attribute("Name").Value, slate.Name));
            RemoveElementIfExists(slate, xelement);
        }

        private static void RemoveElementIfExists(UomSlate slate, XElement xelement)
        {
            if (xelement != null)
            {
                xelement.Remove();
                return;
            }
            throw new InvalidOperationException("UOM Slate Deletion: Slate '{0}' does not exist".FormatWith(slate.Name));
        
        }
        

        /// <summary>
        /// Method to rename a slate
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void RenameSlate(string oldName, string newName)
        {
            lock (LockObject)
            {
                AssertUtilities.IsNotNull(this.customSlates);
                XDocument doc = this.customSlates.Item1;
                // Single throws when no Slate element, or more than one, carries oldName, and this
                // happens before anything is saved.
                RenameElement(oldName, newName, doc);
                this.Persist();
                // Each dictionary is renamed on its own because, after loading, they hold
                // different UomSlate objects. The custom dictionary is renamed first.
                RenameInSlateDictionary(this.customSlates.Item2, oldName, newName);
                RenameInSlateDictionary(this.allSlatesCollection.Value.Item2, oldName, newName);
            }
        }

        private static void RenameElement(string oldName, string newName, XDocument doc)
        {
            doc.Descendants("Slate")
                .Single(slateElement => IsNameMatch(slateElement.Attribute("Name").Value, oldName))
                .SetAttributeValue("Name", newName);
        }

        private static void RenameInSlateDictionary(Dictionary<string, UomSlate> dictionary, string oldName, string newName)
        {
            Dictionary<string, UomSlate> collection = dictionary;
            // The indexer throws KeyNotFoundException when oldName is absent, and Add throws
            // ArgumentException if newName is already a key.
            UomSlate slate = collection[oldName];
            collection.Remove(oldName);
            slate.Name = newName;
            collection.Add(newName, slate);
        }
       
        /// <summary>
        /// Method to update a slate
        /// </summary>
        /// <param name="slate"></param>
        public void UpdateSlate(UomSlate slate)
        {
            lock (LockObject)
            {
                AssertUtilities.IsNotNull(this.customSlates);
                XDocument doc = this.customSlates.Item1;
                // Single throws if the name matches no custom Slate element or more than one.
                XElement slateMatch = GetSlate(slate, doc);

                // Edits the element in place inside the custom document; Persist then writes the
                // whole document.
                this.UpdateSlate(slate, slateMatch);
                this.Persist();

                // Both dictionaries now hold the caller's object under this name, replacing the
                // objects created at load time.
                this.allSlatesCollection.Value.Item2[slate.Name] = slate;
                this.customSlates.Item2[slate.Name] = slate;
            }
        }

        private void UpdateSlate(UomSlate slate, XElement slateMatch)
        {
            this.UpdateDescription(slate, slateMatch);
            UpdateBasisElement(slate, slateMatch);
            UpdateAnnualBasisElement(slate, slateMatch);

            // A null or empty VariableTypes leaves the XML variable types as they are.
            if ((slate.VariableTypes != null) && (slate.VariableTypes.Count > 0))
            {
                UpdateVariableTypes(slate, slateMatch);
            }

            // SlateAction is cleared on the caller's object, which both dictionaries then hold.
            slate.SlateAction = null;

        }
        /// <summary>
        /// Method to update the PBasis element, which include pbasis unit and pbasis value
        /// </summary>
        /// <param name="slate"></param>
        /// <param name="slateMatch"></param>
        private static void UpdateBasisElement(UomSlate slate, XElement slateMatch)
        {
            // A new PBasis element is attached only if the updates gave it a child, and an
            // existing one left with no children is removed, so the file never keeps an empty
            // PBasis. Example: a unit equal to the pressure internal unit and a value equal to the
            // pressure default remove both children and then PBasis itself.
            var hasNewPBasisElement = false;
            var pBasisElement = slateMatch.Element(SlatePBasisElementName);
            if ((pBasisElement == null))
            {
                pBasisElement = new XElement(SlatePBasisElementName);
                hasNewPBasisElement = true;
            }

            UpdatePBasisUnitElement(slate, pBasisElement);
            UpdatePBasisValueElement(slate, pBasisElement);

            if (pBasisElement.Elements().Any())
            {
                if (hasNewPBasisElement)
                {
                    slateMatch.Add(pBasisElement);
                }
            }
            else if (!hasNewPBasisElement)
            {
                pBasisElement.Remove();
            }
        }

        private static void UpdatePBasisValueElement(UomSlate slate, XElement pBasisElement)
        {
            var pBasisValueElement = pBasisElement.Element(SlateBasisValueElementName);

            // A value equal to the pressure type's default drops the Value child from the file;
            // SetPBasisValue reads a missing Value as 101.325.
            if (slate.PBasisValue.Equals(SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value))
            {
                pBasisValueElement?.Remove();
                return;
            }

            if (pBasisValueElement == null)
            {
                // XElement formats the double through XmlConvert, so the text does not depend on
                // culture, like the invariant ToString in the other branch.
                pBasisValueElement = new XElement(SlateBasisValueElementName, slate.PBasisValue);
                pBasisElement.Add(pBasisValueElement);
            }
            else
            {
                pBasisValueElement.Value = slate.PBasisValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static void UpdatePBasisUnitElement(UomSlate slate, XElement pBasisElement)
        {
            // A null or empty display unit is replaced on the slate itself by the pressure
            // internal unit, which the next check then leaves out of the file.
            slate.PBasisDisplayUnit = string.IsNullOrEmpty(slate.PBasisDisplayUnit) ? SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit : slate.PBasisDisplayUnit;
            var pBasisUnitElement = pBasisElement.Element(SlatePBasisUnitElementName);

            // The comparison ignores case; SetPBasisDisplayUnit reads a missing UOM as "kPa".
            if (slate.PBasisDisplayUnit.Equals(SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit, StringComparison.OrdinalIgnoreCase))
            {
                pBasisUnitElement?.Remove();
                return;
            }

            if(pBasisUnitElement == null)
            {
                pBasisUnitElement = new XElement(SlatePBasisUnitElementName, slate.PBasisDisplayUnit);
                pBasisElement.Add(pBasisUnitElement);
            }

            else
                {
                pBasisUnitElement.Value = slate.PBasisDisplayUnit;
            }
        }

        private static void UpdateAnnualBasisValueElement(UomSlate slate, XElement annualBasisElement)
        {
            // Creates Value when it is absent, so after this call the AnnualBasis element always
            // has a child.
            var annualBasisValueElement = annualBasisElement.Element(SlateBasisValueElementName);

            if (annualBasisValueElement == null)
            {
                annualBasisValueElement = new XElement(SlateBasisValueElementName, slate.AnnualBasisValue);
                annualBasisElement.Add(annualBasisValueElement);
            }
            else
            {
                annualBasisValueElement.Value = slate.AnnualBasisValue.ToString(CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Method to update description
        /// </summary>
        /// <param name="slate"></param>
        /// <param name="slateMatch"></param>
        private void UpdateDescription(UomSlate slate, XElement slateMatch)
        {
            // When the slate element has no Description attribute, the new description is neither
            // written nor copied to the combined collection.
            if (slateMatch.Attribute("Description") != null)
            {
                // A null description is stored as an empty attribute, while the object in the
                // combined collection gets null.
                slateMatch.Attribute("Description").Value = slate.Description ?? string.Empty;
                // Slates takes LockObject again, which does not deadlock because a lock can be
                // re-entered on the same thread. First throws if no slate matches. The change goes
                // to the combined dictionary's object, not the custom dictionary's.
                this.Slates.First(x => IsNameMatch(x.Name, slate.Name)).Description = slate.Description;
            }
        }

        /// <summary>
        /// Method to Update Variable Types
        /// </summary>
        /// <param name="slate"></param>
        /// <param name="slateMatch"></param>
        private static void UpdateVariableTypes(UomSlate slate, XElement slateMatch)
        {
            // Only existing VariableType entries are changed and none are added. A key missing
            // from the XML throws ArgumentException unless the slate is marked appended; then it
            // is skipped, so appended system types are not written back here.
            foreach (KeyValuePair<string, string> pair in slate.VariableTypes)
            {
                string varType = pair.Key;
                XElement variableTypeNode = GetMatchedVariableType(slateMatch, varType);

                if (variableTypeNode == null)
                {
                    if (!slate.IsAppended)
                    {
                        throw new ArgumentException("Variable Type: Display Name {0} is not found in {1} slate.".FormatWith(
                            varType,
                            slate.Name));
                    }

                    continue;
                }

                // The matched VariableType must have a Unit child, or this line throws.
                variableTypeNode.Element("Unit").Value = pair.Value;
            }
        }

        private static XElement GetMatchedVariableType(XElement slateMatch, string varType)
        {
            // Searches all descendants, matches the Type text ignoring case, and returns the first
            // match.
            return
                (from element in slateMatch.Descendants("VariableType")
                 where IsNameMatch(element.Element("Type").Value, varType)
                 select element).FirstOrDefault();
        }

        private static XElement GetSlate(UomSlate slate, XDocument doc)
        {
            return (from slateElement in doc.Descendants("Slate")
                    where IsNameMatch(slateElement.Attribute("Name").Value, slate.Name)
                    select slateElement).Single();
        }

        public void UpdateSlate(string slateName, string variableType, string unit)
        {
        }

        #endregion

        #region Interface Methods
        /// <summary>
        /// Static, so every UomFile instance in the process shares this one lock, as it shares
        /// lastMax.
        /// </summary>
        static object LockObject = new object();


        /// <summary>
        /// Method to check whether slate exists in the repository with the same name
        /// </summary>
        /// <param name="newSlateName"></param>
        /// <returns></returns>
        public bool IsSlateNameExists(string newSlateName)
        {
            //Check if an user created Slate exist in the slates collection
            //And also this check at large protects any overwrite to the internal slates as well

            return (this.allSlatesCollection.Value.Item2.ContainsKey(newSlateName) ||
                    this.customSlates != null && this.customSlates.Item2.ContainsKey(newSlateName));
        }

        public UomSlate FetchSlate(string name)
        {
            // Returns null when no slate has that name (ignoring case); may trigger the lazy load.
            return this.GetSlateByName(name);
        }

        public string FindNextSlateName()
        {
            // Slates is read here and again below, and each read takes the lock and copies the
            // list.
            if (this.Slates?.Any() ?? false)
            {
                
                // SlateType is compared case-sensitively with "Custom", while the prefix check
                // ignores case.
                var customSlateResult =
                    this.Slates.Where(slate => slate.SlateType == "Custom" && slate.Name.StartsWith("UomSlate",StringComparison.OrdinalIgnoreCase)).ToList();
                lock (LockObject)
                {
                    // The scan runs under LockObject so two callers cannot interleave their writes
                    // to the static lastMax; the string is built before the lock is released, so it
                    // cannot pick up another caller's value.
                    List<int> fileSequence = GetFileSequenceIndex(customSlateResult);
                    GetUnusedSlateName(fileSequence);
                    return "UomSlate" + lastMax.ToString();
                }
            }
            // With no slates, the number chosen by an earlier call (0 if none) is returned without
            // a new search and without the lock.
            return "UomSlate" + lastMax.ToString();
        }

        private static List<int> GetFileSequenceIndex(IEnumerable<UomSlate> customSlateResult)
        {
            List<int> fileSequence = new List<int>();
            foreach (var slate in customSlateResult)
            {
                int index;
                // The text after the prefix is parsed as an integer: "UomSlate12" gives 12, while
                // "UomSlateCopy" is skipped.
                if (int.TryParse(slate.Name.Substring("UomSlate".Length), out index))
                    fileSequence.Add(index);
            }

            fileSequence.Sort();
            return fileSequence;
        }

        private static void GetUnusedSlateName(List<int> fileSequence)
        {
            if (fileSequence.Count > 0)
            {
                var max = fileSequence.Max(); // will take last fileSequence

                // Example: existing numbers 1, 2 and 4 give max 4, so i runs from 0 to 5; 0 is
                // skipped, 1 and 2 exist, and 3 is chosen. With 1, 2 and 3 the first gap is 4,
                // which is max + 1, and the bound of max + 2 keeps that value within the loop.
                var maxIndex = max + 2;
                for (var i = 0; i < maxIndex; i++)
                {
                    if (!fileSequence.Exists(p => p == i) && i > 0)
                    {
                        lastMax = i;
                        break;
                    }
                }
            }
            else
            {
                // An empty list, meaning no custom slate name ends in a number, yields 1.
                lastMax = 1;
            }
        }

        /// <summary>
        /// Method to Fetch Slate By Name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private UomSlate GetSlateByName(string name)
        {
            UomSlate result;
            // TryGetValue leaves result null when the name is absent.
            this.allSlatesCollection.Value.Item2.TryGetValue(name, out result);
            return result;
        }

        #endregion

        #region UOM Slate Helper Methods

        private static XElement CreateElement(UomSlate newSlate)
        {
            var slate = new XElement("Slate");

            slate.Add(new XAttribute("Name", newSlate.Name));
            slate.Add(new XAttribute("Type", newSlate.SlateType));
            // Description starts empty so the attribute is always present, which UpdateDescription
            // needs in order to change it later.
            slate.Add(new XAttribute("Description", string.Empty));
            // LINQ to XML writes the DateTime in XML date-time format, which DateTime.Parse in
            // CreateSlate reads back when the slate is loaded.
            slate.Add(new XAttribute("CreatedDate", newSlate.CreatedDate));

            if (!string.IsNullOrEmpty(newSlate.Description))
            {
                slate.Attribute("Description").Value = newSlate.Description;
            }

            // Children follow in this order: PBasis, AnnualBasis, then VariableTypes. Each basis
            // element is added only when it has a non-default child.
            AddPBasisElement(newSlate, slate);
            AddAnnualBasisElement(newSlate, slate);

            var variableTypes = new XElement("VariableTypes");
            // VariableTypes must not be null; an empty dictionary still writes an empty
            // VariableTypes element.
            if (newSlate.VariableTypes.Count > 0)
            {
                UpdateVariableType(newSlate, variableTypes);
            }

            slate.Add(variableTypes);

            return slate;
        }


        private static void UpdateAnnualBasisElement(UomSlate slate, XElement slateMatch)
        {
            var hasNewAnnualBasisElement = false;
            var annualBasisElement = slateMatch.Element(SlateAnnualBasisElementName);

            // A value equal to the annual default removes the whole AnnualBasis element, since
            // Value is its only child.
            if (slate.AnnualBasisValue.Equals(SystemVariableTypes.AnnualBasisDefaultValue))
            {
                annualBasisElement?.Remove();
                return;
            }

            if (annualBasisElement == null)
            {
                annualBasisElement = new XElement(SlateAnnualBasisElementName);
                hasNewAnnualBasisElement = true;
            }

            UpdateAnnualBasisValueElement(slate, annualBasisElement);

            if (annualBasisElement.Elements().Any())
            {
                if (hasNewAnnualBasisElement)
                {
                    slateMatch.Add(annualBasisElement);
                }
            }
            else if (!hasNewAnnualBasisElement)
            {
                annualBasisElement.Remove();
            }
        }

        private static void AddAnnualBasisElement(UomSlate newSlate, XElement slate)
        {
            var annualBasisElement = new XElement(SlateAnnualBasisElementName);

            // The comparison of doubles is exact, so AnnualBasis is written only when the value
            // differs from the default at all.
            if (newSlate.AnnualBasisValue != SystemVariableTypes.AnnualBasisDefaultValue)
            {
                var annualBasisValueElement = new XElement(SlateBasisValueElementName, newSlate.AnnualBasisValue);
                annualBasisElement.Add(annualBasisValueElement);
            }

            if (annualBasisElement.Elements().Any())
            {
                slate.Add(annualBasisElement);
            }
        }

        private static void AddPBasisElement(UomSlate slate, XElement element)
        {
            var pBasisElement = new XElement(SlatePBasisElementName);

            // PBasisDisplayUnit must not be null here; unlike UpdatePBasisUnitElement, no fallback
            // unit is applied.
            if (!slate.PBasisDisplayUnit.Equals(SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit, StringComparison.OrdinalIgnoreCase))
            {
                var pBasisUnit = new XElement(SlatePBasisUnitElementName, slate.PBasisDisplayUnit);
                pBasisElement.Add(pBasisUnit);
            }

            if (!slate.PBasisValue.Equals(SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value))
            {
                var pBasisValue = new XElement(SlateBasisValueElementName, slate.PBasisValue);
                pBasisElement.Add(pBasisValue);
            }

            if (pBasisElement.Elements().Any())
            {
                element.Add(pBasisElement);
            }
        }

        /// <summary>
        /// Method to update variable type.
        /// </summary>
        /// <param name="newSlate"></param>
        /// <param name="variableTypes"></param>
        private static void UpdateVariableType(UomSlate newSlate, XElement variableTypes)
        {
            // Writes every pair, including system types that GetVariableType appended, so a newly
            // created slate lists them all explicitly.
            foreach (var pair in newSlate.VariableTypes)
            {
                var variableElement = new XElement("VariableType");
                var variableType = new XElement("Type", pair.Key);
                var variableUnit = new XElement("Unit", pair.Value);

                variableElement.Add(variableType);
                variableElement.Add(variableUnit);

                variableTypes.Add(variableElement);
            }
        }

        private static bool IsNameMatch(string source, string target)
        {
            // XML lookups of slate names and variable Type texts use this comparison, so casing
            // never matters there.
            return string.Equals(source, target, StringComparison.OrdinalIgnoreCase);
        }

        private void Persist()
        {
            // Only the custom document is saved, as one whole string; the standard document is
            // never changed or written. customSlates must be non-null.
            this.uomRepository.SaveUomSlates(this.customSlates.Item1.ToString());
        }

        #endregion
    }
}
