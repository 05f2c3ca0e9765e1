using System;
using System.Collections.Generic;
using System.Diagnostics;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
   /// <summary>
   /// Holds a set of variable-type-to-unit entries plus the basis values for pressure and annual
   /// basis.
   /// </summary>
   [DebuggerDisplay("{" + nameof(Name) + "} Slate")]
   public class Slate : SimObject, ISlate
   {
      public Slate(ISimObject owner, string name)
         : this(owner, name, SimObject.ItemTypes.Slate)
      {
      }

      public string SlateType { get; set; }
      public string Category { get; set; }

      public DateTime CreatedDate { get; set; }

      private readonly Dictionary<string, string> variableTypes = new Dictionary<string, string>();

      /// <summary>
      /// The setter copies the entries into the existing dictionary rather than replacing it, so
      /// references to the getter result stay live. Assigning null throws, and duplicate keys
      /// cannot occur because the source is a dictionary.
      /// </summary>
      public Dictionary<string, string> VariableTypes
      {
         get => variableTypes;
         set
         {
            variableTypes.Clear();

            foreach (var variable in value)
            {
               variableTypes.Add(variable.Key, variable.Value);
            }

         }
      }

      public double PBasisValue { get; set; }
      
      public string PBasisDisplayUnit { get; set; }

      public double AnnualBasisValue { get; set; }

      /// <summary>
      /// Creates a slate of the given item type
      /// </summary>
      /// <param name="owner"></param>
      /// <param name="name"></param>
      /// <param name="itemType"></param>
      public Slate(ISimObject owner, string name, ItemTypes itemType) 
         : base(owner, name, itemType)
      {
         InitializeMembers();
      }

      /// <summary>
      /// Makes a copy of another Slate
      /// </summary>
      /// <param name="owner"></param>
      /// <param name="name"></param>
      /// <param name="source"></param>
      /// <param name="itemType"></param>
      public Slate(ISimObject owner, string name, Slate source, ItemTypes itemType)
         : this(owner, name, itemType)
      {
         // The name comes from the name argument; the other members are taken from the source.
         Name = name;
         SlateType = source.SlateType;
         Category = source.Category;
         VariableTypes = source.VariableTypes;
         Description = source.Description;
         PBasisDisplayUnit = source.PBasisDisplayUnit;
         PBasisValue = source.PBasisValue;
         AnnualBasisValue = source.AnnualBasisValue;
      }
     
      /// <summary>
      /// Initialize the class members
      /// </summary>
      private void InitializeMembers()
      {
         // The defaults come from the system Pressure variable type, in its internal unit.
         PBasisDisplayUnit = SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit;

         PBasisValue = (double)SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value;
         AnnualBasisValue = SystemVariableTypes.AnnualBasisDefaultValue;
         CreatedDate = DateTime.UtcNow;
      }

      /// <summary>
      /// Adds or updates a variable type to the slate
      /// </summary>
      /// <param name="name"></param>
      /// <param name="unit"></param>
      public void SetVariable(string name, string unit)
      {
         // A null unit throws, but a blank name is ignored without adding an entry.
         unit.ThrowIfNullArgument(nameof(unit), "");

         if (string.IsNullOrWhiteSpace(name))
         {
            return;
         }

         variableTypes[name] = unit;
      }

      /// <summary>
      /// Creates a copy of the slate Object
      /// </summary>
      /// <param name="parent"></param>
      /// <param name="newName"></param>
      /// <returns></returns>
      public override ISimObject CopyItem(ISimObject parent, string newName)
      {
         // The copy carries the new name, the given parent as owner, and the members of this slate.
         return new Slate(parent, newName, this, SimObject.ItemTypes.Slate);
      }

      /// <summary>
      /// Accepts visitors
      /// </summary>
      /// <param name="visitor"></param>
      public override void Accept(ISimObjectBaseVisitor visitor)
      {
         base.Accept(visitor);
         // A visitor that is not an ISimObjectVisitor reaches VisitSlate as null and throws there.
         VisitSlate(visitor as ISimObjectVisitor);
      }

      /// <summary>
      /// Lets the visitor visit this slate
      /// </summary>
      /// <param name="visitor"></param>
      public void VisitSlate(ISimObjectVisitor visitor)
      {
         visitor.VisitSlate(this);
      }

      public override void PreDelete()
      {
         base.PreDelete();
         variableTypes.Clear();
      }
   }
}
