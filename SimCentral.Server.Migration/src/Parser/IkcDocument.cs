/*
 * Copies the components and binary parameter sets that the PPDX import scanned into this parser's
 * own types, so callers of the document see only those types. Components keep their keys, and
 * binary sets keep the order they had in the input.
 */
namespace SimCentral.Server.Migration.Parser
{
   using System.Collections.Generic;
   using System.Linq;
   using SimCentral.Server.Migration.Interfaces;

   /// <summary>
   /// The components and binary parameter sets that the PPDX import (026) scanned from a file.
   /// </summary>
   internal class IkcDocument : IIkcDocument
   {
      internal IkcDocument(IDictionary<string, PPDXImport.Component> components, IEnumerable<PPDXImport.BinaryParameterDataSet> dataSets, IEnumerable<string> componentNamesAdded)
      {
         // Read once into a list, so the enumerable is walked a single time and every Component is
         // built from that same list.
         var namesAdded = componentNamesAdded.ToList();
         this.Components = components.ToDictionary(c => c.Key, c => new Component(namesAdded)
         {
            Matched = c.Value.Matched,
            LibNum = c.Value.LibNum,
            SourceLine = c.Value.SourceLine,
            PpdxName = c.Value.PpdxName,
            SsiFullName = c.Value.SsiFullName,
            SsiAliasNames = c.Value.SsiAliasNames.ToList(),
            Formula = c.Value.Formula
         });
         // Each set's interactions go into a HashSet, so entries that BinaryParameterData's
         // equality treats as equal are kept once.
         this.BinaryDataSetList = dataSets.Select(s => new BinaryParameterDataSet
         {
            Method = s.method,
            Phases = s.phases,
            SetId = s.setID,
            Interactions = new HashSet<BinaryParameterData>(s.interactions.Select(i => new BinaryParameterData
            {
               SourceLine = i.sourceLine,
               Param = i.param,
               Uom = i.uom,
               Comp1 = i.comp1,
               Comp2 = i.comp2,
               Ij = i.ij,
               Ji = i.ji
            }))
         }).ToList();
      }

      public IDictionary<string, Component> Components { get; }

      public IList<BinaryParameterDataSet> BinaryDataSetList { get; }
   }
}
