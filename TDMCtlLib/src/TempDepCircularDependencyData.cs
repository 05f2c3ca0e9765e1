using System;
using System.Collections;
using System.Text;
using TDMAccess;
using System.Windows.Forms;

namespace TDMCtlLib
{
    /// <summary>
    /// Fixed tables of correlation rules, each checked method showing a warning dialog when a
    /// selection breaks a rule.
    /// </summary>
    public class TempDepCircularDependencyData
    {
        private Hashtable mapEqnDependentOnCorrId = null; 
        private Hashtable mapEqnToValidCorr = null;

        /// <summary>
        /// 1. Variable Name:mapEqnDependentOnCorrId
        /// Stores the Correlation Number as Key and Array of Correlation Indices 
        /// that are not allowed for Estimation.   
        /// 2. Variable Name:mapEqnToValidCorr
        /// Stores Key as Correlation Number and Array of valid input property
        /// Correlation Indices as value
        /// </summary>
        public TempDepCircularDependencyData()
        {
            mapEqnDependentOnCorrId = new Hashtable();
            // Correlation 38 depends on correlation indices 4 and 0; using it to estimate either
            // one is refused.
            mapEqnDependentOnCorrId.Add(38, new int[] { 4, 0 });
            mapEqnDependentOnCorrId.Add(54, new int[] { 1 });          

            mapEqnToValidCorr = new Hashtable();
            // Correlations 47 and 48 may only be chosen for correlation index 0.
            mapEqnToValidCorr.Add(47, new int[] { 0 });
            mapEqnToValidCorr.Add(48, new int[] { 0 });
        }

        /// <summary>        
        /// Returns true if correlation number does not have dependency on given correlation index. 
        /// </summary>
        /// <param name="eqnNumber"></param>
        /// <param name="tempDepCorr"></param>
        /// <returns></returns>
        public bool IsEqnNotDependentOnCorrId(int eqnNumber, int tempDepCorr)
        {
            ArrayList msg = new ArrayList();
            bool blnValid = true;
            // Correlation numbers absent from the table have no dependency and always pass.
            if (mapEqnDependentOnCorrId.Contains(eqnNumber))
            {
                int[] arrTempDepProp = (int[])mapEqnDependentOnCorrId[eqnNumber];
                int len = arrTempDepProp.Length;
                for (int i = 0; i < len; i++)
                {
                    // The whole dependency list is collected, not just the match, so the message
                    // names every property the correlation needs.
                    string str = Enum.GetName(typeof(TempDepCompData.CorrelationIndex), arrTempDepProp[i]);
                    if (arrTempDepProp[i] == tempDepCorr)
                        blnValid = false;
                    msg.Add(str);
                }

                if (!blnValid)
                { 
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder temp = new StringBuilder("");
                    foreach (string s in msg)
                        sb.Append(s + ",");
                 
                    temp.Append("Correlation " + eqnNumber.ToString() +
                    " has a dependency on the properties(" + sb.ToString() + "),");
                    temp.Append(" hence selection of this correlation ");
                    temp.Append(" for ");
                    temp.Append(sb.ToString());
                    temp.Append("# will make it unfeasible for property estimation.");
                    temp.Append("Please select any other correlation.");
                    // Both Replace calls strip the trailing comma left by the join loop, using ")"
                    // and the "#" marker as anchors; "#" never reaches the user.
                    temp.Replace(",)", ")");
                    temp.Replace(",#", "");                    

                    MessageBox.Show(temp.ToString(),
                    "Invalid Correlation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                }
            }
            return blnValid;
        }

        /// <summary>
        /// Returns true if correlation number is valid corresponding to the property selected. 
        /// </summary>
        /// <param name="eqnNumber"></param>
        /// <param name="tempDepCorr"></param>
        /// <returns></returns>
        public bool IsEqnApplicableToCorrId(int eqnNumber, int tempDepCorr)
        {
            ArrayList msg = new ArrayList();
            // Correlation numbers absent from this table are applicable to any property, so
            // validity starts true for them and false for listed ones.
            bool blnValid = mapEqnToValidCorr.Contains(eqnNumber);
            bool isRangeValid = !blnValid;

            if (blnValid)
            {
                int[] arrValidProp = (int[])mapEqnToValidCorr[eqnNumber];
                int len = arrValidProp.Length;
                for (int i = 0; i < len; i++)
                {
                    string str = Enum.GetName(typeof(TempDepCompData.CorrelationIndex), arrValidProp[i]);
                    if (arrValidProp[i] == tempDepCorr)
                        isRangeValid = true;
                    msg.Add(str);
                }

                if (!isRangeValid)
                {                    
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder temp = new StringBuilder("");
                    foreach (string s in msg)
                        sb.Append(s + ",");
                    
                    temp.Append("Correlation " + eqnNumber.ToString() + 
                        " is applicable only to properties(" + sb.ToString() + ").\n");
                    temp.Append(" Please select other correlation number. ");
                    // Only the ",)" form is cleaned here; there is no "#" marker in this message.
                    temp.Replace(",)", ")");
                    
                    MessageBox.Show(temp.ToString(),
                    "Invalid Correlation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            return isRangeValid;
        }

        /// <summary>
        /// Returns true if circular dependency exists.
        /// 1. If a user selects a correlation for a given property  which has dependency on another property,
        /// but doesn't estimates that property through a different correlation(that doesn't have dependency
        /// on the property with which this property has a dependency)
        /// 2. If User estimates a correaltion with dependency on more than one property. The user may
        /// select the the correlations of dependent properties but may do one failure to select.
        /// </summary>
        /// <param name="currentEqnNum"></param>
        /// <param name="dataAc"></param>
        /// <param name="dbName"></param>
        /// <param name="compName"></param>
        /// <returns></returns>
        public bool IsCircularDependencyExists(int currentEqnNum, LMDataAccess dataAc, string dbName, string compName)
        {
            bool isCircularDep = false;
            ArrayList arrTemp = new ArrayList();
            ArrayList msg = new ArrayList();

            if (mapEqnDependentOnCorrId.Contains(currentEqnNum))
            {
                int[] array = (int[])mapEqnDependentOnCorrId[currentEqnNum];
                int count = array.Length;
                object returnData;
                for (int i = 0; i < count; i++)
                {
                    // Reads the stored correlation of each dependency property for the component;
                    // the result is cast to TempDepCompData without a null check, so the read must
                    // yield that type.
                    dataAc.getPureComponentData(dbName, "PURECOMP",
                        8, array[i], compName, out returnData);
                    string str = Enum.GetName(typeof(TempDepCompData.CorrelationIndex), array[i]);
                    // A circular dependency exists when a property this correlation depends on is
                    // itself estimated with the same correlation, e.g. correlation 38 stored for
                    // index 4.
                    if (((TempDepCompData)returnData).EQNNUM == currentEqnNum)
                    {                        
                        arrTemp.Add(str);
                        isCircularDep = true;
                    }
                    msg.Add(str);
                }
            }
            
            // Every dependency is checked before reporting, so one dialog lists all offending
            // properties.
            if (isCircularDep)
            {
                StringBuilder temp1 = new StringBuilder("");
                StringBuilder temp2 = new StringBuilder("");
                StringBuilder temp3 = new StringBuilder("");
        
                foreach (string s in msg)
                    temp1.Append(s + ",");
                foreach (string s in arrTemp)
                    temp2.Append(s + ",");

                temp3.Append("Correlation " + currentEqnNum.ToString() +
                " has a dependency on the properties(" + temp1.ToString() + ").\n");
                // The component name is inserted verbatim; a name containing ",)" would also be
                // altered by the Replace below.
                temp3.Append("For the component(" + compName +") the correlation " + currentEqnNum.ToString() +
                    " is being used for the  properties(" + temp2.ToString() + "),\n");
                temp3.Append("which makes it unfeasible for property estimation.");
                temp3.Replace(",)", ")");

                MessageBox.Show(temp3.ToString(),
                "Invalid dependent property correlation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return isCircularDep;
        }
    }
}
