namespace NewCode
{
    using System;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// A parameter holding one of the choices its library parameter lists (ParameterEnumValues);
    /// conditions compare the choice by name, ignoring case.
    /// </summary>
    public class EnumParameter : BaseParameter<string>
    {
        public EnumParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType)
        {
        }

        public override bool CompareArrayElementValue(AbstractParameter p, int i)
        {
            return !string.Equals(((EnumParameter)p).Arr.Element[i].Item1, this.Arr.Element[i].Item1, StringComparison.OrdinalIgnoreCase);
        }

        public override bool TestEqual(string expression, string obj) => string.Equals(this.GetValue(0), obj, StringComparison.OrdinalIgnoreCase);

        public override bool TestNotEqual(string expression, string obj) => !this.TestEqual(expression, obj);
    }
}
