namespace SimCentral.Server.Migration.Parser
{
   using System.Collections.Generic;
   using System.Globalization;
   using System.Linq;
   using System.Text;
   using Ixvoto.Utilities.Logging;

   /// <summary>
   /// Define IKC Component
   /// </summary>
   public class Component
   {
      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="Component"/> class.
      /// </summary>
      /// <param name="compList">The component list.</param>
      public Component(List<string> compList)
      {
         this.SsiAliasNames = new List<string>();
         // The list is kept by reference rather than copied, so aliases added here show up in the
         // caller's list and can be seen by other components that share it.
         this.ComponentNamesAdded = compList;
         this.FixedProps = new HashSet<FixedPropertyData>();
         this.CorrelatedProps = new HashSet<CorrelationData>();
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets a value indicating whether [matched].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [matched]; otherwise, <c>false</c>.
      /// </value>
      public bool Matched { get; set; }

      /// <summary>
      /// Gets or sets the library number.
      /// </summary>
      /// <value>
      /// The library number.
      /// </value>
      public int LibNum { get; set; }

      /// <summary>
      /// Gets or sets the source line.
      /// </summary>
      /// <value>
      /// The source line.
      /// </value>
      public int SourceLine { get; set; }

      /// <summary>
      /// Gets or sets the name of the PPDX.
      /// </summary>
      /// <value>
      /// The name of the PPDX.
      /// </value>
      public string PpdxName { get; set; }

      /// <summary>
      /// Gets or sets the name of the SSI full.
      /// </summary>
      /// <value>
      /// The name of the SSI full.
      /// </value>
      public string SsiFullName { get; set; }

      /// <summary>
      /// Gets or sets the SSI alias names.
      /// </summary>
      /// <value>
      /// The SSI alias names.
      /// </value>
      public List<string> SsiAliasNames { get; set; }

      /// <summary>
      /// Gets or sets the formula.
      /// </summary>
      /// <value>
      /// The formula.
      /// </value>
      public string Formula { get; set; }

      /// <summary>
      /// Gets or sets the name of the component names added.
      /// </summary>
      /// <value>
      /// The name of the component names added.
      /// </value>
      public List<string> ComponentNamesAdded { get; set; }
      #endregion

      #region Public Members

      /// <summary>
      /// Gets the fixed props.
      /// </summary>
      /// <value>
      /// The fixed props.
      /// </value>
      public HashSet<FixedPropertyData> FixedProps { get; }

      /// <summary>
      /// Gets the correlated props.
      /// </summary>
      /// <value>
      /// The correlated props.
      /// </value>
      public HashSet<CorrelationData> CorrelatedProps { get; }

      /// <summary>
      /// Adds the alias.
      /// </summary>
      /// <param name="alias">The alias.</param>
      public void AddAlias(System.Tuple<string, int> alias)
      {
         // Just a safety check, should never happen
         if (this.SsiAliasNames.Count >= 12)
         {
            return;
         }

         // An alias is normalised by upper-casing with the invariant culture, removing . , + - _
         // and spaces, and cutting to 8 characters. For example, "n-Butane, 99%" becomes
         // "NBUTANE9".
         var nameUpper = new StringBuilder(alias.Item1.ToUpper(CultureInfo.InvariantCulture));
         nameUpper.Replace(".", string.Empty);
         nameUpper.Replace(",", string.Empty);
         nameUpper.Replace("+", string.Empty);
         nameUpper.Replace("-", string.Empty);
         nameUpper.Replace("_", string.Empty);
         nameUpper.Replace(" ", string.Empty);

         // Truncation comes after the punctuation is removed, so two long names that share their
         // first 8 cleaned characters collide and the later one is dropped as a duplicate.
         nameUpper.Length = System.Math.Min(nameUpper.Length, 8);

         // Works for SSI, but looks ugly...
         var nameUpperForAlias = nameUpper.ToString();

         if (nameUpperForAlias.Length == 0)
         {
            return; // Alias is pure garbage
         }
         // Component already added with this consistent name?
         if (this.SsiAliasNames.Contains(nameUpperForAlias))
         {
            return;
         }

         // SSI alias name conflicts with an added component name - trash it
         if (this.ComponentNamesAdded.Contains(nameUpperForAlias))
         {
            LogUtilities.LogWarning("*** Warning - component {0} - key '{1}' (line {2}) duplicates a previously created user component", this.PpdxName, nameUpperForAlias, alias.Item2);
            return;
         }

         // The name is added to both lists so later components sharing the list also reject it.
         this.ComponentNamesAdded.Add(nameUpperForAlias);
         this.SsiAliasNames.Add(nameUpperForAlias);
      }

      #endregion
   }
}
