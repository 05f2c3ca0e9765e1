using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;


namespace TDMAccess
{
    /// <summary>
    /// Lookup table of property descriptions, display names and units, loaded from PropInfo.xml in
    /// the help folder.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PropertyInfo")]
    public class PureCompInfo
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Property")]
        public DescInfo[] PropInfo
        {
            get
            {
                return allDesc;
            }
            set
            {
                allDesc = value;
            }
        }

        /// <summary>
        /// The backing field is static, so every instance, including one made by the XML
        /// serializer, shares the same array. The last object deserialized replaces it for all
        /// callers.
        /// </summary>
        private static DescInfo[] allDesc = new DescInfo[0];
        #region Constructors

        /// <summary>
        /// On first use this creates an empty instance and then tries to load the file. If
        /// PropInfo.xml is missing, the empty instance stays and allDesc remains empty, so the
        /// lookup methods below fall back to their defaults.
        /// </summary>
        public static PureCompInfo getInstance()
        {
            if (_instance == null)
            {
                _instance = new PureCompInfo();
                // When the file exists, deserialize replaces _instance, so the object created just
                // above is discarded.
                deserialize();
            }
            return _instance;
        }

        public PureCompInfo()
        {
        }
        #endregion
        #region Methods

        /// <summary>
        /// This Static deserialize method is called in TDMProps once to fill in the vector list to be used for the Auto and
        /// Appropriate filters.
        /// </summary> 
        ///
        public static void deserialize()
        {
            string filename = TDMInstallInfo.GetInstance().HELPDIRPATH + "\\PropInfo.xml";
            // A missing file is silently ignored, with no exception, and any previously loaded
            // data is kept.
            if (!File.Exists(filename)) return;

            System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(PureCompInfo));
            using (System.IO.StreamReader file = new System.IO.StreamReader(filename))
            {
                _instance = (PureCompInfo)reader.Deserialize(file);
            }
        }

        /// <summary>
        /// Writes the current singleton back to PropInfo.xml, truncating the old file. Property
        /// entries come from the shared static array.
        /// </summary>
        public static void serialize()
        {
            string filename = TDMInstallInfo.GetInstance().HELPDIRPATH + "\\PropInfo.xml";
            System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(PureCompInfo));
            System.IO.Stream s = System.IO.File.Open(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            writer.Serialize(s, _instance);
            s.Close();
        }

        /// <summary>
        /// This method is called by the propertyinfo class to determine if the specified property has the REQUIRED
        /// attribute set.
        /// </summary>      
        public bool isRequired(string prop)
        {
            for (int i = 0; i < allDesc.Length; i++)
            {
                // A null display name is treated as empty, so that a prop equal to an empty string
                // can still match.
                string dispName = "";
                if (allDesc[i].DISPLAYNAME != null) dispName = allDesc[i].DISPLAYNAME;
                // The name and the display name are both compared case-insensitively. For example,
                // prop "tc" matches a display name "TC" or "Tc". A null NAME throws.
                if (prop.ToUpper() == allDesc[i].NAME.ToUpper() || prop.ToUpper() == dispName.ToUpper())
                {
                    // The first matching entry wins; later duplicates are never consulted.
                    return allDesc[i].REQUIRED;

                }
            }
            // Unknown properties count as not required.
            return false;
        }

        /// <summary>
        /// Method that is called by PropertiyInfo to retrieve the units for the specified property
        /// </summary>
        /// <param name="prop">Property Name</param>
        /// <param name="UOMclass">UOM Class that the property is a part of</param>
        /// <param name="unit">units of the property</param>
        /// <returns>returns any warning message that needs to be displayed to the user</returns>
        public string getUOMInfo(string prop, out string UOMclass, out string unit)
        {
            string retError = "";
            UOMclass = "";
            unit = "";

            for (int i = 0; i < allDesc.Length; i++)
            {
                // Only NAME is matched here, not the display name. On no match, both outputs stay
                // empty and an empty string is returned.
                if (prop.ToUpper() == allDesc[i].NAME.ToUpper())
                {
                    if (allDesc[i].UOM != null)
                        UOMclass = allDesc[i].UOM;

                    if (allDesc[i].UNIT != null)
                        unit = allDesc[i].UNIT;

                    // Returns the entry's unsupported-unit text as the warning; an empty string
                    // means there is nothing to show.
                    if (allDesc[i].UNSUPPORTEDUOMTEXT != null)
                        retError = allDesc[i].UNSUPPORTEDUOMTEXT;

                    return retError;

                }
            }

            return retError;

        }

        /// <summary>
        /// This method is called by the PropertyInfo class to get the modified description and display name for the
        /// specified property. The modified description and display name are used for user visiblity.
        /// </summary>
        /// <param name="prop">Property that is being modified</param>
        /// <param name="description">output: the modified description</param>
        /// <param name="displayName">output: the modified display name</param>
        public void getPropInfo(string prop, out string description, out string displayName)
        {
            for (int i = 0; i < allDesc.Length; i++)
            {
                if (prop.ToUpper() == allDesc[i].NAME.ToUpper())
                {
                    description = allDesc[i].DESCRIPTION;
                    displayName = allDesc[i].DISPLAYNAME;
                    return;
                }
            }
            // An unknown property falls back to its own name for both outputs. A known entry may
            // return null for either output if the XML leaves it out.
            description = prop;
            displayName = prop;
        }

        /// <summary>
        /// This method is called by the PropertyInfo class to get the description and display name for the
        /// specified property. This returns specified modified description and display name as it applies
        /// to a bank which lets a user override the default description of a property.
        /// </summary>
        /// <param name="bankType">parent bank for the property</param>
        /// <param name="prop">Property that is being modified</param>
        /// <param name="description">output: the modified description</param>
        /// <param name="displayName">output: the modified display name</param>
        public void getPropInfo(string bankType, string prop, out string description, out string displayName)
        {

            // SRK, SRKO, PR and PRO all get the same KIJ4 override; the comparison is
            // case-insensitive.
            bool isSRK = false;
            if (bankType != null)
            {
                switch (bankType.ToUpper())
                {
                    case "SRK":
                    case "SRKO":
                    case "PR":
                    case "PRO":
                        isSRK = true;
                        break;
                }
            }

            // Bank-specific overrides are checked before the general table. Any other bank or
            // property falls through to the name lookup.
            if (isSRK && prop.ToUpper().Equals("KIJ4"))
            {
                description = "kijd";
                displayName = "kijd";
            }
            else if (bankType != null && bankType.ToUpper().Equals("WILSON") && prop.ToUpper().Equals("FORM"))
            {
                description = "UOM";
                displayName = "UOM";
            }
            else
                getPropInfo(prop, out description, out displayName);
        }

        /// <summary>
        /// Class which contains the description, display name and units of a property
        /// </summary>
        [XmlRoot("Information")]
        public class DescInfo
        {
            [System.Xml.Serialization.XmlElementAttribute(ElementName = "Name")]
            public string NAME
            {
                get
                {
                    return m_name;
                }
                set
                {
                    m_name = value;
                }
            }

            string m_name = null;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "Description")]
            public string DESCRIPTION
            {
                get
                {
                    return m_description;
                }
                set
                {
                    m_description = value;
                }
            }

            string m_description = null;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "DisplayName")]
            public string DISPLAYNAME
            { 
                get
                {
                    return m_displayName;
                }
                set
                {
                    m_displayName = value;
                }
            }
            string m_displayName = null;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "UOMClass")]
            public string UOM
            {
                get
                {
                    return m_uom;
                }
                set
                {
                    m_uom = value;
                }
            }

            string m_uom = null;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "Unit")]
            public string UNIT
            {
                get
                {
                    return m_unit;
                }
                set
                {
                    m_unit = value;
                }
            }
            string m_unit = null;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "Required")]
            public bool REQUIRED
            {
                get
                {
                    return m_required;
                }
                set
                {
                    m_required = value;
                }
            }
            bool m_required = false;

            [System.Xml.Serialization.XmlElementAttribute(ElementName = "UnsupportedUomText")]
            public string UNSUPPORTEDUOMTEXT
            {
                get
                {
                    return m_UnsuportedUomText;
                }
                set
                {
                    m_UnsuportedUomText = value;
                }
            }
            string m_UnsuportedUomText;

            public DescInfo()
            {
            }
            public DescInfo(string name, string descIn, string displayName)
            {
                this.NAME = name;
                this.DESCRIPTION = descIn;
                this.DISPLAYNAME = displayName;
            }
            public DescInfo(string name, string descIn, string displayName, string uom, string unit)
            {
                this.NAME = name;
                this.DESCRIPTION = descIn;
                this.DISPLAYNAME = displayName;
                this.UOM = uom;
                this.UNIT = unit;
            }

        }

        #endregion

        private static PureCompInfo _instance;
    }
}
