using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.RuleEngine.Rules;
using Ixvoto.RuleEngine.RulesFramework;

namespace SimCentral.Server.Shared
{
   /// <summary>
   /// Simulation and library names name their files in the repository, so every name keeps to the
   /// characters a file name may hold.
   /// </summary>
   [Export(typeof(INamingRuleFactory))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class NamingRuleFactory : INamingRuleFactory
   {
      // The Windows file-name characters are named too, as the repository's files are shared with Windows.
      private static readonly char[] InvalidCharacters = Path.GetInvalidFileNameChars().Union("\\/:*?\"<>|").ToArray();

      private static readonly TextRule NameRule = new TextRule(DisallowInvalidFileNameCharacters);

      public TextRule GetSimulationNameRule() => NameRule;

      public TextRule GetLibraryNameRule() => NameRule;

      public TextRule GetRoleNameRule() => NameRule;

      public TextRule GetSlateNameRule() => NameRule;

      public TextRule SimulationChildCollectionNamingRule() => NameRule;

      private static IValidationError DisallowInvalidFileNameCharacters(InputText text)
      {
         int index = (text.Input ?? string.Empty).IndexOfAny(InvalidCharacters);
         return index < 0 ? null : new DisallowCharacterValidationError(text.Input[index]);
      }
   }
}
