/*
 * Imports a PPDX/IKC property file into a library as a new fluid type. Import parses the file text
 * with the injected parser and goes on only if that yields a document. It then creates a uniquely
 * named fluid type, adds its components, chooses thermodynamic methods from the binary parameter
 * sets, attaches a default icon and sends the fluid and icon out as a work-in-progress update.
 * Method and phase codes from the file are translated through the "MethodMapping" and
 * "PhaseMapping" sections of the addin configuration. Henry processing looks components up by
 * name, so the components must exist before SetMethod runs.
 */
namespace SimCentral.Server.Migration
{
   using System;
   using System.ComponentModel.Composition;
   using System.IO;
   using System.Linq;
   using System.Text.RegularExpressions;
   using Ixvoto.Utilities;
   using Ixvoto.Utilities.DependencyContainer;
   using Ixvoto.Utilities.Logging;
   using Ixvoto.Utilities.Utilities;

   using Newtonsoft.Json.Linq;

   using SimCentral.Server.LibraryManagement.Interfaces;
   using SimCentral.Server.Migration.Interfaces;
   using SimCentral.Server.Migration.Parser;
   using SimCentral.Server.Shared;

   /// <summary>
   /// Exported through MEF as the IMigrationProcessor with a shared creation policy, so one
   /// instance per container serves every import; its fields are readonly and set in the
   /// constructor.
   /// </summary>
   [Export(typeof(IMigrationProcessor))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class PPDXMigrationProcessor : IMigrationProcessor
   {
      #region Variables

      private readonly IParserIkc parserIkc;
      private readonly IAddin addin;
      /// <summary>
      /// Names of addin configuration sections; each section is a JSON object mapping file codes to
      /// SimCentral names, and its first entry also serves as the fallback value.
      /// </summary>
      private readonly string phaseMappingsKeyName = "PhaseMapping";
      private readonly string methodMappingsKeyName = "MethodMapping";

      #endregion

      #region Constructors

      /// <summary>
      /// Only the parser is null-checked; the addin is stored as given and read only when a mapping
      /// section is needed.
      /// </summary>
      [ImportingConstructor]
      public PPDXMigrationProcessor([Import("Migration")]IAddin addinData, IParserIkc parserIkc)
      {
         parserIkc.ThrowIfNullArgument(nameof(parserIkc), string.Empty);
         this.parserIkc = parserIkc;
         this.addin = addinData;
      }

      #endregion

      /// <summary>
      /// Import PPDX File
      /// </summary>
      /// <param name="ppdxMemoryStream">The ppdx memory stream.</param>
      /// <param name="ikcFileName">Name of the ikc file.</param>
      /// <param name="library">The library.</param>
      /// <returns></returns>
      public IFluidType Import(string ppdxMemoryStream, string ikcFileName, ILibrary library)
      {
         IFluidType createdFluidType = null;
         // The string argument holds the file contents rather than a stream; a null document means
         // the text could not be parsed, so no fluid type is created and null is returned.
         var ikcDocument = this.parserIkc.ParseIkcFile(ppdxMemoryStream);
         if (ikcDocument != null)
         {
            // Receives the file name and the same contents, and is called only after parsing has
            // succeeded.
            this.parserIkc.TriggerPPDXImport(ikcFileName, ppdxMemoryStream);

            // The fluid type must exist before SetComponents and SetMethod can fill it; its name
            // comes from the file name, made unique within the library.
            createdFluidType = CreateFluid(ikcFileName, library);

            string ikcFileNameWoPath = Path.GetFileNameWithoutExtension(ikcFileName);
            // All components share one bank built from the bare file name, e.g.
            // "C:\data\Water.ikc" gives "Water:BASE", while each binary set gets "Water:" plus its
            // set id in SetMethod.
            string bankName = ikcFileNameWoPath + ":BASE";

            SetComponents(ikcDocument, createdFluidType, bankName);
            // Must follow SetComponents, because Henry sets tag components that are found by name
            // in the fluid type.
            SetMethod(ikcDocument, createdFluidType, ikcFileNameWoPath);
            SetGraphicalData(createdFluidType);
         }
         else
         {
            LogUtilities.LogWarning("Fluid not created as file cannot be parsed");
         }

         // Runs on both the parsed and the unparsed path, after any warning has been logged.
         LogUtilities.CurrentLogger.QueueSize = 0;
         return createdFluidType;
      }

      /// <summary>
      /// At most one non-Henry method is applied. The first binary set whose mapped method is
      /// offered in the System combo sets System and Phases, and later non-Henry sets are skipped.
      /// Every Henry set is applied. If no non-Henry set succeeds, including when there are no sets
      /// at all, System falls back to SRK and Phases to the first PhaseMapping entry.
      /// </summary>
      public void SetMethod(IIkcDocument ikcDocument, IFluidType fluidType, string ikcFileName)
      {
         // First IKC file matching our methods and fluid phase wins
         bool nonHenry = false;

         if (ikcDocument.BinaryDataSetList.Count > 0)
         {
            var binaryDataSetList = ikcDocument.BinaryDataSetList;

            foreach (var binaryDataSet in binaryDataSetList)
            {
               string method = binaryDataSet.Method;
               string bankName = ikcFileName + ":" + binaryDataSet.SetId;
               // An unmapped method code comes back as the first MethodMapping entry, and the raw
               // code is returned when that section is absent.
               string simCentralMethod = this.GetMappedValueFromConfiguration(this.methodMappingsKeyName, method);

               // A case-insensitive substring test, so any mapped name containing "Henry" takes
               // the Henry path.
               if (StringUtilities.Contains(simCentralMethod, "Henry", StringComparison.InvariantCultureIgnoreCase))
               {
                  ProcessHenryMethod(fluidType, bankName, simCentralMethod, binaryDataSet);
               }
               else
               {
                  if (nonHenry == false)
                  {
                     nonHenry = ProcessNonHenryMethod(fluidType, bankName, simCentralMethod);

                     // Phases is written even when the method was not found; the next non-Henry
                     // set then overwrites it, and if none succeeds the fallback below overwrites
                     // it again.
                     string phaseName = this.GetMappedValueFromConfiguration(this.phaseMappingsKeyName, binaryDataSet.Phases);
                     fluidType.MethodDisplayItemDictionary["Phases"].TextValue = phaseName;
                  }
               }
            }
         }

         if (nonHenry == false)
         {
            // Could occur if are initializing empty fluid type with no binary file
            fluidType.MethodDisplayItemDictionary["System"].TextValue = "Soave-Redlich-Kwong (SRK)";
            JObject phaseMapping = this.GetMappedValues(this.phaseMappingsKeyName);
            // The first property of the PhaseMapping object is the default phase, the same value
            // GetMappedValueFromConfiguration returns for an unknown phase code.
            string liquidPhaseName = (string)((JValue)((JProperty)phaseMapping.First).Value).Value;

            fluidType.MethodDisplayItemDictionary["Phases"].TextValue = liquidPhaseName;
         }
      }

      /// <summary>
      /// Translates a code through a configuration section. A missing section returns the key
      /// unchanged, a missing key returns the value of the section's first entry, and otherwise the
      /// mapped value is returned. For example, if a section's first entry is A, any code not
      /// listed maps to A's value.
      /// </summary>
      private string GetMappedValueFromConfiguration(string sectionName, string keyName)
      {
         JObject section = this.GetMappedValues(sectionName);

         if (section != null)
         {
            // Default to liquid phase if phase type does not match
            if (!section.ContainsKey(keyName))
            {
               return (string)((JValue)((JProperty)section.First).Value).Value;
            }

            return (string)section[keyName];
         }

         return keyName;
      }

      private JObject GetMappedValues(string sectionName)
      {
         return (JObject) this.addin.Configuration[sectionName];
      }

      /// <summary>
      /// Returns true only when the mapped name matches a System combo key, ignoring case.
      /// ComboKeys and ComboOptions are read as parallel lists, so the option at the matched index
      /// becomes the System text. An unsupported method is logged and returns false, and the caller
      /// then tries the next non-Henry set.
      /// </summary>
      private static bool ProcessNonHenryMethod(IFluidType fluidType, string bankName, string simCentralMethod)
      {
         bool nonHenry = false;

         // SimCentral has the method, so use it (first IKC file wins it)
         int index = fluidType.MethodDisplayItemDictionary["System"].ComboKeys.FindIndex(x => x.Equals(simCentralMethod, StringComparison.OrdinalIgnoreCase));

         if (index != -1)
         {
            fluidType.MethodDisplayItemDictionary["System"].TextValue = fluidType.MethodDisplayItemDictionary["System"].ComboOptions[index];

            // The item key is the mapped name plus "SearchOrder", so each method that can be
            // matched needs a matching search-order item in the dictionary.
            fluidType.MethodDisplayItemDictionary[simCentralMethod + "SearchOrder"].TextValue = bankName;
            nonHenry = true;
         }
         else
         {
            LogUtilities.LogError("IKC file has a method {0} which is not supported by SimCentral", simCentralMethod);
         }

         return nonHenry;
      }

      private static void ProcessHenryMethod(IFluidType fluidType, string bankName, string simCentralMethod, BinaryParameterDataSet binaryDataSet)
      {
         // Indicate Henry Method
         fluidType.EquilibriumMethodDisplayItemDictionary[simCentralMethod].NumericValue = 1.0;

         // The Henry entry is flagged with 1.0 and its search order points at this set's bank;
         // several Henry sets write the same items, so the last one processed sets the search
         // order.
         fluidType.EquilibriumMethodDisplayItemDictionary[simCentralMethod + "SearchOrder"].TextValue = bankName;

         // Tag as being Henry's
         if (binaryDataSet != null)
         {
            foreach (var interaction in binaryDataSet.Interactions)
            {
               // When Ij has a value, Comp1 is tagged as the solute, otherwise Comp2; interaction
               // names with no matching fluid component are ignored.
               IFluidComponent component = interaction.Ij.HasValue
                                              ? fluidType.FluidComponentDictionary.FirstOrDefault(p => p.Name == interaction.Comp1)
                                              : fluidType.FluidComponentDictionary.FirstOrDefault(p => p.Name == interaction.Comp2);

               if (component != null)
               {
                  component.HenrysSolute = true;
               }
            }
         }
      }

      /// <summary>
      /// Sets the graphical data.
      /// </summary>
      /// <param name="fluidType">Type of the fluid.</param>
      public static void SetGraphicalData(IFluidType fluidType)
      {
         // Reuses an existing "Icons" object, so a repeated call replaces its "Default" image
         // instead of adding another object.
         IGraphicalObject icons = fluidType.IconsExists("Icons")
                                     ? fluidType.GetGraphicalObject("Icons")
                                     : fluidType.AddGraphicalObject("Icons");

         // A fixed XAML Viewbox on a 128 by 128 canvas, stored verbatim as the icon's "Default"
         // value.
         string graphicalImageData = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
               <Canvas Width=""128"" Height=""128"">
                  <Path
                     Name=""rect2388""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Fill=""#FFACACAC""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""0"">
                     <Path.Data>
                        <PathGeometry Figures=""m21.886 68.078l82.053 0l0 39.736c-0.822 5.747 1.955 13.019 -14.511 12.148l-54.144 0c-8.499 0.305 -13.769 -4.303 -13.397 -12.623l0 -39.261z"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3165""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 38.947c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3167""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 58.389c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3169""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 77.830c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3171""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 97.271c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3639""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m12.750 8.972l99.198 0.343c-4.965 5.632 -7.715 6.222 -7.715 13.802l0.343 80.649c0 12.639 -4.430 17.583 -14.896 18.271c-7.932 0 -45.702 -0.086 -54.650 -0.123c-11.244 0.139 -14.907 -5.062 -13.876 -18.148l0 -81.680c0 -5.173 -4.469 -8.513 -8.403 -13.114z"" FillRule=""nonzero""/>
                     </Path.Data>
                  </Path>
               </Canvas>
            </Viewbox>";

         icons.SetSValue("Default", graphicalImageData);

         // The fluid type and the icon object go out together in one work-in-progress message.
         SendUpdateWorkInProgress(fluidType, icons);
      }

      /// <summary>
      /// Adds every parsed component with the same bank name; SsiFullName is passed to the add call
      /// and also becomes the library name and full name, with the dictionary key as the other
      /// argument.
      /// </summary>
      public static void SetComponents(IIkcDocument ikcDocument, IFluidType fluidType, string bankName)
      {
         foreach (var component in ikcDocument.Components)
         {
            IFluidComponent simComponent = fluidType.AddFluidComponent(component.Value.SsiFullName, component.Key);
            simComponent.Bank = bankName;
            simComponent.LibraryName = component.Value.SsiFullName;
            simComponent.FullName = component.Value.SsiFullName;
         }
      }

      /// <summary>
      /// Gets the name of the unique transform.
      /// </summary>
      /// <param name="fluidName">Name of the fluid.</param>
      /// <param name="lib">The lib.</param>
      /// <returns></returns>
      public static string GetUniqueFluidName(string fluidName, ILibrary lib)
      {
         // Null or empty input throws before any cleanup. The name is then stripped of every
         // non-alphanumeric character and given a leading letter if needed, and numeric suffixes
         // are tried until the library has no child with that name. Example: "My Fluid-2" becomes
         // "MyFluid2"; if that exists, "MyFluid21" and then "MyFluid22" are tried.
         fluidName.ThrowIfStringNullOrEmptyArgument(nameof(fluidName), string.Empty);

         // cleanup the name because PpdxName can have spaces in it
         fluidName = Regex.Replace(fluidName, @"[^0-9a-zA-Z]+", string.Empty);

         // insure first char in the name is a letter
         if (fluidName.Length == 0 || !Char.IsLetter(fluidName[0]))
         {
            // Also covers names with no letters or digits: "2-Methyl" becomes "a2Methyl", and "--"
            // becomes "a".
            fluidName = "a" + fluidName;
         }

         string baseFluidTypeName = fluidName;
         int i = 0;
         while (lib.IsChildExists(fluidName))
         {
            // The suffix is added to the cleaned base each time, not to the previous candidate,
            // and is formatted with the invariant culture.
            fluidName = baseFluidTypeName + (++i).ToString(System.Globalization.CultureInfo.InvariantCulture);
         }

         return fluidName;
      }

      /// <summary>
      /// Creates the fluid type.
      /// </summary>
      /// <param name="ikcFileName">Name of the ikc file.</param>
      /// <param name="lib">Library.</param>
      /// <returns>New fluid type.</returns>
      private static IFluidType CreateFluid(string ikcFileName, ILibrary lib)
      {
         // Fluid name can have the special characters in it...
         string fluidTypeName = GetUniqueFluidName(Path.GetFileNameWithoutExtension(ikcFileName), lib);

         IFluidType fluidType = lib.AddFluidType(fluidTypeName);
         // Records the file name exactly as passed, including any path and extension.
         fluidType.Description = "Imported from " + ikcFileName;

         return fluidType;
      }

      /// <summary>
      /// Sends the update work in progress.
      /// </summary>
      /// <param name="fluidType">Type of the fluid.</param>
      /// <param name="graphicalObject">The graphical object.</param>
      private static void SendUpdateWorkInProgress(IFluidType fluidType, IGraphicalObject graphicalObject)
      {
         // Packs the fluid type and its graphical object into one WorkInProgress and hands it to
         // the session service.
         WorkInProgress work = new WorkInProgress();
         work.AddNewItem(fluidType);
         work.AddNewItem(graphicalObject);
         SimObject.SessionService.SendUpdate(work);
      }
   }
}
