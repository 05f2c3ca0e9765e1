using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using TDMCtlLib;
using TDMAccess;

using RegressCtlLib;

namespace TDMBelbeno
{
	/// <summary>
	/// TDMSettings
	/// </summary>
	[Serializable()]
	[XmlRoot("TDMSettings")]
	public class TDMSettings
	{
		[XmlElement(ElementName="KeepLogDays")]
			public int KeepLogDays { get{return keepLogDays;} set {keepLogDays = value;} }
		/// <summary>
		/// Default is 7 unless the settings XML gives another value.
		/// </summary>
		private int keepLogDays=7;

		TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();

		/// <summary>
		/// TDMSettings
		/// </summary>
		public TDMSettings()
		{
		}

		/// <summary>
		/// Makes sure the diagnostics log folder below the user's
		/// Documents folder exists. If this fails, an entry is
		/// written to the system event log.
		/// </summary>
		public void openLogs()
		{
			try
			{
				string myDocsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				// If the Documents path is null, an empty prefix is used, so the log path becomes
				// a path under the current drive root.
				if (myDocsPath == null)
				{
					MessageBox.Show("Unable to retrieve user's Documents folder setting","'MyDocuments' Missing");
					myDocsPath = "";
				}

				string logPath = myDocsPath + @"\SimSci\InstallationDiagnostics";
				if( ! Directory.Exists(logPath))
					Directory.CreateDirectory(logPath);
				// Checked again, so a failed create is reported to the user, not passed over
				// silently.
				if (! Directory.Exists(logPath))
				{
					MessageBox.Show("Unable to crate the folder for diagnostics log at:\n" + logPath, "LogFolder Creation Failed");
				}
				string ver = TDMInstallInfo.GetInstance().TDMMajorVer.ToString() + TDMInstallInfo.GetInstance().TDMMinorVer.ToString();
		}
			catch (Exception e)
			{
				// Writing to the event log can fail too; that error is swallowed so that opening
				// the logs never throws.
				try
				{
					SysEventLog.WriteEntry("TDM Log creation failed - diagnostics logging unavailable", "TDMSettings:openLogs",101, "error");
				}
				catch (Exception ee)
				{ 
					// Do nothing - give up this last attempt
				}
			}
		}
	}
}
