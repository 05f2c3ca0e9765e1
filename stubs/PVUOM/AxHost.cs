// Stand-in for the ActiveX hosting that the aximp wrapper AxPVUOMLib.AxPVUOM (087) derives from
// (System.Windows.Forms.AxHost), which can't create COM controls here: a control that makes the
// managed stand-in of the ActiveX control its class id names (see UnitPicker) as its child, hands
// it to the wrapper (GetOcx, AttachInterfaces) and connects the wrapper's event sink to it
// (ConnectionPointCookie). A class id with no stand-in gives no control, as a control that is not
// installed. Being in namespace AxPVUOMLib, it is the AxHost the wrapper binds to.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace AxPVUOMLib
{
    public class AxHost : UserControl, ISupportInitialize
    {
        private readonly Control ocx;

        protected AxHost(string clsid)
        {
            if (string.Equals(clsid, PVUOM.UnitPicker.CLSID, StringComparison.OrdinalIgnoreCase))
                ocx = new PVUOM.UnitPicker { Dock = DockStyle.Fill };
            if (ocx == null)
                return;
            Controls.Add(ocx);
            AttachInterfaces();
            CreateSink();
        }

        /// <summary>The control's saved state; the stand-ins keep theirs in their properties.</summary>
        [Browsable(false)]
        public System.Windows.Forms.AxHost.State OcxState { get; set; }

        public object GetOcx()
        {
            return ocx;
        }

        protected bool PropsValid()
        {
            return ocx != null;
        }

        protected virtual void AttachInterfaces()
        {
        }

        protected virtual void CreateSink()
        {
        }

        protected virtual void DetachSink()
        {
        }

        public delegate void AboutBoxDelegate();

        /// <summary>The container's About verb; no container here offers it.</summary>
        protected void SetAboutBoxDelegate(AboutBoxDelegate d)
        {
        }

        protected static Color GetColorFromOleColor(uint oleColor)
        {
            return ColorTranslator.FromOle((int)oleColor);
        }

        protected static uint GetOleColorFromColor(Color color)
        {
            return (uint)ColorTranslator.ToOle(color);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ocx != null)
                DetachSink();
            base.Dispose(disposing);
        }

        public enum ActiveXInvokeKind { MethodInvoke, PropertyGet, PropertySet }

        public class InvalidActiveXStateException : Exception
        {
            public InvalidActiveXStateException(string name, ActiveXInvokeKind kind)
                : base("The ActiveX control is not there: " + kind + " of " + name + " can't be done.")
            {
            }
        }

        /// <summary>Connects each method of an event interface on the sink to the control's event of that name.</summary>
        public class ConnectionPointCookie
        {
            private readonly object source;
            private readonly Type eventInterface;
            private readonly object sink;

            public ConnectionPointCookie(object source, object sink, Type eventInterface)
            {
                this.source = source;
                this.sink = sink;
                this.eventInterface = eventInterface;
                foreach (MethodInfo m in eventInterface.GetMethods())
                {
                    EventInfo ev = source.GetType().GetEvent(m.Name);
                    ev?.AddEventHandler(source, Delegate.CreateDelegate(ev.EventHandlerType, sink, m));
                }
            }

            public void Disconnect()
            {
                foreach (MethodInfo m in eventInterface.GetMethods())
                {
                    EventInfo ev = source.GetType().GetEvent(m.Name);
                    ev?.RemoveEventHandler(source, Delegate.CreateDelegate(ev.EventHandlerType, sink, m));
                }
            }
        }
    }
}
