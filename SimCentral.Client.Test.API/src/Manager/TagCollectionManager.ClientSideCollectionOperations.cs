/*
 * Exported operations let a test driver work with a named tag collection in an open simulation:
 * check tag values against quality and range rules, set or rewrite tags, set individual tag
 * values, and report the collection's status. Each method first resolves the simulation and the
 * collection, either through GetTagCollection or through an inline case-insensitive lookup that
 * throws ArgumentException when either is missing. It then calls one collection operation and
 * waits on the simulation through Waiter. Methods that read or check live values run inside
 * ScopedTagCollectionMonitoring, which is disposed when the block ends. Results come back as
 * true/false or as a StatusMessage built from the collection's Status and ErrorMessage.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Interfaces;
using SimCentral.Client.Test.API.Base;
using SimCentral.Scripting.Interface.Wrapper.IDataAndIBrowse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static SimCentral.Client.Test.API.ExternalType;

namespace SimCentral.Client.Test.API.Manager
{
  /// <summary>
  /// Manager implementation for TagCollection.
  /// </summary>
  [ExportManager("TagCollection")]
  public partial class TagCollectionManager : IHelper
  {
    /// <summary>
    /// Returns false if screening times out, or if any mapping fails a check whose policy string
    /// equals "Report Error" (case-insensitive); otherwise true. Example: TagMinimumValue 10, value
    /// 5, TagMinOutOfRange "report error" gives false. If TagMinOutOfRange were "Ignore", that
    /// mapping would not fail.
    /// </summary>
    [Export]
    public object CheckTagCollectionContent(
      string simulationName,
      string tagCollectionName,
      int timeout)
    {
      var tagCollection =
        this.GetTagCollection(simulationName, tagCollectionName, out var sim);

      using (var scopedMon =
        new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
      {
        // Waits on the simulation both before screening and after it, so the checks below run
        // after both waits.
        Waiter.WaitForResult(this.clientDataAccess, sim);
        var setTagTask = tagCollection.ScreenTags(this.clientDataAccess);

        // Wait(timeout) returns false on timeout without throwing, so the call fails then instead
        // of checking tag values from before screening finished.
        if (!setTagTask.Wait(timeout))
        {
          return false;
        }

        Waiter.WaitForResult(this.clientDataAccess, sim);
        // The Select returns each mapping unchanged; ToList takes one snapshot so all three checks
        // read the same list.
        var tagMappings =
          tagCollection.TagMappings.Select(tagMapping =>
          {
            return tagMapping;
          }).ToList();

        // A mapping with a null Tag passes every check, because the null-propagated comparisons
        // evaluate to false.
        if (tagMappings.Any(t => t.Tag?.VQT.Quality == Ixvoto.Utilities.Utilities.Quality.Bad && t.TagIfBadQuality.Equals("Report Error", StringComparison.OrdinalIgnoreCase)))
        {
          return false;
        }

        if (tagMappings.Any(t => t.Tag?.VQT.Value < t.TagMinimumValue && t.TagMinOutOfRange.Equals("Report Error", StringComparison.OrdinalIgnoreCase)))
        {
          return false;
        }

        if (tagMappings.Any(t => t.Tag?.VQT.Value > t.TagMaximumValue && t.TagMaxOutOfRange.Equals("Report Error", StringComparison.OrdinalIgnoreCase)))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Starts the last-good update without awaiting a task; completion is judged only by
    /// WaitForNoActivity on the simulation.
    /// </summary>
    [Export]
    public object RecaclulateLastGoodTags(string simulationName, string tagCollectionName) 
    {
      var tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

      tagCollection.UpdateLastGoodTags(this.clientDataAccess);

      Waiter.WaitForNoActivity(sim, this.clientDataAccess);

      return true;
    }

    [Export]
    public object GetTagCollectionStatus(string simulationName, string tagCollectionName, int timeout) 
    {
      var tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

      var updateTask = tagCollection.ReadTags(this.dispatcher);
      // The bool from Wait is ignored, so on timeout the status below reflects whatever state the
      // collection is in at that moment.
      updateTask.Wait(timeout);

      var status = tagCollection.Status.ToString();
      var errMessage = tagCollection.ErrorMessage;

      return new StatusMessage()
      {
        status = status,
        errorMessage = errMessage
      };
    }

    /// <summary>
    /// Does the same lookups as GetTagCollection but inline. It runs SetTags inside
    /// WaitForExecutionThenResult, whereas SetTagCollection calls SetTags directly and then waits
    /// for no activity.
    /// </summary>
    [Export]
    public object SetTags(string simulationName, string tagCollectionName) 
    {
      var sim =
        this.clientDataModel.OpenSims.FirstOrDefault(s => String.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

      if (sim == null)
      {
        throw new ArgumentException("simulation doesn't exists", simulationName);
      }

      var simTagColls = sim.GetSimulationTagCollections();

      var tagCollection =
        simTagColls.TagCollections.FirstOrDefault(e => String.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

      if (tagCollection == null)
      {
        throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
      }

      Waiter.WaitForExecutionThenResult(sim, () =>
      {
        tagCollection.SetTags(this.clientDataAccess);
        return Task.FromResult(true);
      }, this.clientDataAccess);

      return true;
    }

    [Export]
    public object SetTagCollection(string simulationName, string tagCollectionName)
    {
      var tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

      tagCollection.SetTags(this.clientDataAccess);

      Waiter.WaitForNoActivity(sim, this.clientDataAccess);
      
      return true;
    }

    [Export]
    public object RewriteTagCollection(string simulationName, string tagCollectionName)
    {
      var sim =
        this.clientDataModel.OpenSims.FirstOrDefault(s => String.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

      if (sim == null)
      {
        throw new ArgumentException("simulation doesn't exists", simulationName);
      }

      var simTagColls = sim.GetSimulationTagCollections();

      var tagCollection =
        simTagColls.TagCollections.FirstOrDefault(e => String.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

      if (tagCollection == null)
      {
        throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
      }

      // Writes through the dispatcher, while SetTags and SetTagCollection go through
      // clientDataAccess.
      tagCollection.WriteTags(this.dispatcher);

      Waiter.WaitForNoActivity(sim, this.clientDataAccess);

      return true;
    }

    [Export]
    public object GetTagCollectionData(string simulationName, string tagCollectionName, int timeout)
    {
      var sim =
        this.clientDataModel.OpenSims.FirstOrDefault(s => String.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

      if (sim == null)
      {
        throw new ArgumentException("simulation doesn't exists", simulationName);
      }

      var simTagColls = sim.GetSimulationTagCollections();

      var tagCollection =
        simTagColls.TagCollections.FirstOrDefault(e => String.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

      if (tagCollection == null)
      {
        throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
      }

      // Monitoring covers only the wait and the tag read. Status and ErrorMessage are read after
      // it has been disposed.
      using (var scopedMon =
        new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
      {

        Waiter.WaitForResult(this.clientDataAccess, sim);

        var getTagsTask = tagCollection.GetTags(this.dispatcher);
        // As in GetTagCollectionStatus, a timeout is not reported; the status fields are returned
        // regardless.
        getTagsTask.Wait(timeout);
      }

      var status = tagCollection.Status.ToString();
      var errMessage = tagCollection.ErrorMessage;

      return new StatusMessage()
      {
        status = status,
        errorMessage = errMessage
      };
    }

    /// <summary>
    /// input must have a tagMappingData member holding a JSON object string that maps tag names to
    /// value strings, for example {"T1":"5"}.
    /// </summary>
    [Export]
    public object SetTagCollectionValues(dynamic input, string simulationName, string tagCollectionName)
    {
      var tagMappingData = JsonConvert.DeserializeObject<IDictionary<string, string>>(input.tagMappingData);

      var tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

      using (var scopedMon =
        new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
      {

        Waiter.WaitForResult(this.clientDataAccess, sim);

        foreach (var tagMapping in tagMappingData)
        {
          var hasSetValueBeenCalled = false;
          // Every mapping whose TagName matches the key case-insensitively is collected, so one
          // key can set several entries. Despite its name, quality holds the dictionary value.
          var tagMappings = tagCollection.TagMappings.Where(tm => tm.TagName.Equals(tagMapping.Key, StringComparison.OrdinalIgnoreCase))
            .Select(tm => new { entry = tm, quality = tagMapping.Value })
            .Select(x => (x.entry, x.quality)).ToList();
          foreach (var (entry, quality) in tagMappings)
          {
            // Each SetValue runs inside its own WaitForExecutionThenResult, so entries are set one
            // after another.
            Waiter.WaitForExecutionThenResult(sim, () =>
            {
              entry.SetValue(quality, this.clientDataAccess);
              return Task.FromResult(true);
            }, this.clientDataAccess);
            hasSetValueBeenCalled = true;
          }
          // Throws on the first key with no matching mapping. Values already set for earlier keys
          // are not undone.
          if (!hasSetValueBeenCalled)
          {
            throw new ArgumentException("Tag doesn't exist in Tag Collection ", tagMapping.Key);
          }
        }
      }

      return true;
    }
  }
}
