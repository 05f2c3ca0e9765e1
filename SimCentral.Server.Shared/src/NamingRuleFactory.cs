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

      private static readonly TextRule IdentifierRule = new TextRule(AllowIdentifierCharactersOnly);

      private static readonly TextRule ComponentNameRule = new TextRule(DisallowInvalidFileNameCharacters, DisallowPathDelimiter);

      public TextRule GetSimulationNameRule() => NameRule;

      public TextRule GetLibraryNameRule() => NameRule;

      public TextRule GetRoleNameRule() => NameRule;

      public TextRule GetSlateNameRule() => NameRule;

      public TextRule SimulationChildCollectionNamingRule() => NameRule;

      // Model, equation and declaration names are written in equations and dotted paths
      // ("Valve.In.P"), so they are identifiers.
      public TextRule GetModelNameRule() => IdentifierRule;

      public TextRule GetEquationNameRule() => IdentifierRule;

      public TextRule GetModelComponentDeclarationNamingRule() => IdentifierRule;

      public TextRule GetModelInstanceNameRule() => IdentifierRule;

      // Trends, profiles, tables and thermo diagrams are simulation children, named like the other collections.
      public TextRule GetSimReferenceObjectNameRule() => NameRule;

      // A fluid component's name is one level of a dotted path.
      public TextRule GetComponentNameRule() => ComponentNameRule;

      public TextRule GetFilterNameRule() => NameRule;

      private static IValidationError DisallowInvalidFileNameCharacters(InputText text)
      {
         int index = (text.Input ?? string.Empty).IndexOfAny(InvalidCharacters);
         return index < 0 ? null : new DisallowCharacterValidationError(text.Input[index]);
      }

      /// <summary>
      /// Letters, digits and underscores, not starting with a digit.
      /// </summary>
      private static IValidationError AllowIdentifierCharactersOnly(InputText text)
      {
         var input = text.Input ?? string.Empty;
         for (var i = 0; i < input.Length; i++)
         {
            var c = input[i];
            if (!(char.IsLetter(c) || c == '_' || (i > 0 && char.IsDigit(c))))
            {
               return new DisallowCharacterValidationError(c);
            }
         }

         return null;
      }

      private static IValidationError DisallowPathDelimiter(InputText text)
      {
         return (text.Input ?? string.Empty).IndexOf('.') < 0 ? null : new DisallowCharacterValidationError('.');
      }
   }
}
