/*
 * Maps cells of a C1FlexGrid to indexes by reading the tag data that a C1FlexGridCellStyle keeps
 * per cell, where row 0 holds the column header tags. getEosIndex turns a row's "EOS" cell into a
 * position in eosName, and getCoeffIndex turns a column header such as "C3" into a zero-based
 * coefficient index.
 */
using System;

using System.Xml.XPath;
using System.Xml.Serialization;
using C1.Win.C1FlexGrid;

using System.Windows.Forms;

namespace TDMCtlLib
{
    public class AlphaGuiUtilData
    {
        private string[] eosName;

        public AlphaGuiUtilData()
        {
            // The order fixes the index that getEosIndex returns: "SRK" is 0, "PR" is 1,
            // "UNIWAALS" is 2.
            eosName = new string[] { "SRK", "PR", "UNIWAALS" };
        }

        public string[] EOSNAME
        {
            get { return eosName; }
        }


        public int getEosIndex(int rowIndex, C1.Win.C1FlexGrid.C1FlexGrid _flexGrid, C1FlexGridCellStyle csStyle)
        {
            int eosIndex = -1;
            String eosSetup = "";
            Object[] tagData = null;
            // Column 0 is skipped. The header match ignores case, but the cell value is later
            // compared to eosName with exact case.
            for (int cols = 1; cols < _flexGrid.Cols.Count; cols++)
            {
                tagData = (object[])csStyle.getTagData(0, cols);
                if (tagData != null && tagData[0].ToString().ToUpper().Equals("EOS"))
                {
                    eosSetup = ((object[])csStyle.getTagData(rowIndex, cols))[0].ToString();
                    break;
                }
            }

            // If no "EOS" header exists, eosSetup stays empty, nothing matches, and the result is
            // -1.
            for (int i = 0; i < eosName.Length; i++)
            {
                if (eosName[i].Equals(eosSetup))
                {
                    eosIndex = i;
                    break;
                }
            }
            return eosIndex;
        }

        public int getCoeffIndex(int colIndex, C1.Win.C1FlexGrid.C1FlexGrid _flexGrid, C1FlexGridCellStyle csStyle)
        {

            try
            {
                Object[] tagData = null;

                tagData = (object[])csStyle.getTagData(0, colIndex);

                string parameter = tagData[0].ToString();
                // Every "C" is removed before parsing, so "C3" gives 3 - 1 = 2. Any failure, such
                // as a null tag or a non-numeric rest, lands in the catch and returns -1.
                int coeffIndex = Convert.ToInt16(parameter.Replace("C", "")) - 1;
                return coeffIndex;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return -1;
            }
        }

    }


}
