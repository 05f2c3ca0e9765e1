/*
 * Constants for materials: pipe material list indices with their material-number or name strings,
 * and a separate packing and seal-body material list. Each index is a small short, starting at 0
 * and increasing by one within its list, so it can serve as a list position. A string is defined
 * once per material, and both lists share it by name suffix. Nothing here links an index to its
 * string; any mapping between them is kept by name alone.
 */
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace HydraulicDLL
{
    /// <summary>
    /// StandardModule makes the class behave as a Visual Basic module, so VB code can use these
    /// constants without the class name.
    /// </summary>
    [StandardModule()]
    sealed class Constants
    {
        // Materialien Rohrleitung
        public const short IDX_INT_MAT_1_4000 = 0;
        /// <summary>
        /// Pipe material indices run 0 to 24 with no gaps. Their order is neither alphabetical nor
        /// by material number.
        /// </summary>
        public const short IDX_INT_MAT_1_4301 = 1;
        public const short IDX_INT_MAT_1_4404 = 2;
        public const short IDX_INT_MAT_1_4539 = 3;
        public const short IDX_INT_MAT_2_4602 = 4;
        public const short IDX_INT_MAT_3_0255 = 5;
        public const short IDX_INT_MAT_1_0330 = 6;
        /// <summary>
        /// NONE is a regular entry at index 7, not a sentinel at the end of the list, so code that
        /// loops over indices will include it.
        /// </summary>
        public const short IDX_INT_MAT_NONE = 7;
        public const short IDX_INT_MAT_GRP = 8;
        public const short IDX_INT_MAT_PFA = 9;
        public const short IDX_INT_MAT_PP = 10;
        public const short IDX_INT_MAT_PVC = 11;
        public const short IDX_INT_MAT_PVDF = 12;
        public const short IDX_INT_MAT_GRAPHITE = 13;
        public const short IDX_INT_MAT_1_4541 = 14;
        public const short IDX_INT_MAT_1_4571 = 15;
        public const short IDX_INT_MAT_CERAMIC = 16;
        public const short IDX_INT_MAT_3_7025 = 17;

        /// <summary>
        /// The second pipe group carries on at 18 after 17. Appending new materials at the next
        /// free value leaves every existing index unchanged; inserting one in sorted order would
        /// shift the indices after it.
        /// </summary>
        public const short IDX_INT_MAT_1_4307 = 18;
        public const short IDX_INT_MAT_1_4435 = 19;
        public const short IDX_INT_MAT_1_4439 = 20;
        public const short IDX_INT_MAT_1_4462 = 21;
        public const short IDX_INT_MAT_2_4360 = 22;
        public const short IDX_INT_MAT_2_4819 = 23;
        public const short IDX_INT_MAT_2_4856 = 24;

        // Werkstoff-Nummern
        public const string DIN_MAT_1_4000 = "1.4000";
        public const string DIN_MAT_1_4301 = "1.4301";
        public const string DIN_MAT_1_4404 = "1.4404";
        public const string DIN_MAT_1_4539 = "1.4539";
        public const string DIN_MAT_2_4602 = "2.4602";
        public const string DIN_MAT_3_0255 = "3.0255";
        public const string DIN_MAT_1_0330 = "1.0330";
        /// <summary>
        /// Non-metal entries use plain names instead of material numbers. Graphite and Ceramic are
        /// mixed case, while the others are upper case.
        /// </summary>
        public const string DIN_MAT_NONE = "NONE";
        public const string DIN_MAT_GRP = "GRP";
        public const string DIN_MAT_PFA = "PFA";
        public const string DIN_MAT_PP = "PP";
        public const string DIN_MAT_PVC = "PVC";
        public const string DIN_MAT_PVDF = "PVDF";
        public const string DIN_MAT_GRAPHITE = "Graphite";
        public const string DIN_MAT_1_4541 = "1.4541";
        public const string DIN_MAT_1_4571 = "1.4571";
        public const string DIN_MAT_CERAMIC = "Ceramic";
        public const string DIN_MAT_3_7025 = "3.7025";

        public const string DIN_MAT_1_4307 = "1.4307";
        public const string DIN_MAT_1_4435 = "1.4435";
        public const string DIN_MAT_1_4439 = "1.4439";
        public const string DIN_MAT_1_4462 = "1.4462";
        public const string DIN_MAT_2_4360 = "2.4360";
        public const string DIN_MAT_2_4819 = "2.4819";
        public const string DIN_MAT_2_4856 = "2.4856";

        // Materialien Packung u. anderer Dichtkörper
        public const short IDX_PACK_MAT_1_0330 = 0;
        /// <summary>
        /// The packing list is numbered on its own, so the same material has a different index in
        /// each list. For example, 1.4301 is 1 as a pipe material and 3 as a packing material.
        /// </summary>
        public const short IDX_PACK_MAT_1_4000 = 1;
        public const short IDX_PACK_MAT_1_4016 = 2;
        public const short IDX_PACK_MAT_1_4301 = 3;
        public const short IDX_PACK_MAT_1_4306 = 4;
        public const short IDX_PACK_MAT_1_4404 = 5;
        public const short IDX_PACK_MAT_1_4435 = 6;
        public const short IDX_PACK_MAT_1_4439 = 7;
        public const short IDX_PACK_MAT_1_4462 = 8;
        public const short IDX_PACK_MAT_1_4512 = 9;
        public const short IDX_PACK_MAT_1_4529 = 10;
        public const short IDX_PACK_MAT_1_4539 = 11;
        public const short IDX_PACK_MAT_1_4541 = 12;
        public const short IDX_PACK_MAT_1_4571 = 13;
        public const short IDX_PACK_MAT_2_0060 = 14;
        public const short IDX_PACK_MAT_2_0321 = 15;
        public const short IDX_PACK_MAT_2_4360 = 16;
        public const short IDX_PACK_MAT_2_4602 = 17;
        public const short IDX_PACK_MAT_2_4610 = 18;
        public const short IDX_PACK_MAT_2_4617 = 19;
        public const short IDX_PACK_MAT_2_4819 = 20;
        public const short IDX_PACK_MAT_3_0255 = 21;
        public const short IDX_PACK_MAT_3_7025 = 22;
        public const short IDX_PACK_MAT_PP = 23;
        public const short IDX_PACK_MAT_PVDF = 24;
        public const short IDX_PACK_MAT_PFA = 25;
        public const short IDX_PACK_MAT_PP_PAN = 26;
        public const short IDX_PACK_MAT_CERAMIC = 27;
        public const short IDX_PACK_MAT_GRAPHITE = 28;
        public const short IDX_PACK_MAT_1_0338 = 29;
        /// <summary>
        /// OTHER is 30 and is followed by 31 and 32, so it is not the last index of the packing
        /// list.
        /// </summary>
        public const short IDX_PACK_MAT_OTHER = 30;

        public const short IDX_PACK_MAT_1_4307 = 31;
        public const short IDX_PACK_MAT_2_4856 = 32;


        // Werkstoff-Nummern
        public const string DIN_MAT_1_4016 = "1.4016";
        /// <summary>
        /// These strings cover only the packing materials that have no pipe entry. Packing
        /// materials that also appear in the pipe list use the DIN_MAT_ strings above.
        /// </summary>
        public const string DIN_MAT_1_4306 = "1.4306";
        public const string DIN_MAT_1_4512 = "1.4512";
        public const string DIN_MAT_1_4529 = "1.4529";
        public const string DIN_MAT_2_0060 = "2.0060";
        public const string DIN_MAT_2_0321 = "2.0321";
        public const string DIN_MAT_2_4610 = "2.4610";
        public const string DIN_MAT_2_4617 = "2.4617";
        /// <summary>
        /// This code contains a slash, unlike the other codes.
        /// </summary>
        public const string DIN_MAT_PP_PAN = "PP/PAN";
        public const string DIN_MAT_1_0338 = "1.0338";

    }
}
