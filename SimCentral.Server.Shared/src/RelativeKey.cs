using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.Shared
{
   /// <summary>
   /// Mapping key for 2 side mapping
   /// Key {SimObject.PrimaryKey + RelativePath} -> CopySimObject
   ///     OR
   /// Key {SimObject.PrimaryKey + RelativePath} -> UpdateObject
   /// </summary>
   /// <remarks>
   /// Key {SimObject.PrimaryKey + RelativePath} -> CopySimObject
   ///     OR
   /// Key {SimObject.PrimaryKey + RelativePath} -> UpdateObject
   /// </remarks>
   public class RelativeKey
   {
      #region Public Class properties
      public static readonly string PrimaryKeyDelimiterString = ".";
      #endregion


      #region Private members
      private readonly ISimObject parent;
      private readonly string child;
      private string[] relativePaths;
      private ISimObject previousSimObject;
      #endregion

      /// <summary>
      /// Computed once in the constructor from the upper-cased full name, so equality between keys
      /// is case-insensitive.
      /// </summary>
      public int hashcode;


      #region Constructors
      public RelativeKey( ISimObject parent, params string[] tokens )
      {
         if( parent == null )
         {
            throw new ArgumentNullException( "parent"
               , "The parent key for this Primary Key must not be null."
            );
         }

         this.parent = parent;
         // Tokens are joined with '.', so ("a","b") gives "a.b" and SimObject later splits it back
         // into two steps.
         child = string.Join( PrimaryKeyDelimiterString, tokens );

         // Reads parent.OriginalSubmodelFullName at construction time; a later rename of the
         // parent does not change this hash.
         hashcode = OriginalFullName.ToUpper( CultureInfo.InvariantCulture ).GetHashCode();
      }
      #endregion


      #region Public members
      public string[] RelativePaths
      {
         get
         {
            return relativePaths;
         }
      }

      public string OriginalFullName
      {
         get
         {
            // For parent "Plant.Unit1" and child "Pump.Inlet" this gives "Plant.Unit1.Pump.Inlet".
            return parent.OriginalSubmodelFullName + "." + child;
         }
      }

      public NameKey NameKey
      {
         get
         {
            return new NameKey( parent.PrimaryKey.keyNamespace, OriginalFullName );
         }
      }

      /// <summary>
      /// Provide slightly nicer refactoring interface for SimObjects that can be added to the Primary Key Dictionary
      /// </summary>
      public ISimObject SimObject
      {
         get
         {
            // Useful diagnostic tracer
            if( previousSimObject != null )
            {
               // The cached object is reused only on an exact, case-sensitive name match; a
               // case-only difference forces a fresh lookup.
               bool isExactMatch = previousSimObject.OriginalFullName == OriginalFullName;

               // This is useful diagnostic code to leave behind permanently
               if( LogUtilities.DiagDumpStatistics.IsDiagnosticFlagsOn &&
                  previousSimObject.OriginalFullName.Equals( OriginalFullName, StringComparison.OrdinalIgnoreCase ) != isExactMatch
               )
               {
                  LogUtilities.LogInfo( "**** **** **** **** - Differ only by case '{0}', '{1}'", previousSimObject.OriginalFullName, OriginalFullName );
               }
               if( isExactMatch ) return previousSimObject;
            }

            // Split lazily and cached, since the child path never changes after construction.
            if( relativePaths == null )
            {
               relativePaths = RelativePath.Split( '.' );
            }

            ISimObject simObject = parent;
            bool goodStatus = true;
            // Walks one submodel name per step and stops at the first miss; simObject then holds
            // whatever the failed TryGet set, not the last good object.
            for( int i = 0; i < relativePaths.Length && goodStatus; ++i )
            {
               goodStatus = simObject.TryGetChildBySubmodelName( relativePaths[i], out simObject );
            }

            // The result, found or not, becomes the cached object used by the next call.
            MaintainBiDirectionalConnection( simObject );
            return simObject;
         }
      }

      /// <summary>
      /// Provide the constraint that does two way matching between this relativePathToObject AND associated SimObject
      /// </summary>
      /// <param name="foundSimObject"></param>
      private void MaintainBiDirectionalConnection( ISimObject foundSimObject )
      {
         // Skips the write when the same object is already cached.
         if( Equals( foundSimObject, previousSimObject ) ) return;
         previousSimObject = foundSimObject;
      }

      /// <summary>
      /// Provides the relative path that was used to add a child object based upon an original definition
      /// </summary>
      public string RelativePath
      {
         get
         {
            return child;
         }
      }

      /// <summary>
      /// Useful for registering SimObjects in a transaction version, where the structure has been cloned
      /// </summary>
      public ISimObject PreviousSimObject
      {
         get
         {
            return previousSimObject;
         }
         set
         {
            previousSimObject = value;
         }
      }

      /// <summary>
      /// Provide read only access to the parent in which this relative key was found
      /// </summary>
      public ISimObject Parent
      {
         get
         {
            return parent;
         }
      }

      /// <summary>
      /// Looks up by the full namespaced name in the parent's dictionary instead of walking the
      /// child path.
      /// </summary>
      public bool TryGetValue(
         out ISimObject simObject )
      {
         NameKey key = NameKey;
         return parent.PrimaryKeyDictionary.TryGetValueFromSubmodelName( key, out simObject );
      }
      #endregion


      #region Object Overrides
      public override string ToString()
      {
         return OriginalFullName;
      }

      public override bool Equals(
         object obj )
      {
         var that = obj as RelativeKey;
         if( that == null ) return false;
         return Equals( that );
      }

      public bool Equals(
         RelativeKey that )
      {
         if( that == null )
         {
            return false;
         }

         // Equality checks the hash first, then the upper-cased full names.
         return that.hashcode == hashcode &&
            string.Equals( that.OriginalFullName.ToUpper( CultureInfo.InvariantCulture ),
               OriginalFullName.ToUpper( CultureInfo.InvariantCulture ), StringComparison.Ordinal );
      }

      public override int GetHashCode()
      {
         return hashcode;
      }
      #endregion
   }
}
