using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System.IO;

namespace TDMAccess
{
    /// <summary>
    /// List of slates in the application.
    /// Each slate is a list of thermodynamic types (gas,liquid etc) that
    /// a user selected
    /// </summary>
    [XmlRoot]
    public class MethodSlates
    {
        /// <summary>
        /// propert for returning the methodslates object
        /// </summary>
        public static MethodSlates SLATES
        {
            get
            {
                return msl;
            }
        }
        [XmlElement("Slate")]
        public MethodSlate[] Items;
        /// <summary>
        /// One static instance shared by the whole application; set either by initialize or by
        /// deserialize.
        /// </summary>
        private static MethodSlates msl;

        /// <summary>
        /// function to initialize the slate. 
        /// </summary>
        /// <param name="slates">slate object</param>
        public static void initialize(MethodSlates slates)
        {
            msl = slates;
        }

        /// <summary>
        /// static method that returns the names (IDs) of slates so that they can be
        /// compared to see if the user has activated the thermo dependency for the property
        /// </summary>
        /// <returns></returns>
        public static ArrayList getSlateIDs()
        {
            if (msl == null) return null;
            ArrayList slateIDs = new ArrayList();
            // A file with no Slate elements may leave Items null; that too means no slates are set.
            if (msl.Items == null) return null;
            for (int i = 0; i < msl.Items.Length; i++)
            {
                slateIDs.Add(msl.Items[i].ID);
            }
            return slateIDs;
        }

        /// <summary>
        /// Static deserialize method that is called to deserialize the xml file into a programmer
        /// accessible object. This gets called during the initial loading of the data
        /// </summary>
        public static void deserialize(string infoFile)
        {
            // A missing file leaves any earlier slates in place.
            if (!File.Exists(infoFile)) return;

            System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(MethodSlates));
            System.IO.StreamReader file = new System.IO.StreamReader(infoFile);
            try
            {
                msl = (MethodSlates)reader.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
        }
    }
/// <summary>
/// Each thermodynamic feature (gas, liquid etc) and thermo calcuations (vapor pressure, enthalpy etc)
/// </summary>
    public class MethodSlate
    {
        /// <summary>
        /// thermo calcuations/features
        /// </summary>
        [XmlElement("Calculate")]
        public MethodCalculate[] Calculate;

        /// <summary>
        /// thermo type/features
        /// </summary>
        [XmlAttribute]
        public string ID;
    }
/// <summary>
/// method to break out thermo and calculate text into separate string
/// </summary>
    public class MethodCalculate
    {
        /// <summary>
        /// TYPE and NAME have no setters, so the serializer skips them. The element text in Value
        /// is the only serialized form.
        /// </summary>
        [XmlIgnore]
        public string TYPE
        {
            get { return mType; }
        }
        /// <summary>
        /// Returns the text after the first space. For example, "Liquid Density" gives type
        /// "Liquid" and name "Density".
        /// </summary>
        public string NAME
        {
            get { return mName; }
        }


        /// <summary>
        /// function that gets called to XML serializer to set the a value
        /// </summary>
        [XmlText]
        public string Value
        {
            get 
            {  
                // When nothing has been parsed this returns a single space, because both fields
                // start empty.
                return mType + " " + mName;
            }
            set
            {
                scanList(value);
            }
        }
        private string mType="";
        private string mName="";

     /// <summary>
     /// internal method called to break out the text string into type and name
     /// </summary>
     /// <param name="inVal">string that is getting broken out</param>
        private void scanList(string inVal)
        {
            if (inVal == null) return;
            inVal = inVal.Trim();
            int pos = inVal.IndexOf(" ");
            // Text without a space is ignored, leaving any earlier type and name in place. Only
            // the first space splits the text; the rest stays in the name.
            if (pos != -1)
            {
                mType = inVal.Substring(0, pos);
                inVal = inVal.Substring(pos+1);
                mName = inVal;
            }
        }
    }
}
