/*
 * Hosts the PVUOMLib ActiveX control in Windows Forms by deriving from AxHost and forwarding its
 * properties and methods to the COM interface held in ocx. The static SetClsId must run before any
 * instance is constructed, because the constructor hands the static clsid to the AxHost base. At
 * design time SetClsId returns early and leaves clsid unset. AxHost calls AttachInterfaces to fill
 * ocx, and CreateSink and DetachSink to connect and break the COM event link. RaiseOnUnitChanged
 * is the internal entry that fires UnitChanged for subscribers.
 */
namespace AxPVUOMLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    [System.ComponentModel.DesignTimeVisible(true), System.ComponentModel.DefaultEvent(@"UnitChanged")]
    public class AxPVUOM : AxHost
    {

        /// <summary>
        /// Stays null until AttachInterfaces casts the hosted object successfully. Every member
        /// that needs the live control checks this first.
        /// </summary>
        private PVUOMLib._DPVUOM ocx;

        /// <summary>
        /// The argument is not read. Calling this sets clsid for all later instances, because the
        /// field is static.
        /// </summary>
        public static void SetClsId(string strVCVersion)
        {
            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
                return;

            clsid = "{6F6ECCB3-7C84-4544-B323-3682B7549882}";
        }
        private static string clsid;
        /// <summary>
        /// The base constructor receives whatever clsid holds at this moment, so SetClsId has to
        /// have been called beforehand outside design time.
        /// </summary>
        public AxPVUOM() : base(AxPVUOM.clsid)
        {

            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
                return;

            // Lets AxHost show the control's own About box through the AboutBox method below.
            SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));

        }

        /// <summary>
        /// The getter reads the live control only when ocx exists and AxHost reports its properties
        /// as valid, and otherwise falls back to the base value. The setter always stores into base
        /// first, so a color set before the control exists is kept there.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(-501), ComAliasName(@"System.UInt32")]
        public override Color BackColor
        {
            get
            {
                if ((this.ocx != null) && PropsValid())
                {
                    return GetColorFromOleColor(this.ocx.BackColor);
                }
                else
                {
                    return base.BackColor;
                }
            }
            set
            {
                base.BackColor = value;
                if ((this.ocx != null))
                {
                    // The Color is converted to an OLE color because the COM property takes that
                    // form, not a .NET Color.
                    this.ocx.BackColor = GetOleColorFromColor(value);
                }
            }
        }

        /// <summary>
        /// Follows the same base-first, control-when-available pattern as BackColor.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(-513), ComAliasName(@"System.UInt32")]
        public override Color ForeColor
        {
            get
            {
                if ((this.ocx != null) && PropsValid())
                {
                    return GetColorFromOleColor(this.ocx.ForeColor);
                }
                else
                {
                    return base.ForeColor;
                }
            }
            set
            {
                base.ForeColor = value;
                if ((this.ocx != null))
                {
                    this.ocx.ForeColor = GetOleColorFromColor(value);
                }
            }
        }

        /// <summary>
        /// From here on, properties with no base fallback throw InvalidActiveXStateException,
        /// naming the property and whether it was a get or a set, when ocx is null.
        /// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual string UOMClass
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UOMClass", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.UOMClass;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UOMClass", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.UOMClass = value;
            }
        }

        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual string Unit
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Unit", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Unit;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Unit", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Unit = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(-515), ComAliasName(@"System.Int32")]
        public virtual int hWnd
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("hWnd", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.hWnd;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("hWnd", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.hWnd = value;
            }
        }

        /// <summary>
        /// Exposes the control's Enabled value as an sbyte under a separate name, so it does not
        /// collide with the bool Control.Enabled inherited from the base class.
        /// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(-514)]
        public virtual sbyte CtlEnabled
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CtlEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Enabled;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CtlEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Enabled = value;
            }
        }

        /// <summary>
        /// Uses the same base-first, control-when-available pattern as BackColor, so Text set early
        /// is still returned from base.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(-517)]
        public override string Text
        {
            get
            {
                if ((this.ocx != null) && PropsValid())
                {
                    return this.ocx.Text;
                }
                else
                {
                    return base.Text;
                }
            }
            set
            {
                base.Text = value;
                if ((this.ocx != null))
                {
                    this.ocx.Text = value;
                }
            }
        }

        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(3)]
        public virtual int Basis
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Basis", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Basis;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Basis", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Basis = value;
            }
        }

        /// <summary>
        /// Passes the control's sbyte value through unchanged. What each value means is decided by
        /// the COM control.
        /// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(4)]
        public virtual sbyte AllowChangeUnits
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AllowChangeUnits", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AllowChangeUnits;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AllowChangeUnits", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AllowChangeUnits = value;
            }
        }
        /// <summary>
        /// Created in CreateSink and kept here so the event target stays referenced while the
        /// connection is alive.
        /// </summary>
        private AxPVUOMEventMulticaster eventMulticaster;

        /// <summary>
        /// The connection to the control's _DPVUOMEvents connection point. DetachSink disconnects
        /// it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        public event _DPVUOMEvents_UnitChangedEventHandler UnitChanged;

        /// <summary>
        /// Returns the control's int result unchanged. Its meaning is decided by the COM control.
        /// </summary>
        public virtual int SetUOMDataFile(string uomDataFile)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetUOMDataFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = ocx.SetUOMDataFile(uomDataFile);

            return returnValue;
        }

        public virtual int SetUOMState(string uomStateFile)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetUOMState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.SetUOMState(uomStateFile);
        }
        public virtual int DisplayChangeDialog()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DisplayChangeDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.DisplayChangeDialog();
        }

        public virtual void AboutBox()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }

        /// <summary>
        /// A failure here is only reported through Debug.Fail, which shows nothing in release
        /// builds. The control then works without events, and cookie may stay null.
        /// </summary>
        protected override void CreateSink()
        {
            // Create a new AxEventMulticaster object

            try
            {
                eventMulticaster = new AxPVUOMEventMulticaster(this);
                // Connects the multicaster, built with this host, to the control's _DPVUOMEvents
                // connection point.
                cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(PVUOMLib._DPVUOMEvents));
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.Fail("Unable to create sink for events, error: " + e);
            }
        }

        /// <summary>
        /// If CreateSink failed, cookie is null and Disconnect throws. The catch reports that the
        /// same way as any other failure.
        /// </summary>
        protected override void DetachSink()
        {
            // detach the current event sink

            try
            {
                cookie.Disconnect();
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.Fail("Unable to detach sink, error: " + e);
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // If the hosted object does not implement _DPVUOM, the cast throws, the catch
                // reports it, and ocx stays null. Later calls then throw
                // InvalidActiveXStateException.
                ocx = (PVUOMLib._DPVUOM)GetOcx();
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.Fail("Unable to get AttachInterfaces(), error: " + e);
            }
        }

        /// <summary>
        /// Invokes UnitChanged only when at least one handler is attached, passing the sender and
        /// event object through as given.
        /// </summary>
        internal void RaiseOnUnitChanged(System.Object sender, _DPVUOMEvents_UnitChangedEvent e)
        {
            if (UnitChanged != null)
            {
                UnitChanged(sender, e);
            }
        }
    }

    /// <summary>
    /// Carries the single int that a UnitChanged notification delivers, stored in the public lVal
    /// field.
    /// </summary>
    public class _DPVUOMEvents_UnitChangedEvent
    {
        public int lVal;
        public _DPVUOMEvents_UnitChangedEvent(int lVal)
        {
            this.lVal = lVal;
        }
    }
}
