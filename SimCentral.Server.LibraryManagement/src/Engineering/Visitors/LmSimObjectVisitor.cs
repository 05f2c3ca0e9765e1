/*
 * Gives a visitor over library elements a do-nothing default for every Visit method. Each body is
 * empty and virtual, so a subclass overrides only the element kinds it handles, and calls for any
 * other kind return without effect. The class is abstract even though it declares no abstract
 * members, so it cannot be created directly and is used only as a base.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
    /// <summary>
    /// Default (no-op) implementation of ILmSimObjectVisitor.
    /// </summary>
    public abstract class LmSimObjectVisitor: ILmSimObjectVisitor, ISimObjectBaseVisitor
    {
        /// <summary>
        /// Takes the most general ISimObject. Overriding it does not catch the other kinds, because
        /// no default body forwards to another Visit method.
        /// </summary>
        public virtual void VisitSimObject(ISimObject simObject) { }

        public virtual void VisitCondition(IAbstractCondition abstractCondition) { }

        public virtual void VisitConnection(IConnection connection) { }

        /// <summary>
        /// The parameter is ILmEquation, so an override must declare that exact type to replace
        /// this default.
        /// </summary>
        public virtual void VisitEquation(ILmEquation equation) { }

        public virtual void VisitEquationTemplate(IEquationTemplate equationTemplate) { }

        public virtual void VisitExternal(IExternal external) { }

        public virtual void VisitExternalDllInterface(IExternalDllInterface externalDllInterface) { }

        public virtual void VisitFluidComponent(IFluidComponent fluidComponent) { }

        public virtual void VisitFluidDisplayItem(IFluidDisplayItem fluidDisplayItem) { }

        public virtual void VisitFluidType(IFluidType fluidType) { }

        public virtual void VisitCurveType(ICurveType curveType) { }

        public virtual void VisitCutSetType(ICutSetType cutSetType) { }

        public virtual void VisitAssayType(IAssayType assayType) { }

        /// <summary>
        /// These two methods take IBlend and IBlendAssay, and their names do not match those type
        /// names, so look them up by parameter type when adding an override.
        /// </summary>
        public virtual void VisitBlendType(IBlend blendType) { }

        public virtual void VisitBlendAssayType(IBlendAssay blendAssay) { }

        public virtual void VisitGraphicalContainer(IGraphicalContainer graphicalContainer) { }

        public virtual void VisitGraphicalObject(IGraphicalObject graphicalObject) { }

        public virtual void VisitLibrary(ILibrary library) { }

        public virtual void VisitModel(ILmModelBase model) { }

        public virtual void VisitModelType(IModelType modelType) { }

        public virtual void VisitParameter(IParameter parameter) { }

        public virtual void VisitPortDeclaration(IPortDeclaration portDeclaration) { }

        public virtual void VisitPortType(IPortType portType) { }

        public virtual void VisitVariable(IVariable variable) { }

        public virtual void VisitVariableTemplate(IVariableTemplate variableTemplate) { }

        public virtual void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable) { }

        public virtual void VisitDistillationTemperature(IDistillationTemperature distillationTemperature) { }

        public virtual void VisitDistillationGravity(IDistillationGravity distillationGravity) { }

        public virtual void VisitDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight) { }

        public virtual void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature) { }

        public virtual void VisitCurveTypeCurveSet(ICurveTypeCurveSet curveSet) { }

        public virtual void VisitCurveTypeTable(ICurveTypeTable curveTable) { }

        public virtual void VisitCustomMessageType(ICustomMessageType customMessageType) { }

        /// <summary>
        /// If a Visit member is added to either interface, it also needs an empty virtual method
        /// here, so existing subclasses keep compiling unchanged.
        /// </summary>
        public virtual void VisitGroup(IGroup group) { }
    }
}
