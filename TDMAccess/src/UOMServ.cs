using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace TDMAccess
{
        /// <summary>
        /// Process-wide unit service. It holds the master slate table, the property and class name
        /// maps read from UOMini.xml, and the names of user slates loaded from CustomUom.xml.
        /// </summary>
        public class UOMServ
        {
            private UOMWrapper userv;
            public static UOMServ _instance;
            public static UOMServ instance()
            {
                // If the constructor throws, _instance stays null, so the next call builds the
                // service again.
                if (_instance == null)
                    _instance = new UOMServ();
                if (_instance == null)
                {
                };
                return _instance;
            }
       
            /************ The Real Thermodynamics UOM ********************/
            //mapping FROM the master slate names TO the the UOM value store.
            // example: SI.Temperature --> ((key-->"SI", value-->(Propname--> "Temperature" & typeclass--> "Temperature" & UOM--> "K")))

            String[] masterSlateNames;
            private UOMProperty [,] mapMasterSlate2Uom = null;
            //mapping GUI property Name FROM UOM class type TO UOM class display name.
            //ex: "Temperature -->"Temperature"
            private Hashtable mapPropName2UomClass = null;
            //ex: "Temperature -->"Temperature"
            private Hashtable mapUomClass2PropName = null;
            private String [] strUomClassNames = null;
            private ArrayList userUomSlates = null;
            
            // <summary>
            /// initializes the UOMServ class.
            /// retrieves the master slate data from the database.
            /// converts to a display format.
            /// </summary>
	        private UOMServ()
	        {
				userUomSlates = new ArrayList();
				mapPropName2UomClass = new Hashtable();
				mapUomClass2PropName = new Hashtable();
				try
				{
					userv = new UOMWrapper();
					// The slate names must be loaded before line 89, which sizes the table by
					// their count.
					if (masterSlateNames == null)
						getMasterSlateNames();
				}
				catch (Exception ex)
				{
					throw ex;
				}

				try
				{
					String file_name = TDMInstallInfo.GetInstance().HELPDIRPATH+"\\UOMini.xml";
					if (File.Exists(file_name))
						Console.WriteLine("FILE EXISTS");

					XmlSerializer serializer = new XmlSerializer(typeof(TdmUomCfg));
					TdmUomCfg tto;
					TdmUomXml[] arrUom = new TdmUomXml[0];
					// File.Exists above only logs. A missing file throws here, and the exception
					// leaves the constructor.
					StreamReader fs = File.OpenText(file_name);
					try
					{
						tto = (TdmUomCfg) serializer.Deserialize(fs);
						arrUom = ((TdmUomCfg)tto).Data;
					}
					finally
					{
						fs.Close();
					}

					//populate the uom class names from the configuration file.
					strUomClassNames = new String[arrUom.Length];
					for (int i=0;i<arrUom.Length;i++)
					{
						// Hashtable.Add throws on a duplicate key, so a repeated PROPNAME or
						// UOMCLASS in the file stops construction.
						mapPropName2UomClass.Add(arrUom[i].PROPNAME, arrUom[i].UOMCLASS);
						mapUomClass2PropName.Add(arrUom[i].UOMCLASS, arrUom[i].PROPNAME);
						strUomClassNames[i] = arrUom[i].UOMCLASS;
					}
			
					//populate the Master Slate Data
					IDictionaryEnumerator enumerator = mapPropName2UomClass.GetEnumerator();
					int totalKeys = mapPropName2UomClass.Count;

					// Rows follow masterSlateNames and columns follow strUomClassNames, which is
					// file order. Hashtable enumeration order does not set the columns.
					mapMasterSlate2Uom = new UOMProperty[ masterSlateNames.Length, totalKeys ];

					int j=0;
					while ( enumerator.MoveNext() ) 
					{
						for (int i = 0; i < masterSlateNames.Length; i++)
						{
							String propClassName = enumerator.Value.ToString();
							for (int k=0;k<arrUom.Length;k++)
							{
								// This finds the column for the current class, so enumeration
								// order cannot misplace entries.
								if (propClassName.Equals(strUomClassNames[k]))
								{
									// Fields are written straight into the array element. This
									// relies on UOMProperty being a struct, since class elements
									// would still be null here.
									mapMasterSlate2Uom[i,k].dispName = enumerator.Key.ToString();
									mapMasterSlate2Uom[i,k].propClass = propClassName;
									mapMasterSlate2Uom[i,k].Uom = getDisplay(enumerator.Value.ToString(), //the property class name
										masterSlateNames[i].ToString(), "token");				
									break;
								}
							}
						}
						j++;
					}
					
				}
				catch (Exception ex)
				{
					throw ex;
				}
				addCustomSlates();
			}
        
			private void addCustomSlates()
			{
				String file="";
				try
				{
					int cslates = 0;
					XmlSerializer serializer = new XmlSerializer(typeof(UOMSlates));
					String app_path = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
					file = app_path+"\\CustomUom.xml";
					UOMSlates uf = new UOMSlates();
					try
					{
						if (!File.Exists(file))
						{
							if (!Directory.Exists(app_path))
							{
								Directory.CreateDirectory(app_path);
							}
							Stream stream = File.Open(file, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);  
							serializer.Serialize(stream, null); 
							stream.Close();
						}
			
						// Only a non-empty file is read. Unparsable content is skipped and uf
						// stays an empty UOMSlates.
						if (fileAccessObj.getFileInfo(file).Length > 0)
						{
							StreamReader fs = File.OpenText(file);
							try
							{
								uf = (UOMSlates) serializer.Deserialize(fs);
							}
							catch (Exception) {/*If the file is empty then create a new data structure */}
							fs.Close();
						}
					}
					catch (Exception ex2)
					{
						throw ex2;
					}
				
					CustomUomSlateXml[] cslate = null;
					// Deserialize can return null, for example for the placeholder written for a
					// new file, and then no custom slates load.
					if (uf != null)
					cslate = uf.CUSTOMSLATES;
					if (cslate != null)
					{
						cslates = cslate.Length;
					}
			
					for (int i = 0; i < cslates; i++)
					{
						UOMProperty[] parentData = getMasterUomData(cslate[i].PARENTSLATE);
						// This array is new from getMasterUomData. Changing its units does not
						// alter the master table while UOMProperty is a struct.
						UOMProperty[] childData = parentData;
						if (childData != null)
						{
							// SLATEDATA entries are matched by position to the master column
							// order. More entries than classes throws, and that ends loading of
							// the remaining slates.
							for (int j = 0; j < cslate[i].SLATEDATA.Length; j++)
							{
								childData[j].Uom = cslate[i].SLATEDATA[j].UOM;
							}
							// The result is ignored. A duplicate name still has its details saved.
							addNewSlate(cslate[i].NAME, cslate[i].PARENTSLATE);
							saveUomDetails(cslate[i].NAME, childData);
						}
					}
				}
				catch(Exception ex1) 
				{
					// Errors are shown, not rethrown, so the service still starts with the master
					// slates only.
					MessageBox.Show(ex1.Message);
				}
			}
    
			/// <summary>
			/// Converts a UOM value to another based on the master slate data.
			/// </summary>
			public double convert(double inVal, String uomClass, String inUnit, String outUnit)
			{
				double ret = userv.convert(inVal,uomClass,inUnit,outUnit);
				return ret;
			}

			public double[] convertArray(double[] inVal, String uomClass, String inUnit, String outUnit)
			{
				double[] ret = userv.convertArray(inVal,uomClass,inUnit,outUnit);
				return ret;
			}

			public String getDisplay(String uomClass, String uomSpec, String format)
			{
				return userv.getDisplay(uomClass,uomSpec,format);
			}

			///<summary>
			///retrieves the names of the nist master slates. 
			///</summary>
			public String[] getMasterSlateNames()
			{
				if (masterSlateNames == null)
				{
					ArrayList ret = userv.getMasterSlateNames();
					masterSlateNames = new String[ret.Count];
					for (int i = 0; i < ret.Count; i++)
					{
						masterSlateNames[i] = ret[i].ToString();
					}
				}
				return masterSlateNames;
			}

			public UOMProperty[] getMasterUomData(String slateName)
			{
				UOMProperty[] ret = new UOMProperty[mapPropName2UomClass.Count];

				int masterSlateIndex=-1;
				for (int i = 0; i < masterSlateNames.Length; i++)
				{
					// Matching is case-sensitive. An unknown name leaves the index at -1, and line
					// 240 then throws.
					if (slateName.Equals(masterSlateNames[i].ToString()))
					{
						masterSlateIndex=i;
						break;
					}
				}
				for (int j = 0; j < mapPropName2UomClass.Count; j++)
				{
					ret[j] = mapMasterSlate2Uom[masterSlateIndex,j];
				}
				return ret;
			}

			//OPERATIONS FOR THE USER SLATES -- Private to THIS class.
			/// <summary>
			/// attempts to create a new slate in the UOM on which we can do detail variations
			/// </summary>
			public bool addNewSlate(String strSlateName,String parentSlate)
			{
				// A duplicate name, compared case-sensitively, is rejected before the wrapper is
				// called.
				foreach (String value in userUomSlates)
				{
					if (value.Equals(strSlateName))
						return false;
				}
				bool added = userv.addNewSlate(strSlateName,parentSlate);
				if (added)
					userUomSlates.Add(strSlateName);
				return added;
			}

			//OPERATIONS FOR THE USER SLATES
			/// <summary>
			/// attempts to create a CLONE or COPY of an existing slate onto the name of another slate
			/// this means that all the values on slate named toSlate will be OVERWRITTEN
			/// </summary>
			public bool copySlate(String fromSlate, String toSlate)
			{
				bool flag = false;
				foreach (String value in userUomSlates)
				{
					if (value.Equals(toSlate))
					{
						flag=true;
						break;
					}
				}
				// toSlate is listed once, but the copy runs in both cases and overwrites its
				// values.
				bool copied = userv.copySlate(fromSlate,toSlate);
				if (flag==false && copied)
				{
					userUomSlates.Add(toSlate);
				}
				return copied;
			}

			/// <summary>
			/// attempts to rename a user SLATE
			/// </summary>
			public bool renameSlate(String fromSlate, String toSlate)
			{
				int index = userUomSlates.IndexOf(fromSlate);
				if (index > -1)
				{
					userUomSlates[index] = toSlate;
                    return userv.renameSlate(fromSlate, toSlate);
                }
                else
                    return false;
			}

			/// <summary>
			/// attempts to delete a slate from the user slates in the UOMRemote
			/// </summary>
			public bool deleteSlate(String slateName)
			{
				if (userUomSlates.Contains(slateName))
				{
					userUomSlates.Remove(slateName);
                    return userv.deleteSlate(slateName);
                }
                else
                    return false;
			}

			/// <summary>
			/// returns the uom property as MODIFIED by the user slate
			/// </summary>
			public UOMProperty[] getSlateUomValues(String slateName)
			{
				UOMProperty[] ret = new UOMProperty[mapPropName2UomClass.Count];
                ArrayList uoms = new ArrayList();
                try
                {
                    uoms = userv.getSlateUomValues(slateName, strUomClassNames);
                }
                catch (Exception) { slateName = "SI"; uoms = userv.getSlateUomValues(slateName, strUomClassNames); }
				// Entries are in strUomClassNames order. If fewer values come back, the rest of
				// ret keeps default fields.
				for (int i = 0; i < uoms.Count; i++)
				{
					ret[i].dispName = mapUomClass2PropName[strUomClassNames[i]].ToString();
					ret[i].propClass = strUomClassNames[i].ToString();
					ret[i].Uom = uoms[i].ToString();
				}
				return ret;
			}

			/// <summary>
			/// sets the uom according to the uom object passed in.
			/// ASSUMPTION: uomData will be the commplete set of uom 
			///             properties that should be in the slateName
			/// </summary>
			public bool saveUomDetails(String slateName, UOMProperty[] uomData)
			{
				String[] uomClassNames = new String[mapPropName2UomClass.Count];
				String[] uomNames = new String[mapPropName2UomClass.Count];
				// More entries than class names throws. Fewer entries leave nulls at the end of
				// both arrays.
				for (int i = 0; i < uomData.Length; i++)
				{
					uomClassNames[i] =  uomData[i].propClass;
					uomNames[i] =  uomData[i].Uom;
				}
				return userv.saveSlateDetails(slateName,uomClassNames,uomNames);
			}

			/// <summary>
			/// returns the user slates currently loaded
			/// ORDER IS MAINTAINED WITH THE INSERTION POSITION.
			/// </summary>
			public ArrayList getUserSlates()
			{
				// This is the live list, so changes made by callers change this service's list.
				return userUomSlates;
			}

            private FileAccess fileAccessObj = new FileAccess();

        public String getParentSlate(String strSlateName)
        {
            return userv.getParentSlate(strSlateName);
        }

        public String getRootSlate(String strSlateName)
        {
            return userv.getRootSlate(strSlateName);
        }

            public bool IsValidUOMUnit(String UOMClass, String uomUnit)
            {
                return userv.IsValidUOMUnit(UOMClass,uomUnit);
            }

		}
}
