// Stand-in for office.dll (Microsoft.Office.Core), the Office shared library that Excel hands its
// add-ins: command bars (the cell context menu and its buttons), a workbook's custom document
// properties and the ribbon control sizes, with the members the Excel add-in (052) calls. There
// is no Office here; the host stand-in (Excel.cs) keeps these objects in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }

    /// <summary>
    /// The host's command bars by name; a name it has no bar for gives a new empty bar.
    /// </summary>
    public class CommandBars
    {
        private readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>(StringComparer.OrdinalIgnoreCase);

        public CommandBar this[object index]
        {
            get
            {
                var name = Convert.ToString(index);
                if (!bars.TryGetValue(name, out var bar))
                {
                    bar = new CommandBar { Name = name };
                    bars.Add(name, bar);
                }

                return bar;
            }
        }
    }

    public class CommandBar
    {
        public string Name { get; set; }

        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public int Count => controls.Count;

        /// <summary>
        /// Adds a control of the type at the end of the bar (Before) or in front of the control at
        /// that 1-based position.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            var control = new CommandBarButton(this);
            if (Before is int position && position >= 1 && position <= controls.Count)
            {
                controls.Insert(position - 1, control);
            }
            else
            {
                controls.Add(control);
            }

            return control;
        }

        internal void Remove(CommandBarControl control) => controls.Remove(control);

        public IEnumerator GetEnumerator() => controls.ToList().GetEnumerator();
    }

    public class CommandBarControl
    {
        private readonly CommandBarControls owner;

        internal CommandBarControl(CommandBarControls owner)
        {
            this.owner = owner;
        }

        public string Caption { get; set; }

        public bool Enabled { get; set; } = true;

        public void Delete() => owner.Remove(this);
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface _CommandBarButtonEvents_Event
    {
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public class CommandBarButton : CommandBarControl, _CommandBarButtonEvents_Event
    {
        internal CommandBarButton(CommandBarControls owner) : base(owner)
        {
        }

        public stdole.IPictureDisp Picture { get; set; }

        public stdole.IPictureDisp Mask { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>
        /// The user clicks the button (the host's part): an enabled button raises Click.
        /// </summary>
        public void Execute()
        {
            var cancel = false;
            if (Enabled)
            {
                Click?.Invoke(this, ref cancel);
            }
        }
    }

    /// <summary>
    /// A workbook's custom document properties, kept with the workbook.
    /// </summary>
    public class DocumentProperties : IEnumerable
    {
        private readonly List<DocumentProperty> properties = new List<DocumentProperty>();

        public int Count => properties.Count;

        /// <summary>
        /// The property of that name, or at that 1-based position.
        /// </summary>
        public DocumentProperty this[object index]
        {
            get
            {
                if (index is int position)
                {
                    return properties[position - 1];
                }

                var name = Convert.ToString(index);
                return properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ArgumentException("No document property named " + name);
            }
        }

        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
        {
            if (properties.Any(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("A document property named " + Name + " exists already");
            }

            var property = new DocumentProperty(this) { Name = Name, Value = Value };
            properties.Add(property);
            return property;
        }

        internal void Remove(DocumentProperty property) => properties.Remove(property);

        public IEnumerator GetEnumerator() => properties.ToList().GetEnumerator();
    }

    public class DocumentProperty
    {
        private readonly DocumentProperties owner;

        internal DocumentProperty(DocumentProperties owner)
        {
            this.owner = owner;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public void Delete() => owner.Remove(this);
    }
}
