/*
 * One shared instance serves four repository interfaces for variable types, unit slates, roles and
 * filters. Two storage back ends are injected. One reads the built-in definitions. The other
 * reads, checks and writes the user's custom copies. Every call blocks on the async IO, and loads
 * return null when the store yields no stream. The Ensure methods create a custom file, holding
 * only an empty root element, just when it is missing. The matching Save methods replace a custom
 * file's content with a caller-supplied XML string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Repository.Interfaces.Resources;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Tasks;

namespace SimCentral.Server.Repository
{
   /// <summary>
   /// The class is responsible for Loading, deleting and saving of resources
   /// </summary>
   [Export(typeof(IResourcesRepository))]
   [Export(typeof(IUomRepository))]
   [Export(typeof(IRoleRepository))]
   [Export(typeof(IFilterRepository))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public sealed class ResourcesRepository : IResourcesRepository, IUomRepository, IRoleRepository, IFilterRepository
   {
	  /// <summary>
	  /// Used only for reading built-in resources; nothing in this class writes through it.
	  /// </summary>
	  private readonly ISimCentralFileIO defResourceIo;
	  /// <summary>
	  /// Backs every custom resource: existence checks, loads and saves all go through this store.
	  /// </summary>
	  private readonly ISimCentralFileIO customResIo;
    
	  /// <summary>
	  /// Both named imports must be supplied; a null for either stops construction with
	  /// ArgumentNullException.
	  /// </summary>
	  [ImportingConstructor]
	  public ResourcesRepository([Import("DefResourceIo")] ISimCentralFileIO defResourceIo, [Import("CusResourceIo")] ISimCentralFileIO customResIo)
	  {
		 if (defResourceIo == null)
		 {
			throw new ArgumentNullException("defResourceIo");
		 }

		 if (customResIo == null)
		 {
			throw new ArgumentNullException("customResIo");
		 }

		 this.defResourceIo = defResourceIo;
		 this.customResIo = customResIo;
	  }

	  /// <summary>
	  /// Load the Variable Types from the configured storage backend
	  /// </summary>
	  public IList<XElement> LoadVariableTypes()
      {
		  // Result blocks until the load finishes; the stream is disposed after parsing, and the
		  // list holds the root's direct child elements.
		  using (Stream sourceStream = defResourceIo.LoadAsStreamAsync("VariableTypes").Result)
		  {
			  return sourceStream == null ? null : XElement.Load(sourceStream).Elements().ToList();
		  }
      }

      public XDocument LoadUomSlates()
      {
		  using (Stream sourceStream = defResourceIo.LoadAsStreamAsync("UOMSlates").Result)
		  {
			  return sourceStream == null ? null : XDocument.Load(sourceStream);
		  }
      }

      public XDocument LoadCustomUomSlates()
      {
		  using (Stream sourceStream = customResIo.LoadAsStreamAsync("CustomUOMSlates").Result)
		  {
			  return sourceStream == null ? null : XDocument.Load(sourceStream);
		  }
      }
      
      public bool IsCustomUomExists()
      {
		  return customResIo.ExistsAsync("CustomUOMSlates").Result;
      }

      public void SaveUomSlates(string uomData)
      {
		  TaskHelper.WaitInfinite(customResIo.SaveAsync("CustomUOMSlates", null, uomData), 600000);
      }

      /// <summary>
      /// GetResFileData returns null when the custom file already exists, so existing custom slates
      /// are never overwritten; when it is missing, the file is written as an XML declaration
      /// followed by an empty Slates element.
      /// </summary>
      public void EnsureCusUomFileExists()
      {
         string resFileData = GetResFileData("CustomUOMSlates", "Slates");
         if (resFileData != null) SaveUomSlates(resFileData);
      }

      /// <summary>
      /// Loads Roles from the underlying storage.
      /// </summary>
      public IList<XElement> LoadRoles()
      {
		  using (Stream sourceStream = defResourceIo.LoadAsStreamAsync("UserRoles").Result)
		  {
			  return sourceStream == null ? null : XElement.Load(sourceStream).Elements().ToList();
		  }
      }

      public XDocument LoadCustomRoles()
      {
		  using (Stream sourceStream = customResIo.LoadAsStreamAsync("CustomRoles").Result)
		  {
			  return sourceStream == null ? null : XDocument.Load(sourceStream);
		  }
      }
      
      public bool IsCustomRoleExists()
      {
		  return customResIo.ExistsAsync("CustomRoles").Result;
      }

      public void SaveRoles(string roleData)
      {
		  TaskHelper.WaitInfinite(customResIo.SaveAsync("CustomRoles", null, roleData), 600000);
      }

      public void EnsureCusRoleFileExists()
      {
         string resFileData = GetResFileData("CustomRoles", "Roles");
         if (resFileData != null) SaveRoles(resFileData);
      }

      public XElement LoadFilters()
      {
		  using (Stream sourceStream = defResourceIo.LoadAsStreamAsync("Filters").Result)
		  {
			  return sourceStream == null ? null : XElement.Load(sourceStream);
		  }
      }

      public XDocument LoadCustomFilters()
      {
		  using (Stream sourceStream = customResIo.LoadAsStreamAsync("CustomFilters").Result)
		  {
			  return sourceStream == null ? null : XDocument.Load(sourceStream);
		  }
      }

      /// <summary>
      /// Searches only the built-in filters, not the custom ones, and returns null either when none
      /// load or when no filter matches.
      /// </summary>
      public XElement LoadFilterDetails(string filterType, string filterName)
      {
         XElement xmlDoc = LoadFilters();
         if (xmlDoc == null)
         {
            return null;
         }

         XElement fetchFilterElement = FetchFilterXml(xmlDoc, filterName, filterType);
         return fetchFilterElement;
      }
      
      public bool IsCustomFilterExists()
      {
		  return customResIo.ExistsAsync("CustomFilters").Result;
      }

      public void SaveFilters(string filterData)
      {
		  TaskHelper.WaitInfinite(customResIo.SaveAsync("CustomFilters", null, filterData), 600000);
      }

      public void EnsureCusFilterFileExists()
      {
         string resFileData = GetResFileData("CustomFilters", "Filters");
         if (resFileData != null) SaveFilters(resFileData);
      }

      /// <summary>
      /// Descendants searches at any depth, and the first match wins. Each Filter element examined
      /// before a match must carry both FilterType and Name attributes, because their Value is read
      /// directly.
      /// </summary>
      private static XElement FetchFilterXml(XElement xmlDocument, string filterName, string filterType)
      {
         /* Traversing the descendants to select filters with filterName and FilterType */
         XElement filterSelectorElement =
            xmlDocument.Descendants("Filter").Where(
               xmlFilter =>
               IsNameMatch(xmlFilter.Attribute("FilterType").Value, filterType) && IsNameMatch(xmlFilter.Attribute("Name").Value, filterName))
                       .FirstOrDefault();
         return filterSelectorElement;
      }

      /// <summary>
      /// Returns a fresh document for the missing-file case: for resource Roles, OuterXml is the
      /// declaration followed by an empty Roles element.
      /// </summary>
      private string GetResFileData(string fileName, string resource)
      {
		  if (!customResIo.ExistsAsync(fileName).Result)
         {
            XmlDocument doc = new XmlDocument {XmlResolver = null}; // Added XmlResolver = null to prevent XXE attack
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement rootNode = doc.CreateElement(resource);
            // At this point the document has no root, so DocumentElement is null and InsertBefore
            // appends the declaration; the root appended next therefore follows it.
            doc.InsertBefore(xmldecl, doc.DocumentElement);
            doc.AppendChild(rootNode);
            return doc.OuterXml;
         }
         return null;
      }

      /// <summary>
      /// Ordinal, culture-independent and case-insensitive, so "Gas" matches "GAS" but not a
      /// differently accented spelling.
      /// </summary>
      private static bool IsNameMatch(string source, string target)
      {
         return string.Equals(source, target, StringComparison.OrdinalIgnoreCase);
      }
   }
}
