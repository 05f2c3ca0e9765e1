/*
 * Holds the namespace part of a key, taken from text of the form "Prefix:name", from a
 * KeyNamespace value, or from a parent key, and exposes it through predicates, a prefix string and
 * equality. Text is split at the first ':' and the prefix is parsed case-sensitively into
 * KeyNamespace, where several alias names share one value. Text with no delimiter falls into Sim.
 * NameOf turns a value back into its short name, and the Namespace property and the
 * NamespacePrefix strings are built from that name. Equality and hashing here look only at the
 * namespace.
 */
using System;

using Ixvoto.Utilities;

namespace SimCentral.Server.Shared
{
   public abstract class NamespaceKey
   {
      /// <summary>
      /// Set once by whichever constructor runs, and read by every property and by equality and
      /// hashing.
      /// </summary>
      public readonly KeyNamespace keyNamespace;

      /// <summary>
      /// Parses only the prefix before the first ':' and does not store the rest of the text.
      /// "Lib:Pump1" gives Lib, "Library:Pump1" gives Lib through the alias, and "Pump1" with no
      /// delimiter gives Sim. A prefix that does not parse throws ArgumentException, such as "lib"
      /// (the parse is case-sensitive) or the empty prefix in ":Pump1".
      /// </summary>
      protected NamespaceKey( String input )
      {
         if( input == null )
         {
            throw new ArgumentNullException( "input", "The input string to Primary Key must not be null."
            );
         }

         var index = input.IndexOf( NamespaceDelimiter );
         if( index >= 0 )
         {
            var name = input.Substring( index + 1 );

            // Enum.TryParse also accepts numeric text, so a prefix of "3" parses as Sim.
            if( !Enum.TryParse( input.Substring( 0, index ), out keyNamespace ) )
            {
               throw new ArgumentException(
                  String.Format( "Primary key {0} needs to be one of {1}.", input.Substring( 0, index ), Enum.GetNames( typeof( KeyNamespace ) ).ToReadableString() ) );
            }
         }
         else keyNamespace = KeyNamespace.Sim;
      }


      /// <summary>
      /// A non-empty prefix wins, and the input is then not inspected; otherwise the prefix is
      /// split off the input. (null, "Uom:m") gives Uom, ("Lib:x", null) gives Lib, and (null, "m")
      /// defaults to Sim.
      /// </summary>
      protected NamespaceKey( String namespacePrefix, string input )
      {
         if( !String.IsNullOrEmpty( namespacePrefix ) )
         {
            int index = namespacePrefix.IndexOf( NamespaceDelimiter );
            if( index >= 0 )
            {
               namespacePrefix = namespacePrefix.Substring( 0, index );
            }
         }
         else if( !String.IsNullOrEmpty( input ) )
         {
            int index = input.IndexOf( NamespaceDelimiter );
            if( index >= 0 )
            {
               namespacePrefix = input.Substring( 0, index );
               input = input.Substring( index + 1 );
            }
         }

         // This throws only when both strings are null or empty; an empty prefix on its own falls
         // through to Sim.
         if( String.IsNullOrEmpty( namespacePrefix ) &&
            String.IsNullOrEmpty( input ) )
         {
            throw new ArgumentNullException( "input", "The input string to Primary Key must not be null."
            );
         }

         if( String.IsNullOrEmpty( namespacePrefix ) )
         {
            namespacePrefix = "Sim";
         }

         if( !Enum.TryParse( namespacePrefix, out keyNamespace ) )
         {
            throw new ArgumentException(
               String.Format( "Primary key {0} needs to be one of {1}.", namespacePrefix, Enum.GetNames( typeof( KeyNamespace ) ).ToReadableString() ) );
         }
      }


      protected NamespaceKey( KeyNamespace namespacePrefix )
      {
         keyNamespace = namespacePrefix;
      }


      /// <summary>
      /// Takes only the parent's namespace, and a null parent throws.
      /// </summary>
      protected NamespaceKey( NamespaceKey parent )
      {
         if( parent == null )
         {
            throw new ArgumentNullException( "parent",
               "The parent key for this Primary Key must not be null."
            );
         }

         keyNamespace = parent.keyNamespace;
      }
      #region Properties
      /// <summary>
      /// The comparison is by value, so a key parsed from an alias such as "Repository" or
      /// "Library" also reports true here.
      /// </summary>
      public bool InLibraryNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Lib );
         }
      }
      public bool InSimulationNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Sim );
         }
      }
      public bool InUomNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Uom );
         }
      }
      public bool InFilterNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Filter );
         }
      }

      public bool InRoleNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Role );
         }
      }

      public bool InCompositionalNamespace
      {
         get
         {
            return ( keyNamespace == KeyNamespace.Comp );
         }
      }

      /// <summary>
      /// Returns the short name plus ':', so a key parsed from "Library:" gives "Lib:".
      /// </summary>
      public String Namespace
      {
         get
         {
            return NameOf(keyNamespace) + ":";
         }
      }

      public KeyNamespace NamespaceEnum
      {
         get
         {
            return keyNamespace;
         }
      }
      #endregion


      #region Methods
      /// <summary>
      /// The argument is dereferenced without a check, so it must not be null.
      /// </summary>
      public bool SameNamespace(
         NamespaceKey parent )
      {
         return ( parent.keyNamespace == this.keyNamespace );
      }
      #endregion


      #region Object Overrides
      /// <summary>
      /// Returns false for anything that is not a NameKey; a NameKey is then compared by namespace
      /// alone.
      /// </summary>
      public override Boolean Equals( Object obj )
      {
         NameKey tmp = obj as NameKey;
         if( tmp == null ) return false;
         return Equals( (NamespaceKey)tmp );
      }

      public Boolean Equals( NamespaceKey that )
      {
         if( that == null ) return false;
         return ( this.keyNamespace == that.keyNamespace );
      }

      public override Int32 GetHashCode()
      {
         return keyNamespace.GetHashCode();
      }
      #endregion


      #region Comparer Helpers


      /// <summary>
      /// Each string is the short name followed by NamespaceDelimiter, so Sim gives "Sim:", which
      /// matches what Namespace returns.
      /// </summary>
      public static class NamespacePrefix
      {
         #region Public Members
         public static readonly String Filter = NameOf(KeyNamespace.Filter) + NamespaceDelimiter;
         public static readonly String Lib = NameOf(KeyNamespace.Lib) + NamespaceDelimiter;
         public static readonly String Role = NameOf(KeyNamespace.Role) + NamespaceDelimiter;
         public static readonly String Sim = NameOf(KeyNamespace.Sim) + NamespaceDelimiter;
         public static readonly String Uom = NameOf(KeyNamespace.Uom) + NamespaceDelimiter;
         public static readonly String Comp = NameOf(KeyNamespace.Comp) + NamespaceDelimiter;
         public static readonly String LongOperation = NameOf(KeyNamespace.LongOperation) + NamespaceDelimiter;
         #endregion
      }
      /// <summary>
      /// Filter through Ext take the values 0 to 7, so Attribute = Ext + 1 is 8, Equation is 9 and
      /// GroupMember is 10. Every alias reuses an existing value and adds no new namespace.
      /// </summary>
      public enum KeyNamespace
      {
         #region Public Members
         Filter,
         Lib,
         Role,
         Sim,
         Uom,
         Comp,
         LongOperation,
         Ext,
         #endregion

         // Other names the library code gives these namespaces. A name shared by several values
         // prints as any one of them, so the key's text comes from NameOf.
         Library = Lib,
         LibraryNamespace = Lib,
         RefrigLibraryNamespace = Lib,
         Repository = Lib,
         Simulation = Sim,
         Model = Sim,
         TopObjectModel = Sim,
         UomSlate = Uom,
         SimModel = Sim,
         Instance = Sim,
         Solution = Sim,
         Flowsheet = Sim,
         ModelFamily = Lib,
         LIBRARY = Lib,
         SIMULATION = Sim,

         // Namespaces of a simulation's own items.
         Attribute = Ext + 1,
         Equation,
         GroupMember,
      }
      #endregion


      #region Public Class properties
      public static readonly Char NamespaceDelimiter = ':';
      #endregion

      /// <summary>
      /// The namespace's name as keys write it ("Lib", "Sim", ...).
      /// </summary>
      public static string NameOf( KeyNamespace keyNamespace )
      {
         // Case labels match by value, so any alias lands on its short name's case:
         // NameOf(KeyNamespace.Model) is "Sim". Attribute, Equation and GroupMember have values of
         // their own and reach default. Any number outside the enum also reaches default and
         // prints as its digits.
         switch( keyNamespace )
         {
            case KeyNamespace.Filter: return nameof( KeyNamespace.Filter );
            case KeyNamespace.Lib: return nameof( KeyNamespace.Lib );
            case KeyNamespace.Role: return nameof( KeyNamespace.Role );
            case KeyNamespace.Sim: return nameof( KeyNamespace.Sim );
            case KeyNamespace.Uom: return nameof( KeyNamespace.Uom );
            case KeyNamespace.Comp: return nameof( KeyNamespace.Comp );
            case KeyNamespace.LongOperation: return nameof( KeyNamespace.LongOperation );
            case KeyNamespace.Ext: return nameof( KeyNamespace.Ext );
            default: return keyNamespace.ToString();
         }
      }
   }
}
