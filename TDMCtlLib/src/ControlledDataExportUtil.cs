using System.Windows.Forms;

namespace TDMCtlLib
{
    /// <summary>
    /// This delegate indentifies the statusDelegate which will be used to update the status of the calling operation
    /// </summary>
    /// <param name="status">the status text which will be updated to the client/form or UI</param>
    public delegate void StatusDelegate(string status);
    
    /// <summary>
    /// This delegate indentifies the diagnosticsDelegate which will be used to update the diagnostics messages of the calling operation
    /// </summary>
    /// <param name="message">message which should be updated in the diagnostics view</param>
    public delegate void DiagnosticsMessageDelegate(string message);

    /// <summary>
    /// Takes no arguments; the handler must get any component details from its own state.
    /// </summary>
    public delegate void ComponentDetailsDelegate();
}//namespace
