/*
 * Shows a form that lists certificate names for Host and reports the selected row. Host and
 * Certificates are read only in the Load handler, so they must be set before the form is shown.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the user pick one of several client certificates for a host; Result is the index of
    /// the chosen entry in Certificates.
    /// </summary>
    public class CertificateSelectorDialog : Form
    {
        private readonly Label _host = new Label { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(8) };
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        private readonly Button _ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public CertificateSelectorDialog()
        {
            Text = "Select a certificate";
            Width = 500;
            Height = 300;
            // WinForms docks the last-added control first, so the button and label take their
            // edges and the list fills the rest.
            Controls.Add(_list);
            Controls.Add(_host);
            Controls.Add(_ok);
            AcceptButton = _ok;
            Load += (sender, e) =>
            {
                _host.Text = $"Select a certificate to authenticate to {Host}";
                _list.DataSource = Certificates;
                // The first entry is preselected, so pressing OK at once picks index 0.
                _list.SelectedIndex = 0;
            };
        }

        public string Host { get; set; }

        public List<string> Certificates { get; set; }

        /// <summary>
        /// With no selection the index is -1, which is reported as 0, the first entry.
        /// </summary>
        public int Result => _list.SelectedIndex < 0 ? 0 : _list.SelectedIndex;
    }
}
