using System.Windows.Forms;
using C1.Win.C1Chart;
namespace TDMCtlLib
{
	/// <summary>
	/// enum to specifiy the type of axis(.i.e. X or Y)
	/// </summary>
	public enum e_AxisType
	{  X, Y };
	
	/// <summary>
	/// enum to specifiy the mode of axis(Linear, Log[=0] or Reverse[=1)
	/// </summary>
	public enum e_AxisMode
	{ NORMAL = -1, LOG, INVERSE };
	
}//namespace
