namespace SimCentral.Server.Migration.Parser
{
   using System;
   using System.Collections.Generic;

   /// <summary>
   /// Defines binary parameter information
   /// </summary>
   public class BinaryParameterInfo
   {
      #region Variables

      /// <summary>
      /// Defines valid parameters per method
      /// </summary>
      public Dictionary<String, HashSet<string>> ValidParams = new Dictionary<string, HashSet<string>>();
      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="BinaryParameterInfo"/> class.
      /// </summary>
      public BinaryParameterInfo()
      {
         Init();
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Initializes this instance.
      /// </summary>
      private void Init()
      {
         this.ValidParams["RKS"] = new HashSet<string> { "K" };
         this.ValidParams["PR"] = new HashSet<string> { "K" };
         this.ValidParams["NRTL"] = new HashSet<string> { "ALPHA", "BETA", "A", "B", "C", "D" };
         this.ValidParams["UNIQUAC"] = new HashSet<string> { "A", "B" };
         this.ValidParams["MODUNIQUAC"] = new HashSet<string> { "A", "B" };
         this.ValidParams["WILSON"] = new HashSet<string> { "A", "B", "C", "D" };

         // Henry's constant for NRTL/UNIQUAC
         this.ValidParams["HENRY"] = new HashSet<string> { "A", "B", "C", "D" };

      }

      #endregion
   }
}
