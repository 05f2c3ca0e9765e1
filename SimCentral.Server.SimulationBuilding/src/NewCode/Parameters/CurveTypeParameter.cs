/*
 * A string parameter whose value names a curve type, which it resolves to a library curve type
 * object and keeps in a field. The constructor and SetValue both look the name up, then hand the
 * result to SetCurveType, which moves the referenced-by registration from the old curve type to
 * the new one. CheckForMissingCurveTypeAndUpdateLibUsage records unresolved names as missing on
 * the model kernel and notes the libraries used on the simulation. SetValue also untracks the old
 * external sim object on the flowsheet before the change and tracks the new one afterwards. The
 * Test overloads evaluate rule expressions against pseudo-properties of the curve type named by
 * element 0, and throw ArgumentException for unsupported combinations.
 */
namespace NewCode.Parameters {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using SimCentral.Server.LibraryManagement;
    using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
    using SimCentral.Server.LibraryManagement.Engineering.Parameters;
    using SimCentral.Server.LibraryManagement.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.Shared;
    using Ixvoto.Utilities;
    using SimCentral.Server.Repository.Interfaces;
    using Simulation = NewCode.Simulation;

    public class CurveTypeParameter : BaseParameter<string> {
        /// <summary>
        /// The currently resolved curve type, or null when the name is empty or cannot be found.
        /// Change it only through SetCurveType, so that each AddReferencedBy stays paired with a
        /// RemoveReferencedBy.
        /// </summary>
        private SimCentral.Server.LibraryManagement.Interfaces.ICurveType curveType;
        public CurveTypeParameter(Simulation s, ModelKernel m, SimCentral.Server.LibraryManagement.Interfaces.IParameter parameterType) : base(s, m, parameterType) {
            // A null or empty name skips the lookup, and the missing check then receives an empty
            // string, which has no dots and so records nothing.
            var curveTypeName = (string)parameterType.InstanceValue;
            var curveType = string.IsNullOrEmpty(curveTypeName) ? null : SimCentral.Server.LibraryManagement.Shared.SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, curveTypeName, s);

            this.SetCurveType(s, m, curveType);

            this.CheckForMissingCurveTypeAndUpdateLibUsage(s, m, curveTypeName ?? string.Empty);
        }

        public override void SetValue(Simulation simulation, ModelKernel modelKernel, string v, int arrayIndex = 0, bool isSetByUser = true, IList<object>? firstParameterRequiringSolve = null) {
            // The previous name is read before base.SetValue overwrites it, because
            // RemoveMissingCurveType needs it to clear the missing entry recorded for that old
            // name.
            var curveTypeName = this.Arr.Element[arrayIndex].Item1;

            if (v == null) {
                v = string.Empty;
            }

            // Untracking uses the old curve type, so it must run before SetCurveType replaces the
            // field; the tracking call at the end then registers the new one.
            this.CancelTrackingAsAnExternalSimObject();

            // The lookup uses the raw value, while the missing check below is given the value
            // returned by FormatTypeValue.
            var curveType = (!string.IsNullOrEmpty(v)) ?
                SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, v, simulation) :
                null;

            this.SetCurveType(simulation, modelKernel, curveType);

            // Removing before re-checking means that setting the same unresolved name again
            // removes its missing entry and then adds it back, so the entry still ends up present.
            this.RemoveMissingCurveType(curveTypeName, modelKernel);

            v = AbstractParameter.FormatTypeValue(simulation, v);

            this.CheckForMissingCurveTypeAndUpdateLibUsage(simulation, modelKernel, v);

            base.SetValue(simulation, modelKernel, v, arrayIndex, isSetByUser, firstParameterRequiringSolve);

            this.TrackAsAnExternalSimObject();
        }

        public SimCentral.Server.LibraryManagement.Interfaces.ICurveType? GetCurveType() {
            return this.curveType;
        }

        /// <summary>
        /// Compares by reference, so passing the same object again makes no change and cannot
        /// register a second reference. paramIndex is this parameter type's position in the model
        /// type's ParameterDictionary; together with the simulation and model ObjectIds, it keys
        /// the registration.
        /// </summary>
        internal void SetCurveType(Simulation simulation, ModelKernel modelKernel, SimCentral.Server.LibraryManagement.Interfaces.ICurveType? newCurveType) {
            // Only update if the new curve type is different
            if (!object.ReferenceEquals(newCurveType, this.curveType)) {
                var paramIndex = modelKernel.SourceModelType.ParameterDictionary.IndexOf(this.LmParameterType);

                // When there was no previous curve type, there is nothing to unregister.
                if (this.curveType != null) {
                    this.curveType.RemoveReferencedBy(simulation.ObjectId, modelKernel.ObjectId, paramIndex);
                }

                this.curveType = newCurveType;

                // When the new value is null, the parameter is simply left with no registered
                // curve type.
                if (this.curveType != null) {
                    this.curveType.AddReferencedBy(simulation.ObjectId, modelKernel.ObjectId, paramIndex);
                }
            }
        }

        /// <summary>
        /// Before deletion, stops the flowsheet tracking of the current curve type.
        /// </summary>
        public override void PreDelete() {
            this.CancelTrackingAsAnExternalSimObject();
        }

        /// <summary>
        /// Reports a difference only when both elements are non-empty and unequal, so an empty
        /// value on either side counts as no difference. For example, "" against "L.A" gives false,
        /// and "L.A" against "L.B" gives true. The cast throws if p is not a CurveTypeParameter.
        /// </summary>
        public override bool CompareArrayElementValue(AbstractParameter p, int i) {
            return !string.IsNullOrEmpty(((CurveTypeParameter)p).Arr.Element[i].Item1) &&
                   !string.IsNullOrEmpty(this.Arr.Element[i].Item1) &&
                   ((CurveTypeParameter)p).Arr.Element[i].Item1 != this.Arr.Element[i].Item1;
        }

        /// <summary>
        /// Persists the relative form of the element value, not the stored value itself.
        /// </summary>
        public override string GetElementValueForPersistence(int index) {
            return this.GetRelativeInstanceValueOfElement(index);
        }

        /// <summary>
        /// The number of dots selects the prefix: one dot, as in "L.C", gives the Lib prefix, and
        /// two dots gives the Sim prefix. Any other count removes nothing. This must match the rule
        /// in CheckForMissingCurveTypeAndUpdateLibUsage so that removals hit the same keys that
        /// were added.
        /// </summary>
        private void RemoveMissingCurveType(string curveTypeName, ModelKernel modelKernel) {
            var namespaceCount = curveTypeName.Count(c => c == '.');

            if (namespaceCount == 1) {
                modelKernel.RemoveMissingCurveType(NamespaceKey.NamespacePrefix.Lib + curveTypeName);
            }
            else if (namespaceCount == 2) {
                modelKernel.RemoveMissingCurveType(NamespaceKey.NamespacePrefix.Sim + curveTypeName);
            }
        }

        /// <summary>
        /// For an unresolved name with one dot, such as "MyLib.Pump", the text before the first dot
        /// ("MyLib") is added to LibrariesInUse, and the name is recorded as missing under the Lib
        /// prefix. For a name with two dots, it is recorded under the Sim prefix and no library is
        /// added. For a resolved type in a library namespace, its key's FirstName is added instead.
        /// </summary>
        private void CheckForMissingCurveTypeAndUpdateLibUsage(Simulation simulation, ModelKernel modelKernel, string curveTypeName) {
            if (this.curveType == null) {
                var namespaceCount = curveTypeName.Count(c => c == '.');

                if (namespaceCount == 1) {
                    simulation.LibrariesInUse.Add(curveTypeName.Substring(0, curveTypeName.IndexOf('.')));
                    modelKernel.AddMissingCurveType(NamespaceKey.NamespacePrefix.Lib + curveTypeName);
                }
                else if (namespaceCount == 2) {
                    modelKernel.AddMissingCurveType(NamespaceKey.NamespacePrefix.Sim + curveTypeName);
                }
            }
            else if (this.curveType.IsLibraryNameSpace) {
                simulation.LibrariesInUse.Add(((NameKey)this.curveType.PrimaryKey).FirstName);
            }
        }

        /// <summary>
        /// Tracking happens only when a curve type is resolved and the parameter is not read-only.
        /// The tracking key is the curve type's config object name plus this parameter's ObjectId,
        /// and the Owner must be a ModelKernel.
        /// </summary>
        private void TrackAsAnExternalSimObject() {
            if (this.curveType != null && !this.IsReadOnly) {
                ((ModelKernel)this.Owner).GetFlowsheet().TrackExternalSimObject(ExternalDllLifetimeManager.GetConfigObjectName(this.curveType), this.ObjectId);
            }
        }

        /// <summary>
        /// Untracks whenever a curve type is set, with no read-only check, using the same key that
        /// tracking builds.
        /// </summary>
        private void CancelTrackingAsAnExternalSimObject() {
            if (this.curveType != null) {
                ((ModelKernel)this.Owner).GetFlowsheet().UnTrackExternalSimObject(ExternalDllLifetimeManager.GetConfigObjectName(this.curveType), this.ObjectId);
            }
        }

        /// <summary>
        /// Only the ArgumentTypes pseudo-property is supported for strings; the comparison is done
        /// by TestSimObjectTypeEquivalence on element 0.
        /// </summary>
        public override bool TestEqual(string expression, string obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);

            if (prop == ParameterStateCurveType.PseudoProperty.ArgumentTypes) {
                return this.TestSimObjectTypeEquivalence(this.GetValue(0), obj);
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// No pseudo-property supports comparison with a double, so every double overload throws.
        /// </summary>
        public override bool TestEqual(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Dependents is compared with NumberOfDependents, and NumArgs with NumberOfParameters. The
        /// type is looked up again from element 0 instead of using the cached field, and a name
        /// that does not resolve gives false.
        /// </summary>
        public override bool TestEqual(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents == obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters == obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Only Scaled is supported for booleans; an unresolved name gives false.
        /// </summary>
        public override bool TestEqual(string expression, bool obj) {
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (ParameterStateCurveType.ExtractPseudoProperty(expression) == ParameterStateCurveType.PseudoProperty.Scaled) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.Scaled == obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Throws for every expression, like the other double overloads.
        /// </summary>
        public override bool TestGreaterThan(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Uses the same lookup and property mapping as the int TestEqual, but with a strict
        /// greater-than comparison.
        /// </summary>
        public override bool TestGreaterThan(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents > obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters > obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Throws for every expression.
        /// </summary>
        public override bool TestGreaterThanOrEqual(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Uses the same mapping as the int TestEqual, with a greater-than-or-equal comparison.
        /// </summary>
        public override bool TestGreaterThanOrEqual(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents >= obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters >= obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Throws for every expression.
        /// </summary>
        public override bool TestLessThan(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Uses the same mapping as the int TestEqual, with a strict less-than comparison.
        /// </summary>
        public override bool TestLessThan(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents < obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters < obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Throws for every expression.
        /// </summary>
        public override bool TestLessThanOrEqual(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Uses the same mapping as the int TestEqual, with a less-than-or-equal comparison.
        /// </summary>
        public override bool TestLessThanOrEqual(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents <= obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters <= obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// This is the exact negation of the string TestEqual, unlike the int and bool TestNotEqual
        /// overloads.
        /// </summary>
        public override bool TestNotEqual(string expression, string obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);

            if (prop == ParameterStateCurveType.PseudoProperty.ArgumentTypes) {
                return !this.TestSimObjectTypeEquivalence(this.GetValue(0), obj);
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// Throws for every expression.
        /// </summary>
        public override bool TestNotEqual(string expression, double obj) {
            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// An unresolved name gives false here too, so TestEqual and TestNotEqual can both return
        /// false for the same expression.
        /// </summary>
        public override bool TestNotEqual(string expression, int obj) {
            var prop = ParameterStateCurveType.ExtractPseudoProperty(expression);
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (prop == ParameterStateCurveType.PseudoProperty.Dependents) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfDependents != obj;
            }
            else if (prop == ParameterStateCurveType.PseudoProperty.NumArgs) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.NumberOfParameters != obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
        /// <summary>
        /// As with the int overload, an unresolved name gives false rather than the negation of
        /// TestEqual.
        /// </summary>
        public override bool TestNotEqual(string expression, bool obj) {
            var simulation = ((ModelKernel)this.Owner).GetSimulation();

            if (ParameterStateCurveType.ExtractPseudoProperty(expression) == ParameterStateCurveType.PseudoProperty.Scaled) {
                var cType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<SimCentral.Server.LibraryManagement.Interfaces.ICurveType>(this, this.GetValue(0), simulation);

                return cType != null && cType.Scaled != obj;
            }

            throw new ArgumentException(ParameterStateCurveType.ErrorMsg(expression));
        }
    }
}
