namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using System.Globalization;
   using System.IO;
   using System.Linq;

   using Ixvoto.Utilities.Logging;
   using Ixvoto.Utilities.Utilities;

   using SimCentral.Server.HistorianProvider.Interfaces;
   using SimCentral.Server.Shared;
   using SimCentral.Server.SimulationBuilding.Interfaces;

   /// <summary>
   /// Class used to get history tag names and values
   /// </summary>
   [Export(typeof(IHistorianSource))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class HistorianSource : IHistorianSource
   {
      /// <summary>
      /// The dictionary containing the available tag providers.
      /// </summary>
      private readonly IDictionary<ExternalHistorianProviders, IHistorianProvider> providerDictionary = new Dictionary<ExternalHistorianProviders, IHistorianProvider>();

      /// <summary>
      /// Initializes a new instance of the <see cref="HistorianSource" /> class.
      /// </summary>
      /// <param name="providers">The providers to get historical from</param>
      [ImportingConstructor]
      public HistorianSource([ImportMany] IEnumerable<IHistorianProvider> providers)
      {
         foreach (var historian in providers)
         {
            // Reading System can load the provider's dependent assemblies; a missing assembly
            // surfaces here as FileNotFoundException, and that provider is skipped while the rest
            // still load.
            try
            {
               // Providers reporting None are left out of the dictionary, so None can never be
               // routed and every request for it takes the provider-not-found path.
               if (historian.System != ExternalHistorianProviders.None)
               {
                  LogUtilities.LogDebug<ExternalHistorianProviders, string>(" Will be adding historian '{0}' from '{1}'", historian.System, historian.GetType().FullName);
                  // Add throws ArgumentException if a second provider reports the same System;
                  // only FileNotFoundException is caught below, so a duplicate system fails
                  // construction of this shared part.
                  this.providerDictionary.Add(historian.System, historian);
               }
            }
            catch (FileNotFoundException fe)
            {
               LogUtilities.LogError(fe, "Cannot load provider");
            }
         }
      }

      /// <summary>
      /// Gets the available systems.
      /// </summary>
      /// <value>The available systems.</value>
      public IEnumerable<ExternalHistorianProviders> AvailableSystems
      {
         get
         {
            // Keys are ordered by the enum's underlying value, so callers see a stable order
            // regardless of import order.
            return this.providerDictionary.Keys.OrderBy(d => d);
         }
      }

      /// <summary>
      /// Checks the tags.
      /// </summary>
      /// <param name="system">The system.</param>
      /// <param name="server">The server.</param>
      /// <param name="afRoot">The af root.</param>
      /// <param name="tagMappings">The tag mappings to check.</param>
      /// <returns>A HistorianQueryResult (container for status and error message) indicating success or failure.</returns>
      public HistorianQueryResult CheckTags(
         ExternalHistorianProviders system, 
         string server,
         string afRoot,
         IList<ITagMapping> tagMappings)
      {
         // Tag validity is reset only when a provider exists; for an unknown system the tags keep
         // whatever IsTagValid they had.
         if (this.providerDictionary.ContainsKey(system))
         {
            var dictionary = new Dictionary<long, Tag>();
            foreach (var mapping in tagMappings)
            {
               // Reset the validity of the tag to false so that it will be checked; this could have an issue if multiple people are checking tags at once (i.e. changing the tag validity), no good solution for this for now.
               mapping.Tag.IsTagValid = false;
               // Dictionary.Add throws ArgumentException when two mappings share an ObjectId, so
               // duplicate sim objects abort the whole check before the provider is called. The
               // cast also throws InvalidCastException for any mapping that is not an ISimObject.
               dictionary.Add(((ISimObject)mapping).ObjectId, mapping.Tag);
            }

            // The provider receives the tags keyed by ObjectId and sets IsTagValid on the same Tag
            // instances held by the mappings.
            return this.providerDictionary[system].CheckTags(server, afRoot, dictionary);
         }

         // Unknown systems give a Failed result with a message rather than an exception.
         return new HistorianQueryResult
         {
            Status = HistorianQueryStatus.Failed, 
            ErrorMessage = string.Format(
               CultureInfo.InvariantCulture, "provider not found {0}", system)
         };
      }

      /// <summary>
      /// Searches the tags.
      /// </summary>
      /// <remarks>Does not determine validity of the tag, only used to find matching names</remarks>
      /// <param name="system">The system.</param>
      /// <param name="server">The server.</param>
      /// <param name="afRoot">The af root.</param>
      /// <param name="contains">The string that we want to be in the AF tag name.</param>
      /// <param name="tags">The tags found</param>
      /// <returns>A HistorianQueryResult (container for status and error message) indicating success or failure.</returns>
      public HistorianQueryResult SearchTags(
         ExternalHistorianProviders system,
         string server,
         string afRoot,
         string contains,
         out ICollection<Tag> tags)
      {
         if (this.providerDictionary.ContainsKey(system))
         {
            return this.providerDictionary[system].SearchTags(server, afRoot, contains, out tags);
         }

         // The out parameter must be assigned on every path; an empty array keeps callers from
         // getting null when no provider matches.
         tags = new Tag[0];

         return new HistorianQueryResult
         {
            Status = HistorianQueryStatus.Failed, 
            ErrorMessage = string.Format(
               CultureInfo.InvariantCulture, "provider not found {0}", system)
         };
      }

      /// <summary>
      /// Gets the average history tag from external historian.
      /// </summary>
      /// <param name="system">The system.</param>
      /// <param name="timeSpan">The time span.</param>
      /// <param name="startTime">The start time.</param>
      /// <param name="tagName">Name of the tag.</param>
      /// <returns>The average VQT Tag for the requested time span</returns>
      public VQTTag GetAverage(
         ExternalHistorianProviders system,
         string tagName,
         DateTime startTime,
         TimeSpan timeSpan)
      {
         // Unknown systems yield a VQTTag with only the name and Bad quality, so callers must
         // check Quality before using the value.
         if (this.providerDictionary.ContainsKey(system))
         {
            return this.providerDictionary[system].GetAverage(tagName, startTime, timeSpan);
         }
         else
         {
            return new VQTTag
            {
               Name = tagName, 
               Quality = Quality.Bad
            };
         }
      }

      /// <summary>
      /// Gets the averages for the requested tags
      /// </summary>
      /// <param name="system">The system.</param>
      /// <param name="server">The server.</param>
      /// <param name="afRoot">The af root.</param>
      /// <param name="tagMappings">The tag mappings.</param>
      /// <param name="startTime">The start time.</param>
      /// <param name="timeSpan">The time span.</param>
      /// <returns>Result that indicates whether any values were returned</returns>
      public HistorianQueryResult GetAverage(
         ExternalHistorianProviders system, 
         string server,
         string afRoot,
         IList<ITagMapping> tagMappings,
         DateTime startTime,
         TimeSpan timeSpan)
      {
         if (this.providerDictionary.ContainsKey(system))
         {
            var dictionary = new Dictionary<long, Tag>();
            foreach (var mapping in tagMappings)
            {
               // As in CheckTags, a repeated ObjectId or a mapping that is not an ISimObject
               // throws before any query is sent; validity is not reset here.
               dictionary.Add(((ISimObject)mapping).ObjectId, mapping.Tag);
            }

            return this.providerDictionary[system].GetAverage(server, afRoot, dictionary, startTime, timeSpan);
         }

         return new HistorianQueryResult
         {
            Status = HistorianQueryStatus.Failed, 
            ErrorMessage = string.Format(
               CultureInfo.InvariantCulture, "provider not found {0}", system)
         };
      }

      /// <summary>
      /// Writes messages to the archive/historian. 
      /// </summary>
      /// <param name="system">The system.</param>
      /// <param name="server">The server.</param>
      /// <param name="tagMappings">The tag mappings.</param>
      /// <param name="startTime">The start time.</param>
      public void WriteTags(
         ExternalHistorianProviders system, 
         string server,
         IReadOnlyList<ITagMapping> tagMappings,
         DateTime startTime)
      {
         // For an unknown system nothing is written and nothing is reported, unlike the query
         // methods, which return a Failed result.
         if (this.providerDictionary.ContainsKey(system))
         {
            var dictionary = new Dictionary<long, Tag>();
            foreach (var mapping in tagMappings)
            {
               // A repeated ObjectId throws here, so no values are written for the whole batch.
               dictionary.Add(((ISimObject)mapping).ObjectId, mapping.Tag);
            }

            this.providerDictionary[system].WriteTags(server, dictionary, startTime);
         }
      }

      /// <summary>
      /// Deletes the tags' values recorded in the archive/historian from the start time on.
      /// </summary>
      public void DeleteHistory(
         ExternalHistorianProviders system,
         string server,
         IReadOnlyList<ITagMapping> tagMappings,
         DateTime startTime)
      {
         if (this.providerDictionary.ContainsKey(system))
         {
            this.providerDictionary[system].DeleteHistory(server, tagMappings.ToDictionary(mapping => ((ISimObject)mapping).ObjectId, mapping => mapping.Tag), startTime);
         }
      }
   }
}
