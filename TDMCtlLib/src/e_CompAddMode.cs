/*
 * Defines five values, KNOWN through UPDATE, numbered consecutively from zero.
 */
using System.Windows.Forms;
using C1.Win.C1FlexGrid;


namespace TDMCtlLib
{
	public enum e_CompAddMode 
	{ 
		KNOWN = 0,NEW, COPY, THERMOML, UPDATE
	} ;


}//namespace
