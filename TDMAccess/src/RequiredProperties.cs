using System;
using System.Xml.Serialization;
using System.Collections;
using System.IO;

namespace TDMAccess
{
    /// <summary>
    /// Class that contains all the data related to properties that might be required by a method
    /// </summary>
    [XmlRoot]
    public class RequiredProperties
    {
        /// <summary>
        /// Filled from RequiredData.xml; each entry groups the methods of one calculation type, or
        /// the BASELINE set.
        /// </summary>
        [XmlElement("Property")]
        public RequiredProperty[] Items;

        /// <summary>
        /// IDs of the slates the user selected. setupRequired only uses slates whose ID appears
        /// here, and when it is null it uses none.
        /// </summary>
        public static ArrayList SELECTED
        {
            get
            {
                return selectedSlates;
            }
            set
            {
                selectedSlates = value;
            }
        }

        public static ArrayList REQPROPS
        {
            get
            {
                return requiredCProps;
            }
            set
            {
                requiredCProps = value;
            }
        }

        public static ArrayList ADDNLPROPS
        {
            get
            {
                return additionalCProps;
            }
            set
            {
                additionalCProps = value;
            }
        }
        private static RequiredProperties rps;
        private static ArrayList selectedSlates;
        private static ArrayList requiredCProps;
        private static ArrayList additionalCProps;

/// <summary>
/// method that goes thru the different thermo calculations that are running
/// and then sets up the items that are required by them based on the user input
/// for thermo model, etc.
/// </summary>
        public static void setupRequired()
        {
            try
            {
                requiredCProps = new ArrayList();
                additionalCProps = new ArrayList();
                MethodSlates slates = MethodSlates.SLATES;
                // Both lists are reset before this check, so with no data every isRequired and
                // isAdditional call returns false.
                if (rps == null) return;

                for (int i = 0; i < rps.Items.GetLength(0); i++)
                {
                    if (rps.Items[i].ID.ToUpper() == "BASELINE")
                    {
                        for (int j = 0; j < rps.Items[i].Method.GetLength(0); j++)
                        {
                            if (rps.Items[i].Method[j].REQ != null)
                                requiredCProps.AddRange(rps.Items[i].Method[j].REQ);
                            if (rps.Items[i].Method[j].ADDN != null)
                                additionalCProps.AddRange(rps.Items[i].Method[j].ADDN);
                        }
                        break;
                    }
                }

                //now add the required fields based on selected thermodynamics
                if (slates != null)
                {
                    for (int i = 0; i < slates.Items.Length; i++)
                    {

                        if (selectedSlates != null)
                        {
                            if (selectedSlates.IndexOf(slates.Items[i].ID) == -1) //not an item that is on pdf
                                continue;

                            for (int k = 0; k < slates.Items[i].Calculate.GetLength(0); k++) //for all calculations related to this type
                            {
                                bool found = false;

                                //search thru required items list to find the item
                                for (int j = 0; j < rps.Items.GetLength(0); j++)
                                {
                                    for (int p = 0; p < rps.Items[j].Method.GetLength(0); p++)
                                    {
                                        // The match needs both the calculation type equal to the
                                        // property-group ID and the calculation name equal to the
                                        // method ID, compared case-insensitively. Only the first
                                        // match is used.
                                        if ((rps.Items[j].ID.ToUpper() == slates.Items[i].Calculate[k].TYPE.ToUpper()) &&
                                            (rps.Items[j].Method[p].ID.ToUpper() == slates.Items[i].Calculate[k].NAME.ToUpper()))
                                        {
                                            found = true;
                                            if (rps.Items[j].Method[p].REQ != null)
                                                addRangeUnique(ref requiredCProps, rps.Items[j].Method[p].REQ);
                                            if (rps.Items[j].Method[p].ADDN != null)
                                                addRangeUnique(ref additionalCProps, rps.Items[j].Method[p].ADDN);

                                            break;
                                        }
                                    }
                                    if (found)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (SystemException error)
            {
                // Rethrowing this way resets the stack trace to this line.
                throw error;
            }
        }


/// <summary>
/// bool method to find out if the given property is a required filter property, so that
/// properties that are required for a particular method are correctly filtered for a user
/// </summary>
/// <param name="propName">name of the property</param>
/// <returns>bool indicating if its required or not</returns>
        public static bool isRequired(string propName)
        {
            if (requiredCProps != null)
            {

                // The stored lists are upper case, because scanList upper-cases every token, so
                // the name is upper-cased to match. A null propName throws.
                if (requiredCProps.IndexOf(propName.ToUpper()) != -1)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }

        }

/// <summary>
/// Bool method to find out if the given property is an additional filter property, so that
/// properties that are required for a particular method are correctly filtered for a user
/// </summary>
/// <param name="propName">name of the property</param>
/// <returns>bool indicating if its additional or not</returns>
        public static bool isAdditional(string propName)
        {
            if (additionalCProps != null)
            {
                if (additionalCProps.IndexOf(propName.ToUpper()) != -1)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

/// <summary>
/// method to add the range of items to the correct calculate dependent filter whether 
/// additional or required
/// </summary>
/// <param name="inList">item to which to add the new unique values to</param>
/// <param name="addList">list of items to be added</param>
        private static void addRangeUnique(ref ArrayList inList, ArrayList addList)
        {
            for (int i = 0; i < addList.Count; i++)
            {
                if (inList.IndexOf(addList[i]) == -1)
                    inList.Add(addList[i]);
            }
        }

        /// <summary>
        /// Static deserialize method that is called to deserialize the XML file into a programmer
        /// accessible object. This gets called during the initial loading of the data
        /// </summary>
        public static void deserialize()
        {
            try
            {
                string filename = TDMInstallInfo.GetInstance().HELPDIRPATH + "\\RequiredData.xml";
                // A missing file leaves rps unchanged, or null on first load, which makes
                // setupRequired produce empty lists.
                if (!File.Exists(filename)) return;

                System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(RequiredProperties));
                using (System.IO.StreamReader file = new System.IO.StreamReader(filename))
                {
                    rps = (RequiredProperties)reader.Deserialize(file);
                }
            }
            catch (SystemException error)
            {
                throw error;
            }
        }
/// <summary>
/// function used by the developer to set up required data and then write out the xml file based
/// on the values set by the program
/// </summary>
        public static void serialize()
        {
            // Writes to a fixed path rather than the help folder, so it never overwrites
            // RequiredData.xml.
            string filename = "C:\\testvalid.xml";
            System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(RequiredProperties));
            System.IO.Stream s = System.IO.File.Open(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            writer.Serialize(s, rps);
            s.Close();
        }

    }
/// <summary>
/// Required Property
/// </summary>
    public class RequiredProperty
    {
        [XmlElement("Method")]
        public RequiredPropertyMethod[] Method;

        [XmlAttribute]
        public string ID;

    }
 /// <summary>
 /// Each method and the required and additional properties for that method
 /// </summary>

    public class RequiredPropertyMethod
    {
        [XmlElement]
        public string Future;

/// <summary>
/// method identification
/// </summary>
        [XmlAttribute]
        public string ID;

        [XmlIgnore]
        public ArrayList REQ
        {
            get 
            { 
                return m_Req;
            }
        }

        [XmlIgnore]
        public ArrayList ADDN
        {
            get
            {
                return m_Addn;
            }
        }

        ArrayList m_Req = null;
        ArrayList m_Addn = null;

        /// <summary>
        /// The XML form is a space-separated list. On read it is split into upper-case tokens, and
        /// on write it is joined with single spaces.
        /// </summary>
        [XmlElement]
        public string Required
        {
            get
            {
                if (m_Req != null)
                    return createList(m_Req);
                else return null;
            }
            set
            {
                scanList(value, ref m_Req);
            }
        }
        [XmlElement]
        public string Additional
        {
            get
            {
                if (m_Addn != null)
                    return createList(m_Addn);
                else return null;
            }
            set
            {
                scanList(value, ref m_Addn);
            }
        }

        /// <summary>
        /// Splits on single spaces and trims after each cut, so runs of spaces collapse. For
        /// example, " a  b c" becomes A, B, C. A null value leaves the existing list unchanged, but
        /// an empty string yields a list holding one empty entry.
        /// </summary>
        private void scanList(string inVal, ref ArrayList aList)
        {
            if (inVal == null) return;
            inVal = inVal.Trim();
            aList = new ArrayList();
            int pos = inVal.IndexOf(" ");
            while (pos != -1)
            {
                aList.Add(inVal.Substring(0, pos).ToUpper());
                inVal = inVal.Substring(pos + 1);
                inVal = inVal.Trim();
                pos = inVal.IndexOf(" ");
            }
            aList.Add(inVal.ToUpper());
        }

        private string createList(ArrayList aList)
        {
            System.Text.StringBuilder retBuf = new System.Text.StringBuilder();
 
            for (int i = 0; i < aList.Count; i++)
            {
                if (i != 0)
                    retBuf.Append(" ");
                retBuf.Append(aList[i].ToString());
            }
            return retBuf.ToString();
        }
    }
}
