using System;
using System.Windows.Forms;

namespace TDMCtlLib
{
    /// <summary>
    /// Enum to identify the proper view at which UNIFAC Data Tab has to be switched(This is used 
    /// in Convert External Data Dialog Form(TDM3.0))
    ///  GROUPS - to switch to Groups View
    ///  STRUCT - to switch to Structure View
    ///  GIP - to switch to GIP data view
    /// </summary>
    public enum UNIFACDATATAB_VIEW
    {
        /// <summary>
        /// Order gives values 0, 1, 2; keep it if the values are stored or compared.
        /// </summary>
        GROUPS, STRUCT, GIP
    };

    /// <summary>
    /// Carries the inputs for reading UNIFAC group or GIP data from one data bank in a library.
    /// </summary>
    public struct UnifacGroupInfoCollection
    {
        /// <summary>
        /// When true the keys refer to GIP data, otherwise to group data.
        /// </summary>
        public bool isGipData;
        public string[] key1;
        public string[] key2;
        public string strLibLocation;
        public string strDbankName;
        public string strDbankType;
    }
    
}//end namespace
