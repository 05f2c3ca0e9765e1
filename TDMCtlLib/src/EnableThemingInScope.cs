using System;

namespace TDMCtlLib
{
	/// <summary>
	/// A scope in which the controls made are drawn with (or without) the Windows visual styles
	/// of an activation context, ended by Dispose. Here there are no activation contexts: the
	/// application's own visual style setting holds throughout, and the scope changes nothing.
	/// </summary>
	public class EnableThemingInScope : IDisposable
	{
		public EnableThemingInScope(bool enable)
		{
		}

		public void Dispose()
		{
		}
	}
}
