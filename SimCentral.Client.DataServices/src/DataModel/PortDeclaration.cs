/*
 * Keeps a model's declared port in sync with server item messages. It tracks the port's position
 * on the model's icon, its direction, orientation, connection text and connector line style. Each
 * ProcessDirtyItemMsg override lets the base class handle the message first. It then passes the
 * message's string, double or int values to a marshaler shared by all instances, which fills the
 * properties marked with MarshalKey.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using DataMarshaling;
    using Helpers;
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A port that a model declares (a port template placed on the model): where it sits on the
    /// model's icon, its direction, orientation and connection type, and how its connector lines
    /// are drawn. The server sends these in the port's item under the property names.
    /// </summary>
    public class PortDeclaration : PortGraphicalObject, IPortDeclaration
    {
        /// <summary>
        /// Built once from this type, so every instance reuses the same reading of the MarshalKey
        /// attributes below.
        /// </summary>
        private static readonly Marshaler PortDeclarationMarshaler = new Marshaler(typeof(PortDeclaration));

        private double left;
        private double top;
        private string direction;
        private string orientation;
        private string portDeclarationConnections;
        private string connectorLineColorText;
        private int connectorLineThicknessOptionIndex;
        private CommonConstants.BorderStyle? connectorLineBorderStyle;

        public PortDeclaration(ISimObject owner, ItemMsg item)
            : base(owner, "Model", item)
        {
        }

        [MarshalKey]
        public double Left { get => this.left; set => this.SetProperty(ref this.left, value); }

        [MarshalKey]
        public double Top { get => this.top; set => this.SetProperty(ref this.top, value); }

        [MarshalKey]
        public string Direction { get => this.direction; set => this.SetProperty(ref this.direction, value); }

        [MarshalKey]
        public string Orientation { get => this.orientation; set => this.SetProperty(ref this.orientation, value); }

        [MarshalKey]
        public string PortDeclarationConnections { get => this.portDeclarationConnections; set => this.SetProperty(ref this.portDeclarationConnections, value); }

        [MarshalKey]
        public string ConnectorLineColorText { get => this.connectorLineColorText; set => this.SetProperty(ref this.connectorLineColorText, value); }

        [MarshalKey]
        public int ConnectorLineThicknessOptionIndex { get => this.connectorLineThicknessOptionIndex; set => this.SetProperty(ref this.connectorLineThicknessOptionIndex, value); }

        /// <summary>
        /// The server sends this value as a string. The marshaler converts it through
        /// ConvertBorderStyle, so an unknown name leaves the property null instead of failing.
        /// </summary>
        [MarshalKey(nameof(ConnectorLineBorderStyle), typeof(string), typeof(CommonConstants.BorderStyle?), nameof(ConvertBorderStyle))]
        public CommonConstants.BorderStyle? ConnectorLineBorderStyle { get => this.connectorLineBorderStyle; set => this.SetProperty(ref this.connectorLineBorderStyle, value); }

        /// <summary>
        /// The cast assumes the owner is a Model; any other owner type throws InvalidCastException
        /// here.
        /// </summary>
        public override ISimObjectCollection OwnerCollection => ((Model)this.Owner).PortDeclarations;

        /// <summary>A style the server names; none for an empty or unknown name.</summary>
        public static CommonConstants.BorderStyle? ConvertBorderStyle(string value)
        {
            // Enum.TryParse is case sensitive and also accepts numeric text, even numbers outside
            // the declared members, while null or empty text gives null.
            return Enum.TryParse(value, out CommonConstants.BorderStyle style) ? style : (CommonConstants.BorderStyle?)null;
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            // The base class reads the message before this class does, so both levels see the same
            // message in a fixed order.
            base.ProcessDirtyItemMsgStrings(itemMsg);
            PortDeclarationMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);
            PortDeclarationMarshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            PortDeclarationMarshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }
    }
}
