/*
 * Implements the library type handler for fluid types: it creates, duplicates, validates and
 * removes fluid-type library items, and answers client edits by reading request keys from a
 * unit-of-work message and writing computed results back into it. UpdateItem is the main path. It
 * hands the message to a fixed series of static helpers, and each one looks for its own key,
 * mostly on the first dirty item; when the key is present, it asks the IFluidType for data and
 * stores the JSON or text reply in the message. Removal and validation share two static passes.
 * Each pass gathers affected models from library files or from simulation libraries, validates
 * every gathered model, and sends one progress update through the session service. A static
 * JsonUtil field is shared by the temperature-dependent property helpers and is assigned just
 * before they run.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ThermoData;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering
{
   public class FluidTypeManager : ILibraryTypeManager
   {
      public string UserFriendlyName
      {
         get { return "Fluid"; }
      }

      /// <summary>
      /// Shared by every instance of the manager. It is assigned at the start of
      /// UpdateFluidTypeTempPropertyJSON and read by GetConstantProperty, GetSummaryProperty and
      /// GetTemperatureDependentProperty, so those helpers must only run after that assignment.
      /// </summary>
      private static JsonUtil jsonUtil;

      /// <summary>
      /// The hard cast means a source that is not the concrete FluidType throws
      /// InvalidCastException. The copy keeps the source's name, and the target library is passed
      /// to the constructor.
      /// </summary>
      public ISimObject Duplicate(ILibrary library, ISimObject source)
      {
         var sourceTypeTyped = (Fluids.FluidType)source;
         var newItem = new Fluids.FluidType(library, sourceTypeTyped.Name, sourceTypeTyped);
         return newItem;
      }

      public string DefaultName
      {
         get { return "Fluid"; }
      }

      /// <summary>
      /// Runs both model validation passes while the item still exists, and only afterwards clears
      /// its reference and tells forward dependants that it was deleted.
      /// </summary>
      public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
      {
         var primaryKey = item.PrimaryKey;


         ValidateModelInLibrariesForFluidTypes(primaryKey);

         CompileAndValidateModelInSimulationLibraryForFluidTypes(primaryKey);

         item.ClearReference();

         // The soft cast lets items that are not IFluidType still be removed; they simply skip the
         // forward propagation.
         var fluidTypeDeleted = item as IFluidType;
         fluidTypeDeleted?.UpdateReference(PropagationReason.Deleted, PropagationTarget.ForwardOnly, library.ObjectId);
      }

      /// <summary>
      /// The order matters only in that the component helpers may add dirty items, while every
      /// later step reads and writes DirtyItems[0]. Each step acts only when its own request key is
      /// present, so one message can trigger several replies.
      /// </summary>
      public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
      {
         var fluidTypeCache = item as IFluidType;
         UpdateIndividualFluidComponentsMessage(work, fluidTypeCache);
         UpdateFluidTypeMethodsDataSection(work, fluidTypeCache);
         UpdateFluidTypeMethodDataJSON(work, fluidTypeCache);
         UpdateFluidTypeBIPDataJSON(work, fluidTypeCache);
         UpdateFluidTypeTempPropertyJSON(work, fluidTypeCache);
         GetMethodEquations(work, fluidTypeCache);
         GetCorrelationEquations(work, fluidTypeCache);
      }

      /// <summary>
      /// The request stores a method name under "MethodEquationsJson". When equations come back,
      /// the name is overwritten by their JSON; for example, "X" becomes the serialized list for
      /// method X. When none come back, the request value is left unchanged.
      /// </summary>
      internal static void GetMethodEquations(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         string methodName = string.Empty;
         if (work.DirtyItems != null && work.DirtyItems.Length > 0 && work.DirtyItems[0].Strings != null && work.DirtyItems[0].Strings.TryGetValue("MethodEquationsJson", out methodName))
         {
            var mdeq = fluidTypeCache.GetMethodEquations(methodName);
            if (!mdeq.IsNullOrEmpty())
            {
               var jmdeq = new JsonUtil();
               var mseqstr = jmdeq.GetJsonString(mdeq);
               work.DirtyItems[0].Strings["MethodEquationsJson"] = mseqstr;
            }
         }
      }

      /// <summary>
      /// Reads the correlation number from the Ints entry named "CorrelationEquationsJson". When
      /// equations are found, their JSON is returned in the Strings entry of the same name. Nothing
      /// is written when the key is missing or the result is empty.
      /// </summary>
      internal static void GetCorrelationEquations(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         int correlationNumber = -1;
         if (work.DirtyItems != null && work.DirtyItems.Length > 0 && work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.TryGetValue("CorrelationEquationsJson", out correlationNumber))
         {
            var correq = fluidTypeCache.GetCorrelationEquations(correlationNumber);
            if (!correq.IsNullOrEmpty())
            {
               var jmdeq = new JsonUtil();
               var correqstr = jmdeq.GetJsonString(correq);
               work.DirtyItems[0].Strings = new System.Collections.Generic.Dictionary<string, string> { { "CorrelationEquationsJson", correqstr } };
            }
         }
      }

      /// <summary>
      /// The trigger is any dirty item carrying "MethodDataSectionMethods", but the rebuilt section
      /// text is always written to the first item. That item's Bools are replaced by a single
      /// visibility flag.
      /// </summary>
      public static void UpdateFluidTypeMethodsDataSection(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         if (work.DirtyItems != null)
         {
            if (work.DirtyItems.Any(b => b.Strings != null && b.Strings.ContainsKey("MethodDataSectionMethods")))
            {
               fluidTypeCache.SetupMethodDataSection();
               work.DirtyItems[0].Strings["MethodDataSectionMethods"] = fluidTypeCache.MethodDataSectionMethods;
               work.DirtyItems[0].Bools = new Dictionary<string, bool> { { "MethodDataVisibility", fluidTypeCache.MethodDataVisibility } };
            }
         }
      }

      /// <summary>
      /// The request value is a method name, and it is passed to the data source setup. The reply
      /// replaces it with the fluid type's method data JSON.
      /// </summary>
      public static void UpdateFluidTypeMethodDataJSON(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         if (work.DirtyItems != null)
         {
            string methodJson;
            if (work.DirtyItems.Length > 0 && work.DirtyItems[0].Strings != null && (work.DirtyItems[0].Strings.TryGetValue("FluidTypeMethodDataJson", out methodJson)))
            {
               fluidTypeCache.SetupBinaryInteractionParameterDataSourceSection(methodJson);
               if (methodJson.Equals("eNRTL", System.StringComparison.OrdinalIgnoreCase))
               {
                  work.DirtyItems[0].Strings["FluidTypeMethodDataJson"] = fluidTypeCache.FluidTypeMethodDataJson;
               }
               else
               {
                  work.DirtyItems[0].Strings["FluidTypeMethodDataJson"] = fluidTypeCache.FluidTypeMethodDataJson;
               }
            }
         }
      }

      /// <summary>
      /// Does nothing unless the fluid type exists and has at least one component. A request with
      /// neither a temperature-dependent nor a constant property key also produces no reply.
      /// </summary>
      public static void UpdateFluidTypeTempPropertyJSON(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         if (fluidTypeCache != null && fluidTypeCache.AllFluidComponentDictionary.Any() && work.DirtyItems != null)
         {
            if (work.DirtyItems.Length > 0)
            {
               CorrProperty? corrPropertyNullable = null;
               ConstantPropertyType? constantPropertyNullable = null;
               IList<string> compNames;

               // Decodes every request option in one call. It also makes sure
               // DirtyItems[0].Strings exists, so the helpers below can write their reply into it.
               GetTemperatureDepentantPropertyUpdatedForComp(work, ref corrPropertyNullable, ref constantPropertyNullable, out compNames, out var query, out var plotAllComp, out IList<string> plotComponent);

               jsonUtil = new JsonUtil();
               if (corrPropertyNullable != null)
               {
                  GetTemperatureDependentProperty(work, fluidTypeCache, (CorrProperty)corrPropertyNullable, query, compNames, plotAllComp, plotComponent);
               }
               else if (constantPropertyNullable != null)
               {
                  // The acentric factor is fetched as SummaryProperty data through
                  // GetSummaryProperty. Every other constant type is fetched as ConstantProperty
                  // data.
                  var constantPropertyIndex = (ConstantPropertyType)constantPropertyNullable;
                  if (constantPropertyIndex == ConstantPropertyType.AcentircFactor)//0
                  {
                     GetSummaryProperty(work, fluidTypeCache, constantPropertyIndex, query, compNames);
                  }
                  else
                  {
                     GetConstantProperty(work, fluidTypeCache, constantPropertyIndex, query, compNames);
                  }
               }
            }
         }
      }

      /// <summary>
      /// The temperature-dependent key takes precedence. When both Ints keys are present, only
      /// corrPropertyNullable is set. The ref parameters keep their incoming null when neither key
      /// is found.
      /// </summary>
      private static void GetTemperatureDepentantPropertyUpdatedForComp(UnitOfWorkMsg work, ref CorrProperty? corrPropertyNullable, ref ConstantPropertyType? constantPropertyNullable, out IList<string> compNames, out QueryTypeProperties query, out bool plotAllComp, out IList<string> plotComps)
      {
         if (work.DirtyItems[0].Ints?.ContainsKey("TemperatureDependentProperty") ?? false)
         {
            corrPropertyNullable = FluidUpdateMethods.GetCorrProperty(work);
         }
         else if (work.DirtyItems[0].Ints?.ContainsKey("ConstantProperty") ?? false)
         {
            constantPropertyNullable = FluidUpdateMethods.GetConstantProperty(work);
         }

         compNames = null;
         if (work.DirtyItems[0].Strings == null)
         {
            work.DirtyItems[0].Strings = new Dictionary<string, string>();
         }
         else
         {
            // Component lists arrive as comma-separated text; "A,B" becomes ["A", "B"]. No
            // trimming is done, so "A, B" yields " B" with a leading space.
            if (work.DirtyItems[0].Strings.TryGetValue("CompName", out var compNamesList))
            {
               compNames = compNamesList.Split(new char[] { ',' });
            }
         }

         // With no query type in the request, None is passed on to the property lookups.
         query = QueryTypeProperties.None;
         if (work.DirtyItems[0].Ints != null)
         {
            if (work.DirtyItems[0].Ints.TryGetValue("QueryTypeProperties", out var propertyType))
            {
               query = (QueryTypeProperties)propertyType;
            }
         }

         plotAllComp = false;
         plotComps = null;
         if (work.DirtyItems[0].Bools != null)
         {
            if (work.DirtyItems[0].Bools.TryGetValue("PlotOption", out var plotAllCompsValue))
            {
               plotAllComp = plotAllCompsValue;
            }
         }

         // This lookup is safe even when the request had no Strings, because the dictionary was
         // created above.
         if (work.DirtyItems[0].Strings.TryGetValue("PlotComponents", out var plotCompsValue))
         {
            plotComps = plotCompsValue.Split(new char[] { ',' });
         }
      }

      /// <summary>
      /// Replies with a two-element list: the requested constant data first, then the
      /// temperature-dependent overlay. If either lookup returns null, no reply is written.
      /// </summary>
      private static void GetConstantProperty(UnitOfWorkMsg work, IFluidType fluidTypeCache, ConstantPropertyType propertyValue, QueryTypeProperties query, IList<string> compNames)
      {
         var tdData = fluidTypeCache.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>(ConstantPropertyType.TemperatureDepedent, "Temperature Dependent", QueryTypeProperties.Overlay);
         var cData = fluidTypeCache.GetAggregatedThermoProperty<FixedProperty, ConstantProperty>(propertyValue, "Constants", query, compNames);
         if (tdData != null && cData != null)
         {
            var jsonString = jsonUtil.GetJsonString(new List<object> { cData, tdData });
            work.DirtyItems[0].Strings["TemperatureDependentProperty"] = jsonString;
         }
      }

      /// <summary>
      /// Same shape as GetConstantProperty, except that the constant part is typed as
      /// SummaryProperty.
      /// </summary>
      private static void GetSummaryProperty(UnitOfWorkMsg work, IFluidType fluidTypeCache, ConstantPropertyType propertyValue, QueryTypeProperties query, IList<string> compNames)
      {
         var tdData = fluidTypeCache.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>(ConstantPropertyType.TemperatureDepedent, "Temperature Dependent", QueryTypeProperties.Overlay);
         var cData = fluidTypeCache.GetAggregatedThermoProperty<FixedProperty, SummaryProperty>(propertyValue, "Constants", query, compNames);
         if (tdData != null && cData != null)
         {
            var jsonString = jsonUtil.GetJsonString(new List<object> { cData, tdData });
            work.DirtyItems[0].Strings["TemperatureDependentProperty"] = jsonString;
         }
      }

      /// <summary>
      /// This is the reverse of the constant case. The requested correlation drives the
      /// temperature-dependent lookup, along with the plot options, and the constants part is
      /// fetched with the fixed TemperatureDepedent type and the Overlay query. The list order
      /// stays constants first, then temperature-dependent data.
      /// </summary>
      private static void GetTemperatureDependentProperty(UnitOfWorkMsg work, IFluidType fluidTypeCache, CorrProperty propertyValue, QueryTypeProperties query, IList<string> compNames, bool plotAllComp = false, IList<string> plotComponent = null)
      {
         var tdData = fluidTypeCache.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>(propertyValue, "Temperature Dependent", query, compNames, plotAllComp, plotComponent);
         var cData = fluidTypeCache.GetAggregatedThermoProperty<FixedProperty, SummaryProperty>(ConstantPropertyType.TemperatureDepedent, "Constants", QueryTypeProperties.Overlay);
         if (tdData != null && cData != null)
         {
            var jsonString = jsonUtil.GetJsonString(new List<object> { cData, tdData });
            work.DirtyItems[0].Strings["TemperatureDependentProperty"] = jsonString;
         }
      }

      public static void UpdateFluidTypeBIPDataJSON(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         if (work.DirtyItems != null)
         {
            string bipJson;
            if (work.DirtyItems.Length > 0 && work.DirtyItems[0].Strings != null && (work.DirtyItems[0].Strings.TryGetValue("FluidTypeBipDataJson", out bipJson)))
            {
               // correlationNumber stays -1 when the first item carries no CorrelationNumber.
               var correlationNumber = work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.TryGetValue("CorrelationNumber", out var requestedNumber) ? requestedNumber : -1;

               // The setup receives the request text and the correlation number. Its result, read
               // back from the fluid type, replaces the request text under the same key.
               fluidTypeCache.SetupBinaryInteractionParameterDataSection(bipJson, correlationNumber);
               work.DirtyItems[0].Strings["FluidTypeBipDataJson"] = fluidTypeCache.FluidTypeBipDataJson;
            }
         }
      }
      /// <summary>
      /// Checks every dirty item, not only the first. Each item that carries a trigger key adds
      /// another full set of component messages.
      /// </summary>
      private static void UpdateIndividualFluidComponentsMessage(UnitOfWorkMsg work, IFluidType fluidTypeCache)
      {
         if (work.DirtyItems == null || !work.DirtyItems.Any())
         {
            return;
         }

         foreach (var itemMsg in work.DirtyItems)
         {
            if (itemMsg.Bools?.ContainsKey("AllComponentsIncluded") ?? false)
            {
               AddBooleanComponentMessages(work, fluidTypeCache, "Included");
            }

            // A change to either unit selection refreshes the tooltips of the petroleum components
            // only.
            if ((itemMsg.Strings?.ContainsKey("SelectedNBPUnit") ?? false) || (itemMsg.Strings?.ContainsKey("SelectedSGUnit") ?? false))
            {
               AddStringComponentMessages(work, fluidTypeCache, "ToolTip");
            }
         }
      }

      /// <summary>
      /// Adds one new dirty item per component. Each item starts as an empty message for that
      /// component and carries its Included flag under the given key.
      /// </summary>
      private static void AddBooleanComponentMessages(UnitOfWorkMsg work, IFluidType fluidTypeCache, string key)
      {
         foreach (var itemComp in fluidTypeCache.AllFluidComponentDictionary)
         {
            var fluidComponentMessage = GenerateItemMsgVisitor.CreateEmptyItemMsg(itemComp);
            // The empty message may come without a Bools dictionary, so one is created before the
            // flag is stored.
            fluidComponentMessage.Bools = fluidComponentMessage.Bools ?? new Dictionary<string, bool>();
            fluidComponentMessage.Bools[key] = itemComp.Included;
            work.AddDirtyItem(fluidComponentMessage);
         }
      }

      /// <summary>
      /// Like AddBooleanComponentMessages, but it covers petroleum components only and sends each
      /// one's ToolTip text.
      /// </summary>
      private static void AddStringComponentMessages(UnitOfWorkMsg work, IFluidType fluidTypeCache, string key)
      {
         foreach (var itemComp in GetPetroComponents(fluidTypeCache))
         {
            var fluidComponentMessage = GenerateItemMsgVisitor.CreateEmptyItemMsg(itemComp);
            fluidComponentMessage.Strings = fluidComponentMessage.Strings ?? new Dictionary<string, string>();
            fluidComponentMessage.Strings[key] = itemComp.ToolTip;
            work.AddDirtyItem(fluidComponentMessage);
         }
      }

      /// <summary>
      /// The filter is lazy, so the component dictionary is read when the caller enumerates the
      /// result.
      /// </summary>
      private static IEnumerable<IFluidComponent> GetPetroComponents(IFluidType fluidTypeCache)
      {
         return fluidTypeCache.AllFluidComponentDictionary.Where(b => b.CompType == FluidComponentCompTypes.Petroleum);
      }

      /// <summary>
      /// Collects affected models from every loaded library file into a set, so a model reached
      /// through several libraries is validated once. The shared progress object is then sent as a
      /// single update. Entries whose Library is null are skipped.
      /// </summary>
      public static void ValidateModelInLibrariesForFluidTypes(PrimaryKey primaryKey)
      {
         var progress = new WorkInProgress();
         var modelsToValidate = new HashSet<LmModelBase>();
         foreach (var libraryfile in LibManager.LibFiles.Values)
         {
            libraryfile.Library?.ValidateModelForFluidTypeParameters(primaryKey, progress, modelsToValidate);
         }

         ModelManager.ValidateModels(modelsToValidate, progress);
         SimObject.SessionService.SendUpdate(progress);
      }

      /// <summary>
      /// Same pass as ValidateModelInLibrariesForFluidTypes, run over the simulation libraries
      /// instead of the library files.
      /// </summary>
      public static void CompileAndValidateModelInSimulationLibraryForFluidTypes(PrimaryKey primaryKey)
      {
         var progress = new WorkInProgress();
         var modelsToValidate = new HashSet<LmModelBase>();
         foreach (var library in LibManager.SimulationLibraries)
         {
            library.ValidateModelForFluidTypeParameters(primaryKey, progress, modelsToValidate);
         }

         ModelManager.ValidateModels(modelsToValidate, progress);
         SimObject.SessionService.SendUpdate(progress);
      }

      /// <summary>
      /// Runs both validation passes for the item's key. The message and the copy flag are not
      /// used.
      /// </summary>
      public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
      {
         var primaryKey = libraryItem.PrimaryKey;
         ValidateModelInLibrariesForFluidTypes(primaryKey);

         CompileAndValidateModelInSimulationLibraryForFluidTypes(primaryKey);
      }

      public ISimObject Create(ILibrary library, string newName)
      {
         // A XAML vector drawing, a Viewbox with paths on a 128 by 128 canvas, which Create
         // assigns as the icon of every new fluid type.
         const string DefaultIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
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
         // Every new fluid type starts from the "Compositional" argument and gets the default icon
         // above.
         var item = new Fluids.FluidType(library, newName, "Compositional");
         item.SetIcon(DefaultIcon, false);
         return item;
      }

      /// <summary>
      /// Only deletion, renaming, library version updates and type additions are forwarded to the
      /// fluid type's dependants. Any other reason is ignored. The hard cast throws if the child is
      /// not an IFluidType.
      /// </summary>
      public void UpdateReference(ILibrary library, ISimObject child, PropagationReason reason)
      {
         var fluidType = (IFluidType)child;
         switch (reason)
         {
            case PropagationReason.Deleted:
            case PropagationReason.NameChanged:
            case PropagationReason.LibraryVersionUpdated:
            case PropagationReason.TypeAdded:
            {
               fluidType.UpdateReference(reason, PropagationTarget.ForwardOnly, library.ObjectId);
               break;
            }
         }
      }
   }
}
