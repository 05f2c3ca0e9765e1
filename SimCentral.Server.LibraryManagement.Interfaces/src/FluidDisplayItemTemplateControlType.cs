namespace SimCentral.Server.LibraryManagement.Interfaces
{
    // Enumeration representing the set of supported Component Types.
    public enum FluidDisplayItemTemplateControlType
    {
        // Unknown type.
        Unknown,
        // Heading Component Type.
        Heading,
        // Float Data Type.
        Float,
        // Text Component Type.
        Text,
        // Bank Component Type.
        Bank,
        // Bank Search Component Type.
        BankSearch,
        // Combo Box Component Type.
        ComboBox,
        // Check Box Component Type.
        CheckBox,
        // Radio Button Component Type.
        RadioButton,
        // Model Component Type.
        Model,
        ComboString,
        DoubleTextBox,
        GroupBox,
        IntegerTextBox,
        LIST,
        Label,
        LibraryBank,
        OnOffSwitch,
        ProductTable,
        ReadOnlyTextBox,
        RealTextBox,
        SingleSelect,
        SingleTextBox,
        String,
        TextBox,

        RADIO = RadioButton,
        ModelType = Model,
        OffOn = OnOffSwitch,
    }
}
