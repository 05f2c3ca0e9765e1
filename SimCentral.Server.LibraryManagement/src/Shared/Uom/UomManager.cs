using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Ixvoto.RuleEngine;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.RuleEngine.Rules;
using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    /// <summary>
    /// UomSlate manager implementation
    /// </summary>
    /// <remarks>
    /// <para>The manager for UomSlate is responsible for the following tasks:</para>
    /// <list type="bullet">
    /// <item><description> Caching UomSlate objects that are read from the repository.</description></item>
    /// <item><description> Maintaining the name of all UomSlate objects in the repository (eagerly: all of them).</description></item>
    /// <item><description> Creating a new UomSlate.</description></item>
    /// <item><description> Deleting UomSlate from the repository.</description></item>
    /// </list>
    /// </remarks>
    [Export(typeof(IUomManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UomManager :  IUomManager
    {
        private const string DefaultSlateName = "Default";

        /// <summary>
        /// Custom Slate
        /// </summary>
        private const string CustomSlate = "Custom";

        /// <summary>
        /// UOM Slate category
        /// </summary>
        private const string UOMSlateCategory = "Repository";

        private readonly IUomFile uomFile;

        /// <summary>
        /// Rule Factory instance
        /// </summary>
        private readonly INamingRuleFactory namingRuleFactory;

        /// <summary>
        /// repository revision number
        /// </summary>
        // The revision number is incremented in the event of new name, delete and add operations.
        public int RevisionNumber { get; set; }

        /// <summary>
        /// stores uom slates
        /// </summary>
        private readonly Dictionary<string, UomSlate> uomSlates = new Dictionary<string, UomSlate>(StringComparer.OrdinalIgnoreCase);

        private readonly object lockObject = new object();

        /// <summary>
        /// creates an instance of manager and initializes all the properties.
        /// </summary>
        /// <param name="uomFile"></param>
        /// <param name="namingRuleFactory"></param>
        [ImportingConstructor]
        public UomManager(IUomFile uomFile, INamingRuleFactory namingRuleFactory)
        {
            // Only uomFile is checked for null; namingRuleFactory is stored as given and is first
            // used when a slate is renamed.
            if (uomFile == null)
            {
                throw new ArgumentNullException("uomFile");
            }
            this.uomFile = uomFile;
            this.namingRuleFactory = namingRuleFactory;

            // The cache is filled from the file once, at construction. Slates added to the file
            // later reach the cache only through CreateSlate or RenameSlate in this manager.
            var uomSlateNames = this.SlatesWithVariableTypes;

            if ((uomSlateNames != null) && (uomSlateNames.Any()) && (uomSlates.Count == 0))
            {
                foreach (var uomSlate in uomSlateNames)
                {
                    this.AddChild(uomSlate);
                }
            }
            // The revision starts at 1 after construction, whether or not any slates were loaded.
            ++ RevisionNumber;
        }

        /// <summary>
        /// Gets the slates stored in the UOM file
        /// </summary>
        public IEnumerable<UomSlate> SlatesWithVariableTypes
        {
            get
            {
                return this.uomFile.Slates;
            }
        }


        /// <summary>
        /// Update with unit of work
        /// </summary>
        /// <param name="work"></param>
        public void UpdateFromUnitOfWork(UnitOfWorkMsg work)
        {
            // Order matters. Creates run first, then removals, then updates, so a dirty item in
            // the same unit of work can refer to a slate created earlier in it.
            this.CreateSlate(work);
            this.DeleteSlate(work);
            this.UpdateSlate(work);
        }

        /// <summary>
        /// Create UomSlate method
        /// </summary>
        public void CreateSlate(UnitOfWorkMsg work)
        {
            if (work.NewItems != null)
            {
                foreach (var newItem in work.NewItems.Where(newItem => newItem.ItemType == "UomSlate"))
                {
                    this.CreateSlate(work, newItem);
                }
            }
        }

        /// <summary>
        /// Create UomSlate method
        /// </summary>
        private void CreateSlate(UnitOfWorkMsg work, ItemMsg newItem)
        {
            // set slate next name
            newItem.Name = this.uomFile.FindNextSlateName();
            // Create and Assign default unit of variable types
            UomSlate uomSlate = CreateNewSlate(newItem.Name);

            // assign variables types
            LoadVariableTypes(uomSlate);

            // The new slate's pressure basis unit is forced to match the display unit chosen for
            // the "Pressure" variable type. This throws KeyNotFoundException if
            // SystemVariableTypes has no "Pressure" entry.
            if (uomSlate.PBasisDisplayUnit != uomSlate.VariableTypes["Pressure"] )
            {
                uomSlate.PBasisDisplayUnit = uomSlate.VariableTypes["Pressure"];
            }

            // Create UomSlate
            this.uomFile.CreateSlate(uomSlate);

            // add to collection
            this.AddChild(uomSlate);

            // send message back to cliend
            work.CleanItems = (work.CleanItems ?? Enumerable.Empty<ItemMsg>()).Concat(new[] { uomSlate.AssembleItemMsg() }).ToArray();
            // Each created slate bumps the manager revision by one. Every created slate is
            // appended to CleanItems.
            ++ RevisionNumber;
        }


        /// <summary>
        /// Delete UomSlate method
        /// </summary>
        public void DeleteSlate(UnitOfWorkMsg work)
        {
            if (work.RemovedItems != null)
            {
                foreach (var newItem in work.RemovedItems.Where(newItem => newItem.ItemType == "UomSlate"))
                {
                    this.DeleteSlateByName(newItem.Name);
                }
                // The revision is bumped once per call whenever RemovedItems is non-null, even
                // when it holds no UomSlate items.
                ++RevisionNumber;
            }
        }

        /// <summary>
        /// Delete UomSlate method
        /// </summary>
        private void DeleteSlateByName(string slateName)
        {
            UomSlate child = this.GetChild(slateName);

            if (child == null)
            {
                // The cache is checked before the file, so a slate that is on file but missing
                // from the cache cannot be deleted here.
                throw new InvalidOperationException(
                    StringUtilities.FormatWith(
                        "UOM Slate Deletion: Slate '{0}' does not exist",
                        slateName));
            }

            if (child.IsStandardSlate)
            {
                throw new InvalidOperationException(
                    StringUtilities.FormatWith(
                        "UOM Slate Deletion: Cannot delete slate '{0}'.",
                        slateName));
            }

            // The cache entry is removed before the file delete. If the file delete throws, the
            // slate stays on file but is gone from the cache.
            this.RemoveChild(child);
            this.uomFile.DeleteSlate(child);
        }

        /// <summary>
        /// Update UomSlate method
        /// </summary>
        public void UpdateSlate(UnitOfWorkMsg work)
        {
            if ((work != null) && (work.DirtyItems != null))
            {
                foreach (var dirtyItem in work.DirtyItems)
                {
                    // Process the different dirty items
                    this.UpdateSlate(dirtyItem);

                    // Both the item revision and the manager revision are bumped after every dirty
                    // item, including copy and rename operations.
                    ++dirtyItem.ObjectRevision;
                    ++RevisionNumber;
                }
            }
        }

        /// <summary>
        /// Update UomSlate method
        /// </summary>
        private void UpdateSlate(ItemMsg dirtyItem)
        {
            // "CopySlate" takes precedence over "Rename". An item that carries both keys is only
            // copied.
            if ((dirtyItem.Strings != null) && dirtyItem.Strings.ContainsKey("CopySlate"))
            {
                this.CopyUomSlate(dirtyItem);
            }
            else if ((dirtyItem.Strings != null) && dirtyItem.Strings.ContainsKey("Rename"))
            {
                this.RenameUomSlate(dirtyItem);
            }
            else
            {
                this.UpdateUomSlate(dirtyItem);
            }
        }

        /// <summary>
        /// Rename UomSlate
        /// </summary>
        private void RenameUomSlate(ItemMsg dirtyItem)
        {
            // SlateNewName returns empty for non-UomSlate items, and the rename is then skipped
            // silently.
            var newName = this.SlateNewName(dirtyItem);
            if (!string.IsNullOrEmpty(newName))
            {
                // rule validation check with new name
                ValidateNameRule(this.namingRuleFactory.GetSlateNameRule(), newName);

                this.RenameSlate(dirtyItem.Name, newName);
            }
        }

        /// <summary>
        /// Copy Utility method
        /// </summary>
        private void CopyUomSlate(ItemMsg dirtyItem)
        {
            UomSlate refSlate = this.uomFile.FetchSlate(dirtyItem.Name);
            
            if (refSlate != null)
            {
                this.CopySlateVariableTypes(dirtyItem.Strings["CopySlate"], refSlate);
            }
        }

        /// <summary>
        /// Update UomSlate
        /// </summary>
        private void UpdateUomSlate(ItemMsg dirtyItem)
        {
            //Validate message from client with Server rules
            ValidateUomSlateRule(dirtyItem);

            // Retrieve a copy of the slate with the variableTypes attached to it
            UomSlate uomSlate = this.LoadSlateWithVariableTypes(dirtyItem.Name);
            if (uomSlate == null)
            {
                return;
            }

            // Copy received message to slate
            uomSlate.LoadFrom(dirtyItem);
            // The slate object is persisted before its Revision is incremented, so the stored copy
            // keeps the previous revision value.
            this.uomFile.UpdateSlate(uomSlate);

            // increment owner object revision
            ++uomSlate.Revision;
        }

        /// <summary>
        /// Rename Slate Utility method
        /// </summary>
        internal void RenameSlate(string oldSlateName, string newSlateName)
        {
            // Validate oldName
            UomSlate oldUomSlate = this.FetchSlate(oldSlateName);

            // Copy to New Slate
            if (oldUomSlate != null)
            {
                // A rename is done as create-new plus delete-old, because PrimaryKey is fixed at
                // construction from the name. VariableTypes is shared by reference with the old
                // slate rather than copied.
                var newUomSlate = CreateNewSlate(newSlateName);

                newUomSlate.Description = oldUomSlate.Description;
                newUomSlate.VariableTypes = oldUomSlate.VariableTypes;

                newUomSlate.CreatedDate = oldUomSlate.CreatedDate;
                newUomSlate.PBasisDisplayUnit = oldUomSlate.PBasisDisplayUnit;

                newUomSlate.PBasisValue = oldUomSlate.PBasisValue;
                newUomSlate.AnnualBasisValue = oldUomSlate.AnnualBasisValue;

                // The old slate is deleted before the new one is written. If CreateSlate then
                // fails, the slate is lost.
                this.DeleteSlateByName(oldSlateName);

                this.uomFile.CreateSlate(newUomSlate);
                this.AddChild(newUomSlate);
            }
        }

        /// <summary>
        /// rule validation check for name
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="input"></param>
        private static void ValidateNameRule(TextRule rule, string input)
        {
            // The rule's Validate result is turned into text; any non-blank text counts as a
            // failure.
            var validationMessage = rule.Validate(input).ToString();

            if (!string.IsNullOrWhiteSpace(validationMessage))
            {
                throw new RulesValidationException(validationMessage);
            }
        }

        /// <summary>
        /// rule validation check
        /// </summary>
        /// <param name="dirtyItem"></param>
        private static void ValidateUomSlateRule(ItemMsg dirtyItem)
        {
            // A PBasisValue of 0 is allowed, but an AnnualBasisValue of 0 is rejected. For
            // example, PBasisValue 0 passes while AnnualBasisValue 0 throws.
            if (dirtyItem.Doubles != null)
            {
                // Validate pressure basis value entered by user
                if (dirtyItem.Doubles.TryGetValue("PBasisValue", out var pBasisValue))
                {
                    // value should be greater than equal to zero
                    if (pBasisValue < 0)
                    {
                        throw new RulesValidationException("Enter a non-negative number");
                    }
                }

                // Validate annual basis value is greater than zero
                if (dirtyItem.Doubles.TryGetValue("AnnualBasisValue", out var AnnualBasisValue))
                {
                    // value should be greater than zero
                    if (AnnualBasisValue <= 0)
                    {
                        throw new RulesValidationException("Enter a number greater than zero");
                    }
                }
            }
        }

        /// <summary>
        /// Validate slate name based on dirtyItem
        /// </summary>
        private string SlateNewName(ItemMsg dirtyItem)
        {
            var newName = string.Empty;
            if (dirtyItem.ItemType == "UomSlate")
            {
                // This throws KeyNotFoundException if Strings has no "Rename" entry. It is only
                // called after that key has been confirmed.
                newName = dirtyItem.Strings["Rename"];

                string name = dirtyItem.Name;

                if (string.IsNullOrEmpty(newName))
                {
                    throw new RulesValidationException("Slate Rename: new name is null");
                }
                else if (!name.Equals(newName, StringComparison.OrdinalIgnoreCase) && uomFile.IsSlateNameExists(newName))
                {
                    throw new RulesValidationException(
                        StringUtilities.FormatWith(
                            "Slate Rename: Slate name '{0}' already exists",
                            newName));
                }
                else if (!uomFile.IsSlateNameExists(name))
                {
                    throw new RulesValidationException(
                        StringUtilities.FormatWith(
                            "Slate Rename: Slate '{0}' not exist to rename",
                            name));
                }
            }
            return newName;
        }

        /// <summary>
        /// Create slate object
        /// </summary>
        private static UomSlate CreateNewSlate(string slateName)
        {
            return new UomSlate(slateName)
                       {
                           Category = UOMSlateCategory,
                           SlateType = CustomSlate,
                           CreatedDate = DateTime.UtcNow,
                           PBasisDisplayUnit = SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit,
                           PBasisValue = (double)SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value,
                           AnnualBasisValue = SystemVariableTypes.AnnualBasisDefaultValue,
                           SlateAction = "New",
                       };
        }

        /// <summary>
        /// Creates Default slate
        /// </summary>
        public UomSlate GetDefaultSlate(string category)
        {
            // This slate is built in memory only. It is neither saved nor added to the cache, and
            // it is created through the parameterless constructor, so PrimaryKey stays null.
            var defaultSlate = new UomSlate
            {
                Name = DefaultSlateName,
                SlateType = CustomSlate,
                Category = category,
                PBasisDisplayUnit = SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit,
                PBasisValue = (double)SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value,
                AnnualBasisValue = SystemVariableTypes.AnnualBasisDefaultValue,
            };

            LoadVariableTypes(defaultSlate);

            return defaultSlate;
        }

        /// <summary>
        /// Assign First Display Unit to the Variable Type and load the units
        /// </summary>
        private static void LoadVariableTypes(UomSlate newSlate)
        {
            foreach (var variableType in SystemVariableTypes.VariableTypes)
            {
                var variableTypeObj = variableType.Value;
                var variableName = variableTypeObj.VarType;
                // Each variable type takes its first listed display unit, and falls back to
                // DisplayUnit when no display units are listed.
                var displayUnit = variableTypeObj.UomDisplayUnits.Any()
                                      ? variableTypeObj.UomDisplayUnits[0].DisplayName
                                      : variableTypeObj.DisplayUnit;
                newSlate.VariableTypes[variableName] = displayUnit;
            }
        }

        /// <summary>
        /// Load Variable Types
        /// </summary>
        private UomSlate LoadSlateWithVariableTypes(string name)
        {
            // Retrieve a copy of the slate with the variableTypes attached to it
            return SlatesWithVariableTypes.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        private void AddChild(UomSlate newSlate)
        {
            lock (this.lockObject)
            {
                // TryAdd keeps the existing entry when the key is already present, so adding a
                // duplicate name does not replace the cached slate.
                this.uomSlates.TryAdd(newSlate.PrimaryKey.FullName, newSlate);
            }
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        private void RemoveChild(UomSlate uomSlate)
        {
            lock (this.lockObject)
            {
                this.uomSlates.Remove(uomSlate.PrimaryKey.FullName);
            }
        }

        /// <summary>
        /// Get UomSlate
        /// </summary>
        private UomSlate GetChild(string uomSlateName)
        {
            lock (this.lockObject)
            {
                return this.FindSlate(uomSlateName);
            }
        }

        /// <summary>
        /// Find Uom Slate in List
        /// </summary>
        internal UomSlate FindSlate(string slateName)
        {
            UomSlate uomSlate = null;

            if (!string.IsNullOrEmpty(slateName))
            {
                // The key must be built the same way as PrimaryKey.FullName, namespace + ":" +
                // name, or cache lookups will miss.
                var keymodel = NamespaceKey.KeyNamespace.UomSlate + ":" + slateName;
                this.uomSlates.TryGetValue(keymodel, out uomSlate);
            }
            return uomSlate;
        }

        /// <summary>
        /// Collect details of slate
        /// </summary>
        /// <param name="name">The slate name</param>
        /// <returns></returns>
        public UomSlate FetchSlate(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "Name of the slate must not be null or empty");
            }

            // Handle "No Slate" case.
            if (name == "No Slate")
            {
                return null;
            }
            else if (!uomFile.IsSlateNameExists(name))
            {
                return null;
            }
            else
            {
                return uomFile.FetchSlate(name);
            }
        }

        /// <summary>
        /// Copy Variable Types From Slate name 
        /// </summary>
        internal void CopySlateVariableTypes(string slateName, UomSlate sourceSlate)
        {
            // Retrieve a copy of the target slate with the variableTypes attached to it
            UomSlate targetUomSlate = LoadSlateWithVariableTypes(slateName);

            // This compares references, so copying a slate onto the same instance does nothing.
            if ((targetUomSlate != null) && (targetUomSlate != sourceSlate))
            {
                this.UpdateSlate(sourceSlate.VariableTypes, targetUomSlate, sourceSlate);
            }
        }

        /// <summary>
        /// Copy Variable Types From Slate name 
        /// </summary>
        public void CopySlateVariableTypes(string slateName, IReadOnlyDictionary<string, string> variableTypes, ISlate fromSlate)
        {
            // Retrieve a copy of the target slate with the variableTypes attached to it
            UomSlate targetUomSlate = LoadSlateWithVariableTypes(slateName);

            if (targetUomSlate != null)
            {
                this.UpdateSlate(variableTypes, targetUomSlate, fromSlate);
            }
        }

        /// <summary>
        /// Update The  Slate
        /// </summary>
        private void UpdateSlate(IReadOnlyDictionary<string, string> variableTypes, UomSlate toUomSlate, ISlate fromUomSlate)
        {
            // The target's variable types are replaced wholesale. Any types missing from the
            // source are dropped, and a duplicate key in the source throws on Add.
            toUomSlate.VariableTypes.Clear();

            foreach (var variable in variableTypes)
            {
                toUomSlate.VariableTypes.Add(variable.Key, variable.Value);
            }

            toUomSlate.PBasisDisplayUnit = fromUomSlate.PBasisDisplayUnit;
            toUomSlate.PBasisValue = fromUomSlate.PBasisValue;
            toUomSlate.AnnualBasisValue = fromUomSlate.AnnualBasisValue;

            this.uomFile.UpdateSlate(toUomSlate);

            // increment owner object revision
            ++toUomSlate.Revision;
        }
    }
}
