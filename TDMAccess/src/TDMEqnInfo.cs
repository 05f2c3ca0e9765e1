using System;
using System.IO;              //For Disk I/O
using System.Xml;
using System.Xml.Serialization;        //For Use of XmlSerialization

namespace TDMAccess
{
	/// <summary>
	/// This is the root of ThermoMLEqnInfo.xml, which maps ThermoML equations to TDM equation
	/// numbers and coefficient layouts.
	/// </summary>
	[XmlRootAttribute("ThermoMLInformation")]    
	public class ThermoMLEquationInfo 
	{
		private CorrIdxMap[] m_CorrIdxMap;
		[System.Xml.Serialization.XmlElementAttribute(ElementName="CorrIndexMap")]
		public CorrIdxMap[] CorrIndexMap
		{
			get
			{
				return m_CorrIdxMap;
			}
			set
			{
				this.m_CorrIdxMap = value;
			}
		}

		public ThermoMLEquationInfo()
		{
		}
		/// <summary>
		/// This function will read the ThermoML important data relating to various methods of the equations
		/// ThermoML related informartion to TDM equations
		/// </summary>
		//Deserializes data from .XML file on disk.
		public static void Deserialize (out ThermoMLEquationInfo thermoMLEqnInfo)
		{
			try 
			{
				// The out parameter is set first because C# requires it to be assigned before the
				// method can leave normally.
				thermoMLEqnInfo = null;
				XmlSerializer ser = new XmlSerializer (typeof (ThermoMLEquationInfo));
				// The file is read from the help directory, and any missing file or parse error
				// reaches the caller.
				using (StreamReader sr = File.OpenText (TDMInstallInfo.GetInstance().HELPDIRPATH + @"\ThermoMLEqnInfo.xml"))
				{
					thermoMLEqnInfo = (ThermoMLEquationInfo) ser.Deserialize (sr);
				}
			} 
			catch (Exception ex) 
			{
				// Rethrowing with "throw ex" resets the stack trace to this method.
				throw ex;			
			}
		}

	}

	
	/// <summary>
	/// One entry maps a single ThermoML equation, together with its alias names, to a TDM equation
	/// number and the way its coefficients are filled.
	/// </summary>
	public class CorrIdxMap 
	{
		private string m_ThermoMLEqn;
		private int m_TDMEqnNo;
		private string[] m_ThermoMLConstantSymbolForCalc;
		private string[] m_ThermoMLParameterSymbolForCalc;
		
		private int[] m_SupportedProperty;
		private int[] m_TransformationReqProperty;
		private bool m_IsLog10base;
		private string m_BankType;

		private NumOfCoeffs m_NoOfCoeffs;
		private CoeffMap[] m_CoefficientMap;

		/// <summary>
		/// The aliases allow equation names that differ between libraries or other ThermoML
		/// software to resolve to the same entry.
		/// </summary>
		private string[] m_ThermoMLEqnShortName;

		//Default Consructor
		public CorrIdxMap() 
		{
		}

		//Attribute:ThermoMLEqn
		//Type:string
		//Description:This attribute will identify the ThermoML Equation name.    
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ThermoMLEqn")]
		public string ThermoMLEqn 
		{
			get 
			{
				return this.m_ThermoMLEqn;
			}
			set 
			{
				this.m_ThermoMLEqn = value;
			}
		}

		//Attribute:ThermoMLEqnShortName
		//Type:Array of Strings
		//Description:This attribute will store different ThermoML Equation names. There may be some inconsistencies across libararies
		//or some other ThermoML compliant software, So to identify the relation xml file is used, which have the ShortNames. 
		[System.Xml.Serialization.XmlArrayItemAttribute("EqnAliasName", typeof(string))]        
		public string[] ThermoMLEqnShortName
		{
			get
			{
				return this.m_ThermoMLEqnShortName;
			}
			set
			{
				this.m_ThermoMLEqnShortName = value;
			}
		}

		//Attribute:TDMEqnNo
		//Type:int
		//Description:This attribute will identify the TDM Equation Number.
		[System.Xml.Serialization.XmlElementAttribute(ElementName="TDMEqnNo")]        
		public int TDMEqnNo 
		{
			get 
			{
				return this.m_TDMEqnNo;
			}
			set 
			{
				this.m_TDMEqnNo = value;
			}
		}

		//Attribute:Constant
		//Type:Array Of Strings
		//Description:This attribute will store the constant list in the ThermoML format required for calculations.Constants are basically part of the independent variable & not the parameter.
		[System.Xml.Serialization.XmlArrayItemAttribute("ConstantSymbol", typeof(string))]        
		public string[] ThermoMLConstantSymbolForCalc 
		{
			get 
			{
				return this.m_ThermoMLConstantSymbolForCalc;
			}
			set 
			{
				this.m_ThermoMLConstantSymbolForCalc = value;
			}
		}

		//Attribute:Parameter
		//Type:Array Of Strings
		//Description:This attribute will store the ThermoMLConstans list & Parameters List required for various processing.		
        [System.Xml.Serialization.XmlArrayItemAttribute("ParameterSymbol", typeof(string))]        
		public string[] ThermoMLParameterSymbolForCalc 
		{
			get 
			{
				return this.m_ThermoMLParameterSymbolForCalc;
			}
			set 
			{
				this.m_ThermoMLParameterSymbolForCalc = value;
			}
		}	

		//Attribute:SupportedProperty
		//Type:Array of Integers
		//Description:This attribute will store the TDM Giant BIT support for the equation
		public int[] SupportedProperty 
		{
			get 
			{
				return this.m_SupportedProperty;
			}
			set 
			{
				this.m_SupportedProperty = value;
			}
		}

		//Attribute:TransformationReqProperty
		//Type:Array of Integers
		//Description:This attribute will store the TDM Giant BIT TransformationRequired support for the equation
		public int[] TransformationReqProperty 
		{
			get 
			{
				return this.m_TransformationReqProperty;
			}
			set 
			{
				this.m_TransformationReqProperty = value;
			}
		}

		//Attribute:IsLog10base
		//Type:Boolean
		//Description:This attribute will identify whether a TDMEquation is Log Based or Not.
		[System.Xml.Serialization.XmlElementAttribute(ElementName="IsLog10base")]        
		public bool IsLog10base 
		{
			get
			{
				return this.m_IsLog10base;
			}
			set
			{
				this.m_IsLog10base = value;
			}
		}

		//Attrribute:BankType
		//Type:String
		//Description:This attribute will identify the RegClass of the equation
		[System.Xml.Serialization.XmlElementAttribute(ElementName="BankType")]        
		public string BankType
		{
			get
			{
				return this.m_BankType;
			}
			set
			{
				this.m_BankType = value;
			}
		}
		
		//Attribute:NoOfCoeffs
		//Type:NumOfCoeffs class
		//Description:This attribute will help to identify the number of terms/Coefficirnts
		public NumOfCoeffs NoOfCoeffs 
		{
			get 
			{
				return this.m_NoOfCoeffs;
			}
			set 
			{
				this.m_NoOfCoeffs = value;
			}
		}

		//Attribute:Values
		//Type:CoeffMap class
		//Description:This attribute will pass the data(values) given by the equation object to the procedure
		public CoeffMap[] CoefficientMap 
		{
			get 
			{
				return this.m_CoefficientMap;
			}
			set 
			{
				this.m_CoefficientMap = value;
			}
		}
	}

	/// <summary>
	/// The coefficient count is either fixed (NumValue) or read from a ThermoML parameter (IsNTerms
	/// true).
	/// </summary>
	public class NumOfCoeffs 
	{
		private bool m_IsNTerms;
		private string m_ThermoMLConstPropName;
		private int m_NumValue;
		private NTermsDetails m_NTermsDetail;

		public NumOfCoeffs()
		{
		}

		//Attribute:IsNTerms
		//Type Boolean
		//Description:This will identify whether the number of coeff is a fixed var or is a parameter which states the dynamic var
		[System.Xml.Serialization.XmlElementAttribute(ElementName="IsNTerms")]        
		public bool IsNTerms 
		{
			get 
			{
				return this.m_IsNTerms;
			}
			set 
			{
				this.m_IsNTerms = value;
			}
		}

		//Attribute: ThermoMLConstPropName
		//Type:String
		//Description:If the equation's coeffs are Parametrized then denotes the ThermoMl symbolic name for num of coeffs property symbol
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ThermoMLConstPropName")]        
		public string ThermoMLConstPropName
		{
			get 
			{
				return this.m_ThermoMLConstPropName;
			}
			set 
			{
				this.m_ThermoMLConstPropName = value;
			}
		}

		//Attribute:NumValue
		//Type:Int
		//Description:Denotes the num of coeffs in case the IsNTerms is false
		[System.Xml.Serialization.XmlElementAttribute(ElementName="NumValue")]        
		public int NumValue
		{
			get 
			{
				return this.m_NumValue;
			}
			
			set 
			{
				this.m_NumValue = value;
			}
		}

		//Attribute:NTermsDetail
		//Type:NTermsDetails class
		//Description:If the number of coeff is dynamic this object identifies the NTermsDetails
		[System.Xml.Serialization.XmlElementAttribute(ElementName="NTermsDetails")]        
		public NTermsDetails NTermsDetail 
		{
			get 
			{
				return this.m_NTermsDetail;
			}
			set 
			{
				this.m_NTermsDetail = value;
			}
		}


	}

	/// <summary>
	/// Each entry fills one TDM coefficient, either from ConstantValue and MultiplicationFactor
	/// combined by MathOp, or from the ThermoML node that ThermoMLCoeff names.
	/// </summary>
	public class CoeffMap 
	{
		private int m_TDMcoeffIndex;
		private string m_ConstantValue;
		private string m_MultiplicationFactor;
		private string m_MathOp;
		private ThermoMLCoeff m_ThermoMLCoeff;

		public CoeffMap()
		{
		}

		//Attribute:TDMcoeffIndex
		//Type:Int
		//Description:Denotes the TDM Co-efficient Index
		[System.Xml.Serialization.XmlElementAttribute(ElementName="TDMcoeffIndex")]        
		public int TDMcoeffIndex 
		{
			get 
			{
				return this.m_TDMcoeffIndex;
			}
			set 
			{
				this.m_TDMcoeffIndex = value;
			}
		}

		//Attribute:ConstantValue
		//Type:String
		//Description:Denotes the Given constant value
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ConstantValue")]        
		public string ConstantValue 
		{
			get 
			{
				return this.m_ConstantValue;
			}
			set 
			{
				this.m_ConstantValue = value;
			}
		}

		//Attribute:MultiplicationFactor
		//Type:String
		//Description:Denotes the computed multiplication factor value 
		[System.Xml.Serialization.XmlElementAttribute(ElementName="MultiplicationFactor")]        
		public string MultiplicationFactor
		{
			get 
			{
				return this.m_MultiplicationFactor;
			}
			set 
			{
				this.m_MultiplicationFactor = value;
			}
		}

		//Attribute:MathOp
		//Type:String
		//Description:Denotes the constant value and multiplication factor math operation.
		[System.Xml.Serialization.XmlElementAttribute(ElementName="MathOp")]        
		public string MathOp
		{
			get 
			{
				return this.m_MathOp;
			}
			set
			{
				this.m_MathOp = value;
			}
		}

		//Attribute:ThermoMLCoeff
		//Type:ThermoMLCoeff
		//Description:Denotes the ThermoML XML Node to identify the coeff multiplier value
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ThermoMLCoeff")]        
		public ThermoMLCoeff ThermoMLCoeff 
		{
			get 
			{
				return this.m_ThermoMLCoeff;
			}
			set 
			{
				this.m_ThermoMLCoeff = value;
			}
		}
	}

	/// <summary>
	/// ParamIndex is zero-based over A, B, C style parameters, so "0" selects A.
	/// </summary>
	public class ThermoMLCoeff 
	{
		private string m_ParamSymbolName;
		private string m_ParamIndex;
		private string m_ConstantFactorSymbol;
		private string m_ParamMultiplierName;
		public ThermoMLCoeff()
		{
		}

		//Attribute:ParamSymbolName
		//Type:String
		//Description:Denotes the Parameter Symbol Name in ThermoML
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ParamSymbolName")]        
		public string  ParamSymbolName
		{
			get
			{
				return this.m_ParamSymbolName;
			}
			set
			{
				this.m_ParamSymbolName = value;
			}
		}
		//Attribute:ParamMultiplierName
		//Type:String 
		//Decription:RK,RF,RHO are the variations of MultiplicationFactor for VD such cases denotes the NodeName to read
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ParamMultiplierName")]        
		public string  ParamMultiplierName
		{
			get
			{
				return this.m_ParamMultiplierName;
			}
			set
			{
				this.m_ParamMultiplierName = value;
			}
		}

		//Attribute:ParamIndex
		//Type:String
		//Description:Denotes the Parameter Index, In case of A,B,C arrangement 0 indicates A
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ParamIndex")]        
		public string  ParamIndex
		{
			get
			{
				return this.m_ParamIndex;
			}
			set
			{
				this.m_ParamIndex = value;
			}
		}

		//Attribute:ConstantFactorSymbol
		//Type:String
		//Description:In some case there may be a cosntant symbol which needs to be identified.
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ConstantFactorSymbol")]        
		public string ConstantFactorSymbol
		{
			get
			{
				return this.m_ConstantFactorSymbol;
			}
			set
			{
				this.m_ConstantFactorSymbol = value;
			}
		}

	}

	/// <summary>
	/// This is used when the number of terms depends on the data; DependentParamSymbol names the
	/// parameter that limits the dependent terms.
	/// </summary>
	public class NTermsDetails 
	{
		private ParamDetail[] m_IndependentTerms;
		private string m_DependentParamSymbol;

		public NTermsDetails()
		{
		}

		//Attribute:IndependentTerms
		//Type:ParamDetail class
		//Description:Denotes the yes parameter & its no of terms
        [System.Xml.Serialization.XmlArrayItemAttribute("ParamDetail", typeof(ParamDetail))]
		public ParamDetail[] IndependentTerms
		{
			get 
			{
				return this.m_IndependentTerms;				
			}
			set
			{
				this.m_IndependentTerms = value;
			}
		}

		//Attribute:m_DependentParamSymbol
		//Type:String
		//Description:In some cases there is a predefined constant factor which decides the increment in the independent terms, 
		//this decides the max value of the dep parameter
		[System.Xml.Serialization.XmlElementAttribute(ElementName="DependentParamSymbol")]        
		public string DependentParamSymbol 
		{
			get 
			{
				return this.m_DependentParamSymbol;
			}
			set 
			{
				this.m_DependentParamSymbol = value;
			}
		}
	}

	public class ParamDetail 
	{
		private string m_ParamSymbolName;
		private int m_ParamSize;

		//Attribute:ParamSymbolName
		//Type:String
		//Description:Param Symbol Name
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ParamSymbolName")]        
		public string ParamSymbolName 
		{
			get 
			{
				return this.m_ParamSymbolName;
			}
			set
			{
				this.m_ParamSymbolName = value;
			}
		}

		//Attribute:ParamSize
		//Type:Int
		//Description:Denotes the no of terms in case of dependent parameter.
		[System.Xml.Serialization.XmlElementAttribute(ElementName="ParamSize")]        
		public int ParamSize
		{
			get 
			{
				return this.m_ParamSize;
			}
			set
			{
				this.m_ParamSize = value;
			}
		}
	}

	/// <summary>
	/// This is the root of a property-to-unit-class list, with one Property element holding Name
	/// and Class per entry.
	/// </summary>
	[System.Serializable]
	[XmlRootAttribute("ArrayOfProperty")]

	public class TdmUomCfg
	{
		private TdmUomXml[] m_tdmUomXml;
		//Property Array
        [System.Xml.Serialization.XmlArrayItemAttribute("Property", typeof(TdmUomXml))]
		public TdmUomXml[] Data
		{
			//Access the Property Array
			get 
			{
				return m_tdmUomXml;
			}
			set 
			{
				m_tdmUomXml = value;
			}
		}
	}

	public class TdmUomXml
	{
		private string m_PropName;
		private string m_UomClass;

		//Attribute:PropName
		//Type:string
		//Description:Property Name
		//Attribute:UomClass
		//Type:string
		//Description:Unit Of Measurement Class
		[System.Xml.Serialization.XmlElementAttribute(ElementName="Name")]        
		public string  PROPNAME
		{
			get
			{
				return this.m_PropName;
			}
			set
			{
				this.m_PropName = value;
			}
		}
		[System.Xml.Serialization.XmlElementAttribute(ElementName="Class")]        
		public string  UOMCLASS
		{
			get
			{
				return this.m_UomClass;
			}
			set
			{
				this.m_UomClass = value;
			}
		}
	}
}
