using System;

namespace Ixvoto.Math
{
	/// <summary>
	/// Put colors here and include the 'using Ixvoto.Math' statement in .aspx or .cs file.
	/// The colors are in the format of RRGGBB or RRGGBBAA. AA determines opacity.
	///   FF is opaque and 00 is 100% transparent.
	/// </summary>
	public static class Color
	{
		/// <summary>
		/// Values are "#RRGGBB" strings written as fill and border colour attributes of the GraphML
		/// output; no alpha byte is used here, so every colour is opaque.
		/// </summary>
		public static string Red { get { return "#ff0000"; } }
		public static string Green { get { return "#00ff00"; } }
		public static string Blue { get { return "#3366ff"; } }
		public static string Yellow { get { return "#ffff00"; } }
		public static string LightYellow { get { return "#ffffcc"; } }
		public static string Black { get { return "#000000"; } }
		public static string White { get { return "#ffffff"; } }
		public static string Grey { get { return "#cccccc"; } }
		public static string LightBlue { get { return "#99ccff"; } }
		public static string Orange { get { return "#ff9900"; } }
	}
}
