namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The kinds the server gives fluid components and the fluid editor's display items (as ints or
    /// by name).
    /// </summary>
    public static class FluidDefinition
    {
        /// <summary>Where a component comes from (the int the server sends as CompType).</summary>
        public enum CompTypes
        {
            Library,
            Petro,
            User
        }

        public enum KeyComponent
        {
            NotKey,
            L1Key,
            L2Key
        }

        public enum EnthalpyRoute
        {
            Default,
            Vapor,
            Liquid
        }

        /// <summary>The control a display item of the fluid editor shows.</summary>
        public enum ControlType
        {
            Header,
            Caption,
            SingleValueText,
            MultiValueText,
            Float,
            CheckBox,
            RadioButton,
            ListBox,
            Button,
            Bank
        }

        public enum VisibilityType
        {
            Visible,
            Enabled,
            Hidden
        }
    }
}
