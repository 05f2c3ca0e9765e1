/*
 * Holds one element of a variable instance (a scalar, one 1-based vector slot, or one named
 * component entry) and ties it to a solver variable created through the solution engine factory.
 * Reading Value gives either the stored number or a default while the element tracks its default.
 * The user setter, solver writes, snapshot restores and file loads each update the stored value,
 * the set-by-user flag and the solved status in their own way, then check the range. Fixed/free
 * state is kept per simulation mode as an XOR override on the merged declaration, alongside a
 * spec-set number per mode. Errors live in a LeafErrorState and child error changes go up to the
 * owner's VariableState; the Test methods let condition expressions compare this value.
 */
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.Factory;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
   /// <summary>
   /// One element of a variable instance. It keeps its own value, default, per-mode fixed/free
   /// overrides and spec sets, and reads min, max, declaration and simulation context from the
   /// owner.
   /// </summary>
   [DebuggerDisplay( "{Owner.Name}[{Index},{ComponentName}] IsSpecified:{IsSpecified} Value:{Value} VariableData" )]
   public class VariableData : IErrorReport, ISolnVariableData, IVariableData, ISimObjectInConditionExpressions, ISpecSet, IVariableDataInternal
   {
      /// <summary>
      /// The variable instance this element belongs to. Every constructor assigns it before
      /// anything reads Owner, because min, max, default, variable state and top object all come
      /// from it.
      /// </summary>
      private readonly IVariableInstance owner;
      private ArraySupportVectorType varVectorType;

      /// <summary>
      /// Raw stored value. Value ignores it while IsTrackingDefault is true, and CheckValueRange
      /// may clamp it for a free variable.
      /// </summary>
      public double value;

      /// <summary>
      /// Scalar element that uses the shared solution engine factory.
      /// </summary>
      public VariableData( IVariableInstance owner ) : this( owner, SolutionEngineFactory.Instance )
      {
      }

      /// <summary>
      /// Solver-side counterpart, created in every constructor by CreateSolnVariable. PreDelete can
      /// set it back to null; Name and FlattenName check for null.
      /// </summary>
      private ISolnVariable solverVariable;
      /// <summary>
      /// New elements start by reading their default rather than the raw field.
      /// </summary>
      private bool isTrackingDefault = true;

      private readonly LeafErrorState errorState;
      private readonly ISolutionEngineFactory solutionEngineFactory;
      /// <summary>
      /// Default copied at construction. GetDefaultValueInTrack returns it only while the owner's
      /// dimension is valid.
      /// </summary>
      private double defaultValue;

      /// <summary>
      /// Indexed by (int)SimulationMode. True means the effective fixed/free state is the opposite
      /// of the merged declaration for that mode. For example, a declaration of true with an
      /// override of true gives IsSpecified = true ^ true = false, a free variable.
      /// </summary>
      private readonly bool[] isSpecifiedOverridden = new bool[3];
      /// <summary>
      /// Spec-set number per mode, where -1 means none; SetSpecification fills only the current
      /// mode's slot.
      /// </summary>
      private readonly int[] specSets = new[] { -1, -1, -1 };

      /// <summary>
      /// Raw field that skips default tracking; the copy constructor reads it through
      /// IVariableDataInternal so it copies the stored number, not the default.
      /// </summary>
      public double ValueInternal => value;

      public double DefaultValueInternal => defaultValue;

      /// <summary>
      /// Scalar constructor. errorState comes first because CheckValueRange and the IsSpecified
      /// setter reached through SetSpecification report into it. Index, vector type and owner must
      /// be set before CreateSolnVariable, which builds the solver name from FlattenName. Of the
      /// constructors shown, only this one calls CheckValueRange during construction.
      /// </summary>
      public VariableData( IVariableInstance owner, ISolutionEngineFactory solutionEngineFactory )
      {
         errorState = new LeafErrorState( this );
         this.solutionEngineFactory = solutionEngineFactory;
         VarDataVectorType = ArraySupportVectorType.Scalar;
         this.owner = owner;
         Index = 0;
         defaultValue = owner.DefaultValue;
         // Reads Owner.TopObject, so owner has to be assigned first.
         SetSolveOnSufficiency();
         IsSetByUser = false;
         HistoryUniqueId = owner.GetNextObjectCount();
         IsTrackingDefault = true;
         CheckValueRange();
         // Must come before SetSpecification, whose IsSpecified setter writes
         // solverVariable.Fixed.
         CreateSolnVariable( owner );
         SetSpecification();
      }

      /// <summary>
      /// Passes a solver-reported error state straight to this element's error state.
      /// </summary>
      public void SetError( SolutionEngineErrorState solutionEngineError )
      {
         errorState.SetError( solutionEngineError );
      }

      /// <summary>
      /// Builds the solver variable from the flattened name, the current raw value and the owner's
      /// range, with this element as back-reference. If the new solver variable has no NotifyStatus
      /// callback, it takes the one from sourceOwner's solver variable. PrimaryKey comes from
      /// sourceOwner, which in the copy constructor is the source's owner, not this owner.
      /// </summary>
      private void CreateSolnVariable( IVariableInstance sourceOwner )
      {
         solverVariable = solutionEngineFactory.GetSolnVariable( FlattenName, value, owner.MinValue, owner.MaxValue, this );
         if ( sourceOwner.SolverVariable != null && solverVariable.NotifyStatus == null )
         {
            solverVariable.NotifyStatus = sourceOwner.SolverVariable.NotifyStatus;
         }
         solverVariable.PrimaryKey = sourceOwner.PrimaryKey.FullName;
      }

      /// <summary>
      /// Vector element. ComponentName holds the 1-based position as text, so index 0 gives "1".
      /// </summary>
      public VariableData( IVariableInstance owner, int index )
      {
         errorState = new LeafErrorState( this );
         solutionEngineFactory = SolutionEngineFactory.Instance;
         VarDataVectorType = ArraySupportVectorType.Vector;
         this.owner = owner;
         Index = index;
         ComponentName = ( index + 1 ).ToString( CultureInfo.InvariantCulture );
         defaultValue = owner.DefaultValue;
         SetSolveOnSufficiency();
         IsSetByUser = false;
         HistoryUniqueId = owner.GetNextObjectCount();
         IsTrackingDefault = true;
         CreateSolnVariable( owner );
         SetSpecification();
      }

      /// <summary>
      /// Component element. Index is -1 and the component name supplies the bracket text in
      /// FlattenName and the load keys.
      /// </summary>
      public VariableData( IVariableInstance owner, string componentLibName, string componentName )
      {
         errorState = new LeafErrorState( this );
         solutionEngineFactory = SolutionEngineFactory.Instance;
         this.owner = owner;
         VarDataVectorType = ArraySupportVectorType.Matrix;
         ComponentName = componentName;
         ComponentLibName = componentLibName; //(StreamComposition only)
         Index = -1;
         SetSolveOnSufficiency();
         IsSetByUser = false;
         HistoryUniqueId = owner.GetNextObjectCount();
         defaultValue = owner.DefaultValue;
         IsTrackingDefault = true;
         CreateSolnVariable( owner );
         SetSpecification();
      }

      /// <summary>
      /// Assigning the declaration's own value through the IsSpecified setter makes the override
      /// value ^ declaration = false for the current mode. The same call pushes Fixed to the
      /// solver, refreshes solved status, validates input and bumps Owner.Revision. Only the
      /// current mode's spec set is copied from the variable state; other modes stay -1.
      /// </summary>
      private void SetSpecification()
      {
         var mode = (int)owner.VariableState.GetCurrentSimulationMode();
         IsSpecified = owner.VariableState.MergedDeclaration.IsSpecified[mode];
         specSets[mode] = owner.VariableState.SpecSet;
      }

      /// <summary>
      /// Copy constructor. The fixed/free overrides are rebuilt against this owner's declaration,
      /// so the effective state per mode matches the source even if the two declarations differ.
      /// The source must have a solver variable, because its Precision and SolvedStatus are read
      /// below.
      /// </summary>
      public VariableData( IVariableInstance owner, IVariableData source )
      {
         errorState = new LeafErrorState( this );
         solutionEngineFactory = SolutionEngineFactory.Instance;
         this.owner = owner;
         CopyFixedFreeStatus( source );
         CopySpecSetStatus( source );
         VarDataVectorType = source.VarDataVectorType;
         Index = source.Index;
         IsSetByUser = source.IsSetByUser;
         ComponentName = source.ComponentName;
         ComponentLibName = source.ComponentLibName;
         // Copies the raw field rather than Value, so a source that tracks its default keeps its
         // own stored number, and IsTrackingDefault is copied separately.
         value = ( (IVariableDataInternal)source ).ValueInternal;
         SetSolveOnSufficiency();
         defaultValue = ( (IVariableDataInternal)source ).DefaultValueInternal;
         HistoryUniqueId = owner.GetNextObjectCount();
         IsTrackingDefault = source.IsTrackingDefault;

         CreateSolnVariable( source.Owner );
         solverVariable.VarTypeAttribute = source.VarTypeAttribute;
         solverVariable.Fixed = IsSpecified;
         solverVariable.Precision = source.SolverVariable.Precision;

         solverVariable.SolvedStatus = source.SolverVariable.SolvedStatus;
      }

      /// <summary>
      /// Copies the source's effective fixed/free state in each of the three named modes.
      /// </summary>
      private void CopyFixedFreeStatus( IVariableData source )
      {
         SetIsSpecifiedInMode( SimulationMode.Process, source.IsSpecifiedInMode( SimulationMode.Process ) );
         SetIsSpecifiedInMode( SimulationMode.FluidFlow, source.IsSpecifiedInMode( SimulationMode.FluidFlow ) );
         SetIsSpecifiedInMode( SimulationMode.Dynamics, source.IsSpecifiedInMode( SimulationMode.Dynamics ) );
      }

      /// <summary>
      /// Each SimulationMode value is cast to an index into the spec-set array, so every enum value
      /// has to fit within its three slots.
      /// </summary>
      private void CopySpecSetStatus( IVariableData source )
      {
         foreach ( SimulationMode mode in Enum.GetValues( typeof( SimulationMode ) ) )
         {
            SetSpecSetInMode( mode, ( (ISpecSet)source ).GetSpecSetInMode( mode ) );
         }
      }

      public IVariableInstance Owner => owner;

      public int Index { get; set; }

      /// <summary>
      /// Replacing an existing solver variable marks this element IsObsolete; the first assignment
      /// from null does not.
      /// </summary>
      public ISolnVariable SolverVariable
      {
         get => solverVariable;
         set
         {
            if ( solverVariable != null )
            {
               errorState.SetError( SolutionEngineErrorState.IsObsolete );
            }

            solverVariable = value;
         }
      }

      public ISimObject ParentOwner => Owner.Owner;

      public bool IsModifiedWhenSolveSufficiencyModeOff { get; set; }

      /// <summary>
      /// A fixed variable that has a solver variable always reports Solved.
      /// </summary>
      private void UpdateSolvedStatus()
      {
         if ( SolverVariable != null && IsSpecified && SolvedStatus != SolvedStatusReason.Solved )
         {
            SolvedStatus = SolvedStatusReason.Solved;
         }
      }

      /// <summary>
      /// True when the solver reports that this variable could be fixed or could be freed.
      /// </summary>
      public bool IsSpecificationWrong => Fixable || Freeable;

      public SolvedStatusReason SolvedStatus
      {
         // Reads NotUsedInSolution when there is no solver variable; the setter is ignored in that
         // case.
         get => SolverVariable?.SolvedStatus ?? SolvedStatusReason.NotUsedInSolution;
         set
         {
            if ( SolverVariable != null )
            {
               SolverVariable.SolvedStatus = value;
            }
         }
      }

      public bool Fixable => solverVariable?.Fixable == true;
      public bool Freeable => solverVariable?.Freeable == true;

      /// <summary>
      /// Re-entrancy guard for the Value setter. A nested assignment made while the setter is still
      /// running returns at once and is dropped.
      /// </summary>
      private bool settingValue;

      private bool isSetByUser;

      public double Value
      {
         get
         {
            if ( !IsTrackingDefault )
            {
               return value;
            }

            // While tracking the default, the raw field is not consulted.
            return GetDefaultValueInTrack();
         }
         set
         {
            if ( settingValue )
            {
               return;
            }

            // NaN is logged and rejected, leaving everything unchanged; infinities are not
            // filtered here.
            if ( double.IsNaN( value ) )
            {
               LogUtilities.WriteLine( "Variable {0} value should be set to a number. Value set failed".FormatWith( FlattenName ) );
               return;
            }

            settingValue = true;
            // A fixed variable's value counts as user input. A value entered for a fixed variable
            // also clears an InfeasiblePath status back to Solved.
            if ( IsSpecified )
            {
               IsSetByUser = true;
               if ( SolvedStatus == SolvedStatusReason.InfeasiblePath )
               {
                  SolvedStatus = SolvedStatusReason.Solved;
               }

               VariableLoadMethods.ResetDerivativeFlag( Owner );
            }
            else if ( value.ValuesDiffer( this.value ) )
            {
               // A free variable whose value really changes is no longer user-set. The comparison
               // is against the raw field, even while the default is being tracked.
               IsSetByUser = false;
               // SolverVariable is read without a null check on this path.
               if ( !owner.VariableState.IsDynamicState() && SolverVariable.SolvedStatus != SolvedStatusReason.ObjectIsNotEnabled )
               {
                  // A move state in a dynamics simulation
                  SolvedStatus = SolvedStatusReason.InfeasiblePath;
               }
            }

            // Storing the value and stopping default tracking makes later reads return this
            // number.
            this.value = value;
            IsTrackingDefault = false;

            // For a free variable this can clamp the new value. With min 0 and max 100, setting
            // 150 stores 100.
            CheckValueRange();
            Owner.SetNeedsSolveAnalyzeForTopObject();
            VariableLoadMethods.SetIsModifiedWhenSolveSufficiencyModeOff( this );
            settingValue = false;
         }
      }

      /// <summary>
      /// Solver write-back. Unlike the Value setter, it has no NaN check, no range check and no
      /// re-entrancy guard. A change clears IsSetByUser and bumps the owner revision only when the
      /// simulation is not running dynamics.
      /// </summary>
      public void SolverSetValue( double newValue )
      {
         bool valuesDiffer = newValue.ValuesDiffer( value );
         value = newValue;

         if ( valuesDiffer )
         {
            IsSetByUser = false;
            if ( owner.TopObject is Simulation sim && ( !sim.IsDynamicsRunning ) )
            {
               // Outside a simulation run, so need to mark as updated.
               //
               // Although this is done in the Value setter (for an analogous situation), we don't want to
               // use that here because of the erroneous implication that value *must* have been changed by
               // the user (in which case IsSetByUser must also be true).
               owner.UpdateRevision();
            }
         }

         IsTrackingDefault = false;
      }

      /// <summary>
      /// Sends the current reading back through the setter. A tracked default becomes an explicit
      /// value, and a fixed variable becomes user-set.
      /// </summary>
      public void AcceptCurrentValue()
      {
         Value = Value;
      }

      /// <summary>
      /// Restores state from a snapshot by writing the private fields directly. This skips the
      /// IsSetByUser and IsTrackingDefault setters, so they neither validate input nor bump the
      /// revision; one UpdateRevision runs at the end instead. NaN leaves everything unchanged.
      /// </summary>
      public void SnapshotSetValue( double newValue, bool isSetByUser, bool isTrackingDefault, bool setVariableStale )
      {
         if ( double.IsNaN( newValue ) )
         {
            return;
         }

         value = newValue;
         this.isTrackingDefault = isTrackingDefault;
         this.isSetByUser = isSetByUser;
         // When marking stale, a free variable outside Dynamics becomes InfeasiblePath and
         // anything else becomes Solved. Disabled objects are left alone.
         if ( setVariableStale && SolvedStatus != SolvedStatusReason.ObjectIsNotEnabled )
         {
            //comes back from stopping state
            if ( !IsSpecified && owner.VariableState.GetCurrentSimulationMode() != SimulationMode.Dynamics )
            {
               SolvedStatus = SolvedStatusReason.InfeasiblePath;
            }
            else
            {
               SolvedStatus = SolvedStatusReason.Solved;
            }
         }

         CheckValueRange();
         owner.UpdateRevision();
      }

      /// <summary>
      /// Uses the owner's current default while its dimension is invalid.
      /// </summary>
      private double GetDefaultValueInTrack()
      {
         if ( owner.IsValidDimension )
         {
            return defaultValue;
         }

         return owner.DefaultValue; //update it.
      }


      /// <summary>
      /// Min and max belong to the owner, so every element of one variable instance shares them.
      /// </summary>
      public double MinValue { get => owner.MinValue; set => owner.MinValue = value; }

      public double MaxValue { get => owner.MaxValue; set => owner.MaxValue = value; }

      /// <summary>
      /// Runs the Value setter and then overrides the set-by-user flag the setter chose. For
      /// example, a fixed variable becomes user-set inside the setter and ends up false here if
      /// isSetByUser is false. simulationMode is not read.
      /// </summary>
      public void UpdateValue( double newValue, bool isSetByUser, SimulationMode simulationMode )
      {
         Value = newValue;
         IsSetByUser = isSetByUser;
      }

      /// <summary>
      /// Returns to the default. The raw field is kept but no longer read by Value.
      /// </summary>
      public void ClearValue()
      {
         IsTrackingDefault = true;
         IsSetByUser = false;
         CheckValueRange();
         Owner.SetNeedsSolveAnalyzeForTopObject();
         VariableLoadMethods.SetIsModifiedWhenSolveSufficiencyModeOff( this );
      }

      /// <summary>
      ///    Check if the variable instance value is out of range
      /// </summary>
      public void CheckValueRange()
      {
         // The test reads Value, which may be the default, while the clamp compares and writes the
         // raw field. A fixed variable keeps its out-of-range value and gets the input
         // out-of-range error; a free variable is pulled to the nearer bound and the error is
         // cleared.
         if ( IsValueOutOfRange() )
         {
            if ( IsSpecified )
            {
               errorState.SetInputOutOfRangeError( true );
            }
            else
            {
               value = value < owner.MinValue ? owner.MinValue : owner.MaxValue;
               errorState.SetInputOutOfRangeError( false );
            }
         }
         else
         {
            errorState.SetInputOutOfRangeError( false );
         }
      }

      /// <summary>
      /// Passes straight through to the solver variable.
      /// </summary>
      public SolverVariableType VarTypeAttribute
      {
         get => solverVariable.VarTypeAttribute;
         set => solverVariable.VarTypeAttribute = value;
      }

      public string Name
      {
         get
         {
            if ( solverVariable == null )
            {
               return string.Empty;
            }

            return solverVariable.Name;
         }
      }

      /// <summary>
      /// Owner's flattened name plus a bracket suffix. With owner name "U.T", a vector element at
      /// Index 2 gives "U.T[3]", and a component element named "A" gives "U.T[A]". Special falls to
      /// the default here, unlike in FlattenNameBasedOn.
      /// </summary>
      public string FlattenName
      {
         get
         {
            if ( owner == null )
            {
               if ( solverVariable == null )
               {
                  return string.Empty;
               }

               return solverVariable.Name;
            }

            string flatten = Owner.FlattenName(); //need to do recursive
            switch ( VarDataVectorType )
            {
               case ArraySupportVectorType.Vector:
                  return string.Join( string.Empty, flatten, "[", (Index + 1).ToString( CultureInfo.InvariantCulture ), "]" );
               case ArraySupportVectorType.Matrix:
                  if ( !string.IsNullOrEmpty( ComponentName ) )
                  {
                     return string.Join( string.Empty, flatten, "[", ComponentName, "]" );
                  }
                  else
                  {
                     return flatten;
                  }
               default:
                  return flatten;
            }
         }
      }

      /// <summary>
      /// Same naming as FlattenName, but built on another instance's flattened name. A null
      /// instance falls back to the solver variable's name.
      /// </summary>
      public string FlattenNameBasedOn( IVariableInstance ownerVariableInstance )
      {
         if ( ownerVariableInstance == null )
         {
            if ( solverVariable == null )
            {
               return string.Empty;
            }

            return solverVariable.Name;
         }

         return FlattenNameBasedOn( ownerVariableInstance.FlattenName() );
      }

      /// <summary>
      /// Here Special takes a bracketed component name, just like Matrix.
      /// </summary>
      public string FlattenNameBasedOn( string ownerVariableInstanceName )
      {
         switch ( VarDataVectorType )
         {
            case ArraySupportVectorType.Vector:
               return string.Join( string.Empty, ownerVariableInstanceName, "[", ( Index + 1 ).ToString( CultureInfo.InvariantCulture ), "]" );
            case ArraySupportVectorType.Matrix:
            case ArraySupportVectorType.Special:
               if ( !string.IsNullOrEmpty( ComponentName ) )
               {
                  return string.Join( string.Empty, ownerVariableInstanceName, "[", ComponentName, "]" );
               }
               else
               {
                  return ownerVariableInstanceName;
               }
            default:
               return ownerVariableInstanceName;
         }
      }

      /// <summary>
      /// Vector elements match a 1-based varIndex. Component elements compare ComponentName.Length
      /// characters of varName from idx, ignoring case, so a longer name that starts with the
      /// component name also matches. idx of -1 matches an element with no component name, and the
      /// only match for a scalar.
      /// </summary>
      public bool MatchIndex( string varName, int varIndex, int idx )
      {
         switch ( VarDataVectorType )
         {
            case ArraySupportVectorType.Vector:
               return Index + 1 == varIndex;
            case ArraySupportVectorType.Matrix:
            case ArraySupportVectorType.Special:
               if ( idx == -1 && string.IsNullOrEmpty( ComponentName ) )
               {
                  return true;
               }

               return string.Compare( ComponentName, 0, varName, idx, ComponentName.Length, StringComparison.OrdinalIgnoreCase ) == 0;
            default:
               return idx == -1;
         }
      }

      /// <summary>
      /// A range of 0 to 0 means no range is defined, so nothing counts as out of range.
      /// </summary>
      private bool IsValueOutOfRange()
      {
         if ( owner.MinValue == 0 && owner.MaxValue == 0 )
         {
            return false;
         }

         return MathUtilities.IsOutOfRange( Value, owner.MinValue, owner.MaxValue );
      }

      /// <summary>
      /// Only a real change revalidates the input error and bumps the owner revision.
      /// </summary>
      public bool IsSetByUser
      {
         get => isSetByUser;
         set
         {
            if ( isSetByUser != value )
            {
               isSetByUser = value;
               ValidateInputError();

               Owner.UpdateRevision();
            }
         }
      }

      /// <summary>
      /// A declaration that requires a change flags an input error while the variable is fixed but
      /// not yet set by the user.
      /// </summary>
      public void ValidateInputError()
      {
         if ( owner.VariableState.MergedDeclaration.IsChangeRequired && IsSpecified && !IsSetByUser )
         {
            errorState.SetInputError( true );
         }
         else
         {
            errorState.SetInputError( false );
         }
      }


      /// <summary>
      ///    Used for input parser save,export etc...
      ///    if Using Value, need to set IsTrackingDefault to false
      /// </summary>
      public bool UsingValue { get => !IsTrackingDefault; set => IsTrackingDefault = !value; }

      /// <summary>
      /// A real change bumps the revision only when the top object is a Simulation that is not
      /// running dynamics.
      /// </summary>
      public bool IsTrackingDefault
      {
         get => isTrackingDefault;
         set
         {
            if ( isTrackingDefault != value )
            {
               isTrackingDefault = value;

               if ( owner.TopObject is Simulation sim && ( !sim.IsDynamicsRunning ) )
               {
                  Owner.UpdateRevision();
               }
            }
         }
      }

      public string ComponentName { get; set; }
      public string ComponentLibName { get; set; }

      public ArraySupportVectorType VarDataVectorType
      {
         get => varVectorType;
         set => varVectorType = value;
      }

      /// <summary>
      /// Re-syncs the solver name after the owner or an index changes; same effect as
      /// ProcessRename.
      /// </summary>
      public void UpdateSolverVariableName()
      {
         solverVariable.Name = FlattenName;
      }


      /// <summary>
      /// Keys are suffixed with the owner's index form: a 1-based position for vectors, the
      /// component name for Matrix and Special, and "1" otherwise. A vector element at Index 0
      /// reads "IsSetByUser[1]", "Fixed[1]" and "Value[1]". IsSetByUser and Fixed are applied
      /// before Value because the Value setter and GetFluidComposition branch on them. Returns how
      /// many keys were applied, 0 to 3.
      /// </summary>
      public int LoadFrom( ItemMsg item )
      {
         int count = 0;

         string currentIndexForLoad;
         switch ( owner.VariableVectorType )
         {
            case ArraySupportVectorType.Vector:
               currentIndexForLoad = ( Index + 1 ).ToString( CultureInfo.InvariantCulture );
               break;
            case ArraySupportVectorType.Matrix:
            case ArraySupportVectorType.Special:
               currentIndexForLoad = ComponentName;
               break;
            default:
               currentIndexForLoad = "1";
               break;
         }

         bool isSetByUser;
         bool isFixed;
         if ( item.Bools != null )
         {
            if ( item.Bools.TryGetValue( "IsSetByUser[{0}]".FormatWith( currentIndexForLoad ), out isSetByUser ) )
            {
               IsSetByUser = isSetByUser;
               count++;
            }

            if ( item.Bools.TryGetValue( "Fixed[{0}]".FormatWith( currentIndexForLoad ), out isFixed ) )
            {
               LoadBooleanForFixed( this, isFixed );
               count++;
            }
         }

         double value;
         if ( item.Doubles != null && item.Doubles.TryGetValue( "Value[{0}]".FormatWith( currentIndexForLoad ), out value ) )
         {
            // For a component element not set by the user, the loaded number may be replaced by
            // the current fluid composition.
            this.Value = GetFluidComposition( value );
            count++;
            VariableElementSetIsModifiedWhenSolveSufficiencyOff();
         }

         return count;
      }


      /// <summary>
      ///    When load slb or slx, after load, we check if it is 'initial simulation'. If it is, we need
      ///    to tell sufficiency to 'not solve'. But we need to do that on the 'rendering' time.
      ///    (SufficiencyStatusStateManager: RenderingState, or it will be a compiling time)
      /// </summary>
      private void VariableElementSetIsModifiedWhenSolveSufficiencyOff()
      {
         // Only variables whose key is in the simulation namespace are flagged.
         if ( Owner.PrimaryKey.InSimulationNamespace )
         {
            VariableLoadMethods.SetIsModifiedWhenSolveSufficiencyModeOff( this );
         }
      }


      /// <summary>
      /// Only ever sets the flag to true; if the condition fails, the property keeps its current
      /// value.
      /// </summary>
      private void SetSolveOnSufficiency()
      {
         // Marks the element as modified when solve-on-sufficiency is disabled outside Dynamics
         // mode.
         if ( Owner.TopObject is Simulation sim && sim.CurrentSimulationMode != SimulationMode.Dynamics &&
              sim.IsSolveOnSufficiencyDisabled )
         {
            IsModifiedWhenSolveSufficiencyModeOff = true;
         }
      }

      public void ProcessRename()
      {
         solverVariable.Name = FlattenName;
      }

      /// <summary>
      /// Fixed/free and the input rules depend on the current mode, so both checks are re-run after
      /// a mode change.
      /// </summary>
      public void UpdateMode( SimulationMode mode )
      {
         ValidateInputError();
         CheckValueRange();
         // Outside Dynamics mode, a free variable is marked InfeasiblePath after a mode switch.
         if ( !IsSpecified && mode != SimulationMode.Dynamics )
         {
            solverVariable.SolvedStatus = SolvedStatusReason.InfeasiblePath;
         }
      }

      /// <summary>
      /// Static so loaders can apply a loaded Fixed flag to any IVariableData. It changes the
      /// current mode's override, stops integration on the top object and notifies the main
      /// flowsheet's spec-set manager. The top object must be an ISimulation, or the cast throws.
      /// </summary>
      public static void LoadBooleanForFixed( IVariableData variableData, bool value )
      {
         variableData.IsSpecified = value;
         variableData.Owner.StopIntegratingTopObject();

         //simulation load needs flowsheet defined first
         ( (ISimulation)variableData.Owner.TopObject ).MainFlowsheet.GetSpecSetManager()
            .SpecChange( (ISpecSet)variableData, variableData.ComponentName );
      }

      /// <summary>
      /// The solver variable is dropped only when the top object is a Simulation that is not
      /// running dynamics; after that SolvedStatus reads NotUsedInSolution.
      /// </summary>
      public void PreDelete()
      {
         if ( solverVariable != null && Owner.TopObject is Simulation sim && !sim.IsDynamicsRunning )
         {
            solverVariable = null;
         }
      }

      /// <summary>
      /// Returns currentValue unchanged unless this is a component element not set by the user, the
      /// owner's dimension is valid and the current fluid type has a component with this name.
      /// </summary>
      public double GetFluidComposition( double currentValue )
      {
         if ( VarDataVectorType == ArraySupportVectorType.Matrix && !IsSetByUser && owner.IsValidDimension )
         {
            var fluidType = owner.CurrentFluidType;
            if ( fluidType != null && fluidType.FluidComponentDictionary.TryGetSimObject( ComponentName, out IFluidComponent fluidComp ) )
            {
               currentValue = fluidComp.Composition;
            }
         }

         return currentValue;
      }

      /// <summary>
      /// Override flag for the current simulation mode only.
      /// </summary>
      public bool IsSpecifiedOverridden => isSpecifiedOverridden[(int)owner.VariableState.GetCurrentSimulationMode()];

      public bool IsSpecified
      {
         get
         {
            int mode = (int)owner.VariableState.GetCurrentSimulationMode();
            // Declaration XOR override: false^false is false, true^false is true, false^true is
            // true, true^true is false.
            return owner.VariableState.MergedDeclaration.IsSpecified[mode]
                   ^ isSpecifiedOverridden[mode];
         }
         set
         {
            // Must run before the override changes, because it compares the old IsSpecified with
            // the new value.
            SaveSpecChangeData( value );

            int mode = (int)owner.VariableState.GetCurrentSimulationMode();
            // Stores the override that makes the effective state equal value. A declaration of
            // false with value true gives an override of true.
            isSpecifiedOverridden[mode] = value ^ owner.VariableState.MergedDeclaration.IsSpecified[mode];

            SetIsSpecifiedAndUpdateSolnVariable( value, true );

            // Here solnVariable.Fixed == value
            Owner.Revision++;
         }
      }

      /// <summary>
      /// Spec set for the current simulation mode; setting it bumps the owner revision.
      /// </summary>
      public int SpecSet
      {
         get
         {
            int mode = (int)owner.VariableState.GetCurrentSimulationMode();
            return specSets[mode];
         }
         set
         {
            int mode = (int)owner.VariableState.GetCurrentSimulationMode();
            specSets[mode] = value;
            Owner.Revision++;
         }
      }

      /// <summary>
      /// Only an overridden fixed/free state keeps a spec set, and it is also passed to the owner
      /// as ISpecSet. Otherwise the slot resets to -1. Disabled objects are untouched.
      /// </summary>
      public void UpdateSpecSet( int specSetName )
      {
         if ( SolvedStatus != SolvedStatusReason.ObjectIsNotEnabled )
         {
            if ( IsSpecifiedOverridden )
            {
               SpecSet = specSetName;
               ( (ISpecSet)owner ).UpdateSpecSet( specSetName );
            }
            else
            {
               SpecSet = -1;
            }
         }
      }

      /// <summary>
      /// Records solver diagnostics only for a real change in a Simulation with analyzer results.
      /// Degrees of freedom are under- plus over-specifications, so 2 under and 1 over gives 3.
      /// </summary>
      private void SaveSpecChangeData( bool newValue )
      {
         using ( LogUtilities.DiagSolver.RunStopwatch( 43 ) )
         {
            if ( IsSpecified == newValue ) //No need to save when no 'real' value change
            {
               return;
            }

            if ( !( owner.TopObject is Simulation sim ) )
            {
               return;
            }

            if ( sim.SolnSimulation.AnalyzerResults == null )
            {
               return;
            }

            int systemNetliDof = sim.MainFlowsheet.NumberOfUnderSpecifications +
                                 sim.MainFlowsheet.NumberOfOverSpecifications;
            int solvableModelCount = sim.SolnSimulation.AnalyzerResults.Solvable?.Count ?? 0;
            sim.SolnSimulation.SetSpecChangeData( DebugName, systemNetliDof, sim.IsSolved, solvableModelCount );
         }
      }

      /// <summary>
      /// Pushes Fixed to the solver variable, optionally refreshes solved status, then requests a
      /// new analysis and re-runs the input and range checks for the new state.
      /// </summary>
      private void SetIsSpecifiedAndUpdateSolnVariable( bool isSpecified, bool isUpdateSolveStatusNeeded )
      {
         solverVariable.Fixed = isSpecified;
         if ( isUpdateSolveStatusNeeded )
         {
            UpdateSolvedStatus();
         }

         Owner.SetNeedsSolveAnalyzeForTopObject( true, true );

         ValidateInputError();

         CheckValueRange();
      }

      /// <summary>
      /// Queues (Name, isSpecified) only when the analyzer already knows this variable by Name and
      /// recorded a different Fixed/Free status.
      /// </summary>
      public void ManageVariablesWithSpecChange( bool isSpecified )
      {
         if ( !( Owner.TopObject is Simulation sim ) )
         {
            return;
         }

         if ( sim.SolnSimulation?.Analyzable == null )
         {
            return;
         }

         if ( !sim.SolnSimulation.Analyzable.VariableNameToIndex.TryGetValue( Name, out int varId ) )
         {
            return;
         }

         if ( sim.SolnSimulation.Analyzable.AllVariablesStatus[varId] !=
              ( isSpecified ? VariableStatus.Fixed : VariableStatus.Free ) )
         {
            sim.SolnSimulation.VariablesWithSpecChange.Add( ( Name, isSpecified ) );
         }
      }

      public string DebugName => Name;

      public IErrorState ErrorState => errorState;

      public bool HasInputOutOfRangeError => errorState.HasInputOutOfRangeError;

      public IErrorReport ErrorStateOwner => Owner.VariableState;


      /// <summary>
      /// The setter always stores the field, but the getter may still return the owner's default
      /// while the dimension is invalid.
      /// </summary>
      public double DefaultValue { get => GetDefaultValueInTrack(); set => defaultValue = value; }

      /// <summary>
      /// Taken from the owner's counter once, at construction.
      /// </summary>
      public long HistoryUniqueId { get; }

      /// <summary>
      /// Child error changes are forwarded to the owner's VariableState, which this element reports
      /// to.
      /// </summary>
      public void ChildInputErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildInputErrorChanged( hasError );
      }

      public void ChildParserErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildParserErrorChanged( hasError );
      }

      public void ChildInputOutOfRangeErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildInputOutOfRangeErrorChanged( hasError );
      }

      /// <summary>
      /// Correlation out-of-range changes are not forwarded.
      /// </summary>
      public void ChildCorrOutOfRangeErrorChanged( bool hasError ) { }

      public void ChildSpecificationErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildSpecificationErrorChanged( hasError );
      }

      public void ChildStaleErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildStaleErrorChanged( hasError );
      }

      public void ChildSolverErrorChanged( bool hasError )
      {
         ErrorStateOwner.ChildSolverErrorChanged( hasError );
      }

      /// <summary>
      /// Sets a mode's override relative to the declaration without touching the solver variable or
      /// the revision, unlike the IsSpecified setter.
      /// </summary>
      public void SetIsSpecifiedInMode( SimulationMode simulationMode, bool isSpecified )
      {
         int mode = (int)simulationMode;
         isSpecifiedOverridden[mode] = isSpecified ^ Owner.VariableState.MergedDeclaration.IsSpecified[mode];
      }

      public bool IsSpecifiedOverriddenInMode( SimulationMode simulationMode )
      {
         return isSpecifiedOverridden[(int)simulationMode];
      }

      public bool IsSpecifiedInMode( SimulationMode simulationMode )
      {
         int mode = (int)simulationMode;
         return owner.VariableState.MergedDeclaration.IsSpecified[mode] ^ isSpecifiedOverridden[mode];
      }

      /// <summary>
      /// Clears one mode's override. The comparison reads the current mode, so clearing another
      /// mode only re-syncs Fixed if the two already differ. Solved status is refreshed afterwards
      /// in every case.
      /// </summary>
      public void ClearSpecifiedOverriddenFlag( SimulationMode simulationMode )
      {
         isSpecifiedOverridden[(int)simulationMode] = false;

         if ( IsSpecified != solverVariable.Fixed )
         {
            SetIsSpecifiedAndUpdateSolnVariable( IsSpecified, false );
         }

         UpdateSolvedStatus();
      }

      public void ResetSpecificationError()
      {
         SolverVariable.SolvedStatus = SolvedStatusReason.Solved;
      }

      public void ResetInputError()
      {
         errorState.SetInputError( false );
      }

      public void ResetInputOutOfRangeError()
      {
         errorState.SetInputOutOfRangeError( false );
      }

      public void ResetCorrOutOfRangeError()
      {
         errorState.SetCorrOutOfRangeError( false );
      }

      /// <summary>
      /// Uses the given instance's declaration, not the merged one, to decide whether the input
      /// error counts.
      /// </summary>
      public bool HasInputError( IVariableInstance refVarInstance )
      {
         return refVarInstance.Declaration != null && refVarInstance.Declaration.IsChangeRequired && ErrorState.HasInputError;
      }

      /// <summary>
      /// Reads a spec set by mode without checking the current mode.
      /// </summary>
      public int GetSpecSetInMode( SimulationMode simulationMode )
      {
         int mode = (int)simulationMode;
         return specSets[mode];
      }

      public void SetSpecSetInMode( SimulationMode simulationMode, int specSet )
      {
         int mode = (int)simulationMode;
         specSets[mode] = specSet;
      }


      /// <summary>
      /// Resolves obj through the main flowsheet, and it is only a match if the whole name was
      /// consumed. A tolerance of Double.Epsilon, the smallest positive double, makes this all but
      /// exact equality.
      /// </summary>
      public bool TestEqual( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Math.Abs( Value - compareTo.Value ) <= Double.Epsilon;
      }

      public bool TestEqual( string expression, double obj )
      {
         return Math.Abs( Value - obj ) <= Double.Epsilon;
      }

      public bool TestEqual( string expression, int obj )
      {
         return Math.Abs( Value - obj ) <= Double.Epsilon;
      }

      /// <summary>
      /// Name-based comparisons fail when part of the name is left unresolved.
      /// </summary>
      public bool TestGreaterThan( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Value > compareTo.Value;
      }

      /// <summary>
      /// Numeric comparisons use Value, so they see the default while it is tracked.
      /// </summary>
      public bool TestGreaterThan( string expression, double obj )
      {
         return Value > obj;
      }

      public bool TestGreaterThan( string expression, int obj )
      {
         return Value > obj;
      }

      public bool TestGreaterThanOrEqual( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Value >= compareTo.Value;
      }

      public bool TestGreaterThanOrEqual( string expression, double obj )
      {
         return Value >= obj;
      }

      public bool TestGreaterThanOrEqual( string expression, int obj )
      {
         return Value >= obj;
      }

      public bool TestLessThan( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Value < compareTo.Value;
      }

      public bool TestLessThan( string expression, double obj )
      {
         return Value < obj;
      }

      public bool TestLessThan( string expression, int obj )
      {
         return Value < obj;
      }

      public bool TestLessThanOrEqual( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Value <= compareTo.Value;
      }

      public bool TestLessThanOrEqual( string expression, double obj )
      {
         return Value <= obj;
      }

      public bool TestLessThanOrEqual( string expression, int obj )
      {
         return Value <= obj;
      }

      /// <summary>
      /// Also false when the name is not fully resolved, so it is not simply the negation of
      /// TestEqual.
      /// </summary>
      public bool TestNotEqual( string expression, string obj )
      {
         var (compareTo, _, remainder) = owner.MainFlowsheet().FindVariableData( obj );
         return string.IsNullOrEmpty( remainder ) && Math.Abs( Value - compareTo.Value ) > Double.Epsilon;
      }

      public bool TestNotEqual( string expression, double obj )
      {
         return Math.Abs( Value - obj ) > Double.Epsilon;
      }

      public bool TestNotEqual( string expression, int obj )
      {
         return Math.Abs( Value - obj ) > Double.Epsilon;
      }

      /// <summary>
      /// Read-only view of the live per-mode override array, indexed by (int)SimulationMode.
      /// </summary>
      public IReadOnlyList<bool> IsSpecifiedOverriddenForAllModes => isSpecifiedOverridden;

       // A variable's value is real: it has no boolean or integer reading (as the library's real parameter states).
       public bool TestEqual(string expression, bool obj)
       {
          throw new ArgumentException("Variable must be real");
       }

       public bool TestNotEqual(string expression, bool obj)
       {
          throw new ArgumentException("Variable must be real");
       }

       public bool TestBoolean(string expression)
       {
          throw new ArgumentException("Variable must be real");
       }

       public int GetIntValue()
       {
          throw new ArgumentException("Variable must be a integer");
       }
   }
}
