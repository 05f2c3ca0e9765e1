namespace SimCentral.Client.DataServices.DataModel.Templates
{
    using System.Globalization;
    using DataMarshaling;
    using Helpers;
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A port template of a model in a library, with the line its connectors are drawn with: the
    /// colour, the thickness (the server's one-based thickness, shown as a zero-based choice) and
    /// the style.
    /// </summary>
    public class PortTemplate : Model
    {
        private static readonly Marshaler PortTemplateMarshaler = new Marshaler(typeof(PortTemplate));

        private string connectorLineColorText;
        private int connectorLineThicknessOptionIndex;
        private CommonConstants.BorderStyle? connectorLineBorderStyle;

        public PortTemplate(ISimObject owner, ItemMsg item)
            : base(owner, item)
        {
        }

        [MarshalKey("PortLineColor")]
        public string ConnectorLineColorText { get => this.connectorLineColorText; set => this.SetProperty(ref this.connectorLineColorText, value); }

        public int ConnectorLineThicknessOptionIndex { get => this.connectorLineThicknessOptionIndex; set => this.SetProperty(ref this.connectorLineThicknessOptionIndex, value); }

        /// <summary>The server's line thickness (1 for the thinnest); the choice shown is one less.</summary>
        [MarshalKey("PortLineThickness")]
        public string ConnectorLineThickness
        {
            get => (this.ConnectorLineThicknessOptionIndex + 1).ToString(CultureInfo.InvariantCulture);
            set => this.ConnectorLineThicknessOptionIndex = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int thickness) && thickness > 0 ? thickness - 1 : 0;
        }

        [MarshalKey("PortLineStyle", typeof(string), typeof(CommonConstants.BorderStyle?), nameof(ConvertBorderStyle))]
        public CommonConstants.BorderStyle? ConnectorLineBorderStyle { get => this.connectorLineBorderStyle; set => this.SetProperty(ref this.connectorLineBorderStyle, value); }

        /// <summary>A style the server names; none for an empty or unknown name.</summary>
        public static CommonConstants.BorderStyle? ConvertBorderStyle(string value) => PortDeclaration.ConvertBorderStyle(value);

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            PortTemplateMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }
    }
}
