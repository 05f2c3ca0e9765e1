/*
 * A Syncfusion symbol palette item that accepts drops, carries a string ItemType, defaults its
 * content to an empty string, and reports itself to UI Automation through a nested peer. The peer
 * exposes the item's ItemName as its automation id and, when the item sits in an ItemsControl, a
 * status string with the item count and the item's index.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.Shared.Controls
{
    /// <summary>
    /// Derived from SymbolPaletteItem so it can appear in a Syncfusion symbol palette; this class
    /// adds only ItemType, drop support and automation behaviour.
    /// </summary>
    public class LibraryPaletteItem : SymbolPaletteItem
    {
        #region "Constructors"

        /// <summary>
        /// ItemType dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemTypeProperty;

        /// <summary>
        /// static LibraryPaletteItem.
        /// </summary>
        static LibraryPaletteItem()
        {
            // Registered with empty metadata, so ItemType defaults to null and has no change
            // callback.
            ItemTypeProperty = DependencyProperty.Register("ItemType", typeof(string), typeof(LibraryPaletteItem), new PropertyMetadata());
            // Overrides the inherited Content default for this type only, so a new item starts
            // with an empty string rather than null content.
            ContentProperty.OverrideMetadata(typeof(LibraryPaletteItem), new FrameworkPropertyMetadata(string.Empty));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryPaletteItem"/> class.
        /// </summary>
        public LibraryPaletteItem()
        {
            // Enables drops on every instance; no drop handler is defined in this class.
            this.AllowDrop = true;
        }

        #endregion "Constructors"

        #region "Defaults"

        /// <summary>
        /// Gets or sets ItemType dependency property value.
        /// </summary>
        public string ItemType
        {
            get
            {
                return (string)GetValue(ItemTypeProperty);
            }

            set
            {
                SetValue(ItemTypeProperty, value);
            }
        }

        #endregion "Defaults"

        #region "Automation Peer Overrides"

        /// <summary>
        /// Override the Default Automation Peer.
        /// </summary>
        /// <returns>Automation Peer instance.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Supplies the nested peer in place of the base class's peer, so automation clients
            // see the custom class name, id and status.
            return new PaletteItemAutomationPeer(this);
        }

        #endregion "Automation Peer Overrides"

        #region "Automation Peer"

        /// <summary>
        /// The PaletteItem Automation Peer Instance.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private class PaletteItemAutomationPeer : FrameworkElementAutomationPeer
        {
            public PaletteItemAutomationPeer(LibraryPaletteItem control)
                : base(control)
            {
            }

            protected override string GetClassNameCore()
            {
                return "LibraryPaletteItem";
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                // Reported as a Custom control type, so clients identify the item by its class
                // name and automation id.
                return AutomationControlType.Custom;
            }

            public override object GetPattern(PatternInterface patternInterface)
            {
                // Defers to the base peer, which returns a provider only for patterns it supports.
                return base.GetPattern(patternInterface);
            }

            protected override string GetAutomationIdCore()
            {
                // ItemName is inherited from the palette item; items with the same ItemName share
                // an automation id.
                return MyOwner.ItemName;
            }

            protected override string GetItemStatusCore()
            {
                ItemsControl parent = this.MyOwner.Parent as ItemsControl;
                if (parent != null)
                {
                    // Count and index come from the parent's Items: the third of five items
                    // reports TotalCount:5,ItemIndex:2, since IndexOf is zero-based, and an item
                    // missing from Items gets -1.
                    return string.Format(CultureInfo.InvariantCulture, "TotalCount:{0},ItemIndex:{1}", parent.Items.Count, parent.Items.IndexOf(MyOwner).ToString(CultureInfo.InvariantCulture));
                }

                // When the logical parent is not an ItemsControl, the base status is returned.
                return base.GetItemStatusCore();
            }

            private LibraryPaletteItem MyOwner
            {
                get
                {
                    // The peer is built only by OnCreateAutomationPeer with a LibraryPaletteItem,
                    // so this cast holds for every peer instance.
                    return (LibraryPaletteItem)this.Owner;
                }
            }
        }

        #endregion "Automation Peer"
    }
}
