using Ixvoto.RuleEngine;
using Ixvoto.RuleEngine.Rules;
using Ixvoto.Utilities;

namespace SimCentral.Server.Shared
{
   /// <summary>
   /// Runs a TextRule over input text and turns a failed result into a RulesValidationException.
   /// Null, empty or whitespace-only input is never checked and passes.
   /// </summary>
   public static class RuleValidator
   {
      private static string GetValidateRuleMessage(
         TextRule rule,
         string input )
      {
         AssertUtilities.IsNotNull( rule );

         if( string.IsNullOrWhiteSpace( input ) )
         {
            return string.Empty;
         }

         var error = rule.Validate( input );
         // The rule returning no result at all counts as a pass, the same as a result marked
         // IsValid.
         if( error == null || error.IsValid )
         {
            return string.Empty;
         }

         return error.ToString();
      }

      public static bool ValidateNameRule( this TextRule rule, string input )
      {
         var failMessage = GetValidateRuleMessage( rule, input );
         if( !string.IsNullOrWhiteSpace( failMessage ) )
         {
            throw new RulesValidationException( failMessage );
         }
         return true;
      }
   }
}
