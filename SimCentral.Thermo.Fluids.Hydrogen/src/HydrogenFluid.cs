/*
 * Builds thermodynamic equation sets for hydrogen, which a host loads through the IExternalClass
 * entry point. Main.CreateEquationSetType reads the string parameters. It takes the transport and
 * revision options, parses the first config entry as XML, and picks the hydrogen kind from the
 * Fluid element's Methods/System text. It returns a HydrogenEquationSetType holding that kind, and
 * each CreateEquationSet call on that type builds a new property model and a matching equation
 * set. MixtureHydrogenEquationSet stores 14 variable values and evaluates 10 residuals, one
 * equation at a time, with sparse derivatives that the residual call caches for a later read.
 */
namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
	using SimSci.SimCentral.Interfaces;

	/// <summary>
	/// Factory for equation sets of one hydrogen kind, fixed at construction. The parameter and
	/// revision are forwarded only to the VLE mixture set.
	/// </summary>
	public sealed class HydrogenEquationSetType : IExternalEquationSetType
    {
	    private readonly string name;
	    private readonly HydrogenType type;
	    private readonly string parameter;
	    private readonly int revision;
	    /// <summary>
	    /// Keeps a reference to every equation set created here. Nothing in this class removes
	    /// them.
	    /// </summary>
	    private readonly List<IExternalEquationSet> children = new List<IExternalEquationSet>();
	    /// <summary>
	    /// Per-instance counter that keeps the generated set names distinct within this type.
	    /// </summary>
	    private int sequence;
        
	    /// <summary>
	    /// The defaults give an empty parameter and revision 0, but Main passes the values read by
	    /// SetParameterValue, where revision starts at 1.
	    /// </summary>
	    public HydrogenEquationSetType(string nameIn, HydrogenType typeIn, string parameter = "", int revision = 0)
	    {
		    name = nameIn;
		    type = typeIn;
			this.parameter = parameter;
		    this.revision = revision;
	    }
        
	    #region IExternalEquationSetType Members

	    Severity IExternalEquationSetType.CreateEquationSet(
		    string externalName,
		    out IExternalEquationSet equationSet)
	    {
		    // The counter is incremented before use, so a type named Type1 yields Type1_EqSet1,
		    // then Type1_EqSet2, and so on.
		    string name = this.name + "_EqSet" + (++sequence).ToString();
		    
		    switch (type)
		    {
			    // Ortho and Para build the same pure-fluid equation set and differ only in the
			    // Helmholtz model handed to the property wrapper.
			    case HydrogenType.Ortho:
					IHelmholtz hOrthoHydr = new OrthoHydrogen();
					IProperties hOrthoHydrProp = new HydrogenProperties(hOrthoHydr);
					PureHydrogenEquationSet pureEqOrthoHyd = new PureHydrogenEquationSet(name, hOrthoHydrProp);
				    children.Add(pureEqOrthoHyd);
				    equationSet = pureEqOrthoHyd;
				    return Severity.Ok;
                
			    case HydrogenType.Para:
					IHelmholtz hParaHydr = new ParaHydrogen();
					IProperties hParaHydrProp = new HydrogenProperties(hParaHydr);
					PureHydrogenEquationSet pureEqParHyd = new PureHydrogenEquationSet(name, hParaHydrProp);
				    children.Add(pureEqParHyd);
				    equationSet = pureEqParHyd;
				    return Severity.Ok;
                
			    // Mixture and VleMixture both use the combined ortho/para model; only the VLE set
			    // also receives the transport parameter and the revision.
			    case HydrogenType.Mixture:
				    IHelmholtzMixture hOrthoParaHydr = new OrthoParaHydrogen();
				    IMixtureHydrogenProperties hOrthoParaProp = new MixtureHydrogenProperties(hOrthoParaHydr);

                    MixtureHydrogenEquationSet mixEqOrthoParaHyd =
					    new MixtureHydrogenEquationSet(name, hOrthoParaProp);
				    children.Add(mixEqOrthoParaHyd);
				    equationSet = mixEqOrthoParaHyd;
				    return Severity.Ok;
                
			    case HydrogenType.VleMixture:
				    IHelmholtzMixture hVleOrthoParaHydr = new OrthoParaHydrogen();
				    IMixtureHydrogenProperties hVleOrthoParaProp = new MixtureHydrogenProperties(hVleOrthoParaHydr);
				    VleMixtureHydrogenEquationSet vleMixEqOrthoParaHyd =
					    new VleMixtureHydrogenEquationSet(name, hVleOrthoParaProp, parameter, revision);
				    children.Add(vleMixEqOrthoParaHyd);
				    equationSet = vleMixEqOrthoParaHyd;
				    return Severity.Ok;
                
			    // An enum value outside the four handled kinds yields no set and an Error
			    // severity.
			    default:
				    equationSet = null;
				    return Severity.Error;
		    }
	    }

	    #endregion

		/// <summary>
		/// Reports success with an empty description.
		/// </summary>
		public Severity GetErrorInformation(out string errorDescription)
		{
			errorDescription = string.Empty;
			return Severity.Ok;
		}

		public void Dispose()
		{
		}

		public Severity GetPropertyValues(string name, double[] values)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Entry object for the host: it creates equation set types from parameter strings and keeps
	/// each one it returns.
	/// </summary>
	public sealed class Main : IExternalClass
    {
	    /// <summary>
	    /// Every call returns a fresh instance with its own counter and type list.
	    /// </summary>
	    public static IExternalClass InitializeClass(string dumpFile)
	    {
		    return new Main();
	    }

		string IExternalClass.Version => "Version 1.0.0.0";

		Severity IExternalClass.CreateEquationSetType(
		    string externalName,
		    string[] parameters,
		    out IExternalEquationSetType equationSetType)
	    {
		    // The error state is reset at the start of each request, and GetErrorInformation
		    // reports these fields.
		    errorFlag = Severity.Ok;
		    errorDescription = string.Empty;
			// Transport and revision options are gathered from all entries first, so their
			// position relative to the config entry does not matter.
			string parameter = SetParameterValue(parameters, out int revision);

		    foreach (string fluidNameOrXmlText in parameters)
		    {
		        // Only the first '=' splits the key from the value, so the XML text after config=
		        // may itself contain '=' characters.
		        int index = fluidNameOrXmlText.IndexOf('=');
		        if (index != -1)
		        {
		            string key = fluidNameOrXmlText.Substring(0, index).Trim();
		            if (key.Equals("config", StringComparison.OrdinalIgnoreCase))
		            {
		                // The value is taken untrimmed: everything after the first '='.
		                string text = fluidNameOrXmlText.Substring(index + 1);

		                // Resolvers are set to null on both the document and the reader, so
		                // external entities and DTD references are not resolved while loading.
		                System.Xml.XmlDocument xml = new System.Xml.XmlDocument {XmlResolver = null};
		                System.IO.StringReader sr = new System.IO.StringReader(text);
		                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		                settings.XmlResolver = null;
		                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr, settings))
		                {
		                    // Malformed XML makes Load throw an XmlException, which propagates out
		                    // of CreateEquationSetType.
		                    xml.Load(reader);
		                }

		                System.Xml.XmlNamespaceManager nsmgr =
		                    new System.Xml.XmlNamespaceManager(xml.NameTable);
		                // The default namespace in scope on the root element is read from the parsed
		                // document. It is an empty string when none is declared.
		                string defaultNameSpace = xml.DocumentElement.GetNamespaceOfPrefix(string.Empty);
		                // Binding that namespace to the bk prefix lets the XPath queries match
		                // elements in the document's default namespace, because unprefixed XPath
		                // 1.0 names match only elements in no namespace.
		                nsmgr.AddNamespace("bk", defaultNameSpace);

		                // VleMixture is the fallback when no Fluid element names one of the four
		                // systems. The checks run in this order, so a document naming several
		                // systems takes the first match, for example Ortho before Para.
		                HydrogenType type = HydrogenType.VleMixture;
		                if (xml.SelectSingleNode("descendant::bk:Fluid[bk:Methods/bk:System='Ortho-hydrogen']", nsmgr) !=
		                    null)
		                {
		                    type = HydrogenType.Ortho;
		                }
		                else if (xml.SelectSingleNode(
			                         "descendant::bk:Fluid[bk:Methods/bk:System='Para-hydrogen']", nsmgr) != null)
		                {
		                    type = HydrogenType.Para;
		                }
		                else if (xml.SelectSingleNode(
			                         "descendant::bk:Fluid[bk:Methods/bk:System='Hydrogen Mixture']", nsmgr) != null)
		                {
		                    type = HydrogenType.Mixture;
		                }
		                else if (xml.SelectSingleNode(
			                         "descendant::bk:Fluid[bk:Methods/bk:System='VLE Hydrogen Mixture']", nsmgr) != null)
		                {
		                    type = HydrogenType.VleMixture;
		                }

		                // Type names come from a per-Main counter: Type1, Type2, and so on.
		                string name = string.Format("Type{0}", ++sequence);
		                HydrogenEquationSetType equationSet = new HydrogenEquationSetType(name, type, parameter, revision);
		                children.Add(equationSet);
		                equationSetType = equationSet;
		                // Only the first entry with a config key is used; any later ones are not
		                // read.
		                return Severity.Ok;

		            }
		        }
		    }

		    // Reached when no entry has a config key.
		    equationSetType = null;
		    return Severity.Error;

	    }

		/// <summary>
		/// Scans every entry for transport and revision keys. For example, {"transport=False",
		/// "revision=3"} gives "NoTransport" and revision 3, while neither key gives an empty
		/// string and revision 1.
		/// </summary>
		private static string SetParameterValue(string[] parameters, out int revision)
		{
			string parameter = string.Empty;
			revision = 1;

			foreach (string fluidNameOrXmlText in parameters)
			{
				int index = fluidNameOrXmlText.IndexOf('=');
				if (index != -1)
				{
					string key = fluidNameOrXmlText.Substring(0, index).Trim();
					if (key.Equals("transport", StringComparison.OrdinalIgnoreCase))
					{
						string emptyKey = fluidNameOrXmlText.Substring(index + 1).Trim();
						if (emptyKey.Equals("exclude", StringComparison.OrdinalIgnoreCase) ||
						    emptyKey.Equals("false", StringComparison.OrdinalIgnoreCase))
						{
							// Once set, this is not cleared by a later transport entry. Any value
							// other than exclude or false leaves the parameter as it was.
							parameter = "NoTransport";
						}
					}
					else if (key.Equals("revision", StringComparison.OrdinalIgnoreCase))
					{
						string value = fluidNameOrXmlText.Substring(index + 1).Trim();
						// A later revision entry overwrites an earlier one. A value that is not an
						// integer makes int.Parse throw FormatException out of
						// CreateEquationSetType.
						revision = int.Parse(value, CultureInfo.InvariantCulture);
					}
				}
			}
			return parameter;
		}

		public Severity CreateFluidType(string externalName, 
			string[] parameters, 
			out IExternalFluidType fluidType)
		{
			throw new NotImplementedException();
		}
		
		/// <summary>
		/// Returns the state stored by the latest CreateEquationSetType call.
		/// </summary>
		Severity IExternalClass.GetErrorInformation(out string errorDescript)
		{
			errorDescript = errorDescription;
			return errorFlag;
		}

		private readonly List<IExternalEquationSetType> children = new List<IExternalEquationSetType>();
		private string errorDescription = string.Empty;

		private int sequence;
		private Severity errorFlag;

		#region IDisposable

		public void Dispose()
	    {
	    }

		#endregion

	}

	/// <summary>
	/// Equation set for the ortho/para hydrogen mixture. It supplies residuals and sparse
	/// derivatives but does not solve itself: CanSolve is false, Solve returns Error, and it takes
	/// no parameters.
	/// </summary>
	public sealed class MixtureHydrogenEquationSet : IExternalEquationSet
	{
		#region Private members

		private readonly string name;
	    private readonly IMixtureHydrogenProperties properties;
		/// <summary>
		/// One row per equation, each sized to that equation's incidence row. Entry k holds the
		/// derivative with respect to variable Incidence[row][k].
		/// </summary>
		private readonly double[][] derivatives;
		/// <summary>
		/// Short descriptions returned by GetEquationDescription, in the same order as the residual
		/// switch.
		/// </summary>
		private static readonly List<string> EqnText = new List<string>
		{
		    "P eqn",
		    "U eqn",
		    "S eqn",
		    "V eqn",
		    "H eqn",
		    "MW eqn",
		    "VF eqn",
		    "LF eqn",
		    "Visc eqn",
		    "CP eqn"
		};

		/// <summary>
		/// Only ClearErrors writes these, so GetErrorInformation reports Ok with an empty message.
		/// </summary>
		private string lastMessage;
		private Severity lastSeverity;

	    private const int VariableCount = 14;
	    private const int EquationCount = 10;
	    /// <summary>
	    /// Indices into v. Their order must match the Variables name list.
	    /// </summary>
	    private const int _P = 0;
        private const int _T = 1; // Temperature
        private const int _VF = 2;
        private const int _LF = 3;
        private const int _MW = 4;
        private const int _H = 5;
        private const int _V = 6;
        private const int _U = 7;
        private const int _S = 8;
        private const int _rho = 9;
        private const int _mu = 10; // Viscosity
        private const int _z_OH2 = 11; // OrthoHydrogen mole number
        private const int _z_PH2 = 12; // ParaHydrogen mole number
		private const int _Cp = 13;
        /// <summary>
        /// Current values of all 14 variables, indexed by the constants above.
        /// </summary>
        private readonly double[] v;
        /// <summary>
        /// Scratch mole fractions, recomputed from the two mole numbers before the property calls.
        /// </summary>
        private readonly double[] x = new double[2];

        private static readonly List<string> Variables = new List<string>
        {
            "P",
            "T",
            "VF",
            "LF",
            "MW",
            "H",
            "V",
            "U",
            "S",
            "rho",
            "mu",
            "z[OH2]",
            "z[PH2]",
			"CP"
        };

        /// <summary>
        /// Names exposed through EquationNames, in residual-switch order.
        /// </summary>
        private static readonly List<string> Equations = new List<string>
        {
            "Pressure",
            "Int. Energy",
            "Entropy",
            "Volume",
            "Enthalpy",
            "Molar Weight",
            "Vapor Fraction",
            "Liquid Fraction",
            "Viscosity",
			"Specific Heat"
        };

        /// <summary>
        /// Variable indices each equation depends on. The order within a row fixes which
        /// derivatives slot belongs to which variable, so a row and its case in
        /// LoadJacobianForHydrogenEquation must change together.
        /// </summary>
        private static readonly int[][] Incidence = new[]
        {
            new[] { _P, _T, _rho, _z_OH2, _z_PH2 },
            new[] { _T, _U, _rho, _z_OH2, _z_PH2 },
            new[] { _T, _S, _rho, _z_OH2, _z_PH2 },
            new[] { _V, _rho, _z_OH2, _z_PH2 },
            new[] { _T, _H, _rho, _z_OH2, _z_PH2 },
            new[] { _MW, _z_OH2, _z_PH2 },
            new[] { _VF },
            new[] { _LF },
			new[] { _T, _rho, _mu },
            new[] { _T, _Cp, _rho, _z_OH2, _z_PH2 }
        };

		#endregion

		public MixtureHydrogenEquationSet(string nameIn, IMixtureHydrogenProperties properties)
		{
			name = nameIn;
		    this.properties = properties;

			v = new double[VariableCount];
			derivatives = new double[EquationCount][];
			for (int i = 0; i < EquationCount; i++)
			{
				// Sizes come from Incidence; for example, equation 8 (viscosity) gets 3 slots, for
				// T, rho and mu.
				derivatives[i] = new double[Incidence[i].Length];
			}

            ClearErrors();
		}

		#region IExternalEquationSet Members

		/// <summary>
		/// No setup is done, which matches NeedsInitialization returning false.
		/// </summary>
		public Severity Initialize(int[] knownVariables)
		{
			return Severity.Ok;
		}

		public bool NeedsInitialization()
		{
			return false;
		}

		int IExternalEquationSet.EquationCount => EquationCount;

		int IExternalEquationSet.VariableCount => VariableCount;
		
		int IExternalEquationSet.ParameterCount => 0;

		IReadOnlyList<string> IExternalEquationSet.EquationNames => Equations;

		IReadOnlyList<string> IExternalEquationSet.VariableNames => Variables;

		IReadOnlyList<string> IExternalEquationSet.ParameterNames => null;

		IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => null;

		Severity IExternalEquationSet.GetErrorInformation(out string errorDescription) 
		{
			errorDescription = this.lastMessage;
			return this.lastSeverity;
		}

		/// <summary>
		/// outValues must hold at least 14 entries, or CopyTo throws.
		/// </summary>
		Severity IExternalEquationSet.GetAllVariableValues(double[] outValues) 
		{
			this.v.CopyTo(outValues, 0);
			return Severity.Ok;
		}

		public void Dispose()
		{
		    
		}

		Severity IExternalEquationSet.GetVariableIncidence(int equationNumber, out int[] incidence)
		{
			// Returns the shared static row, so every instance hands out the same array. An
			// out-of-range number throws.
			incidence = Incidence[equationNumber];
			return Severity.Ok;
		}

		Severity IExternalEquationSet.SetAllVariableValues(double[] values) 
		{
			// More than 14 values make CopyTo throw, while a shorter array overwrites only the
			// leading variables.
			values.CopyTo(this.v, 0);
			return Severity.Ok;
		}

		Severity IExternalEquationSet.SetVariableValue(int index, double value) 
		{
			this.v[index] = value;
			return Severity.Ok;
		}

		Severity IExternalEquationSet.GetVariableValue(int index, out double value)
		{
			value = v[index];
			return Severity.Ok;
		}

		/// <summary>
		/// No bounds are reported for any variable.
		/// </summary>
		Severity IExternalEquationSet.GetVariableLimits(int index, out double? minValue, out double? maxValue) 
		{
			minValue = null;
			maxValue = null;
			return Severity.Ok;
		}

		/// <summary>
		/// ParameterCount is 0, and each parameter call here reports Error.
		/// </summary>
		Severity IExternalEquationSet.SetParameterValues(object[] values) 
		{
			return Severity.Error;
		}

		Severity IExternalEquationSet.SetParameterValue(int index, Object value) 
		{
			return Severity.Error;
		}

		Severity IExternalEquationSet.GetParameterValues(object[] value) 
		{
			return Severity.Error;
		}

		Severity IExternalEquationSet.GetParameterValue(int index, out Object value )
		{
			value = null;
			return Severity.Error;
		}

		Severity IExternalEquationSet.GetEquationDescription(int equationNumber, out string descr)
		{
			descr = EqnText[equationNumber];
			return Severity.Ok;
		}

		private void SetMoleFractionFromMoleNumbers(double m_ortho, double m_para)
		{
			// Mole numbers 3 and 1 give x = {0.75, 0.25}. If both are zero, the division gives
			// NaN, which then flows into the property values.
			x[0] = m_ortho / (m_ortho + m_para); // z[OH2]
			x[1] = 1.0 - x[0];			// z[PH2]
		}

		Severity IExternalEquationSet.GetEquationResidual(
		    int equationNumber, 
		    out double outResidual, 
		    bool calculateDerivative)
		{
		    // Fractions and molar weight are refreshed on each call because v may change between
		    // calls.
		    this.SetMoleFractionFromMoleNumbers(v[_z_OH2],  v[_z_PH2]);
		    double molarWeight = properties.MW_mix(x);

			switch (equationNumber)
			{
			    case 0: // "P"
			        outResidual = v[_P] - properties.P(v[_T], v[_rho], x);
			        break;
			    case 1: // "U"
			        outResidual = v[_U] - properties.U(v[_T], v[_rho], x);
			        break;
			    case 2: // "S"
			        outResidual = v[_S] - properties.S(v[_T], v[_rho], x);
			        break;
			    case 3: // "V"
					// Written as V*rho - MW rather than V - MW/rho, which keeps rho out of a
					// denominator. With MW 2 and rho 0.5, the residual is zero at V 4.
					outResidual = v[_V] * v[_rho] - molarWeight;
			        break;
			    case 4: // "H"
			        outResidual = v[_H] - properties.H(v[_T], v[_rho], x);
			        break;
			    case 5: // "MW"
			        outResidual = v[_MW] - molarWeight;
			        break;
			    case 6: // "VF"
			        // Equations 6 and 7 pin the phase split to all vapor: VF = 1 and LF = 0.
			        outResidual = v[_VF] - 1.0;
			        break;
			    case 7: // "LF"
			        outResidual = v[_LF];
			        break;
			    case 8: // "Visc"
			        // The viscosity value is scaled by 1e-6, and its derivatives carry the same
			        // factor.
			        outResidual = v[_mu] - properties.Visc(v[_T], v[_rho]) * 1e-6;
			        break;
				case 9: // "CP"
					// Cp is matched to the temperature derivative of H at fixed rho and x.
					outResidual = v[_Cp] - properties.H_T(v[_T], v[_rho], x);
			        break;
                default:
			        // Unknown equation numbers give a zero residual, and no derivatives are loaded
			        // for them.
			        outResidual = 0;
			        break;
			}

			if (calculateDerivative)
			{
				// Derivatives are cached in derivatives[equationNumber] for GetEquationDerivatives
				// to read later.
				LoadJacobianForHydrogenEquation(equationNumber);
			}
			return Severity.Ok;
		}

		Severity IExternalEquationSet.GetAllEquationResiduals(
		    int equationNumber, 
		    double[] outResiduals,
		    bool calculateDerivative)
		{
			throw new NotImplementedException("GetVectorEquationResiduals is not implemented yet.");
		}

		Severity IExternalEquationSet.GetEquationDerivatives(
		    int equationNumber, 
		    double[] outDerivatives) 
		{
			// Returns whatever the last residual call with calculateDerivative true stored for
			// this equation. Before any such call, the row is all zeros.
			derivatives[equationNumber].CopyTo(outDerivatives, 0);
			return Severity.Ok;
		}

		Severity IExternalEquationSet.GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives) 
		{
			throw new NotImplementedException("GetVectorEquationDerivatives is not implemented yet.");
		}

		bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
		{
			return false;
		}

        public void SetKnownVariables(int[] knownVariableIndexes)
        {
            
        }

        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
		{
			return Severity.Error;
		}

		#endregion

		#region Private methods

		private void LoadJacobianForHydrogenEquation(int equationNumber)
		{
			// Recomputes the fractions from the current v, so the derivatives are taken at the
			// same composition as the residual.
			SetMoleFractionFromMoleNumbers(v[_z_OH2],  v[_z_PH2]);
			switch (equationNumber) //Equat broken down by type
			{
				case 0: // "P Equation"
					// Slot order follows Incidence[0]: P, T, rho, z[OH2], z[PH2]. The composition
					// slots take the property model's derivatives for fraction index 0 and 1.
					derivatives[equationNumber][0] = 1.0;
					derivatives[equationNumber][1] = -properties.P_T(v[_T], v[_rho], x);
					derivatives[equationNumber][2] = -properties.P_rho(v[_T], v[_rho], x);
					derivatives[equationNumber][3] = -properties.P_x(v[_T], v[_rho], x, 0);
					derivatives[equationNumber][4] = -properties.P_x(v[_T], v[_rho], x, 1);
					break;
				case 1: // "U Equation"
					derivatives[equationNumber][0] = -properties.U_T(v[_T], v[_rho], x);
					derivatives[equationNumber][1] = 1.0;
					derivatives[equationNumber][2] = -properties.U_rho(v[_T], v[_rho], x);
					derivatives[equationNumber][3] = -properties.U_x(v[_T], v[_rho], x, 0);
					derivatives[equationNumber][4] = -properties.U_x(v[_T], v[_rho], x, 1);
					break;
				case 2: // "S Equation"
					derivatives[equationNumber][0] = -properties.S_T(v[_T], v[_rho], x);
					derivatives[equationNumber][1] = 1.0;
					derivatives[equationNumber][2] = -properties.S_rho(v[_T], v[_rho], x);
					derivatives[equationNumber][3] = -properties.S_x(v[_T], v[_rho], x, 0);
					derivatives[equationNumber][4] = -properties.S_x(v[_T], v[_rho], x, 1);
					break;
				case 3: // "V Equation"
					// For V*rho - MW, d/dV is rho and d/drho is V.
					derivatives[equationNumber][0] = v[_rho];
					derivatives[equationNumber][1] = v[_V];
					derivatives[equationNumber][2] = -properties.MW_mix_x(x, 0);
					derivatives[equationNumber][3] = -properties.MW_mix_x(x, 1);
					break;
				case 4: // "H Equation"
					derivatives[equationNumber][0] = -properties.H_T(v[_T], v[_rho], x);
					derivatives[equationNumber][1] = 1.0;
					derivatives[equationNumber][2] = -properties.H_rho(v[_T], v[_rho], x);
					derivatives[equationNumber][3] = -properties.H_x(v[_T], v[_rho], x, 0);
					derivatives[equationNumber][4] = -properties.H_x(v[_T], v[_rho], x, 1);
					break;
				case 5: // "MW Equation"
					derivatives[equationNumber][0] = 1.0;
					derivatives[equationNumber][1] = -properties.MW_mix_x(x, 0);
					derivatives[equationNumber][2] = -properties.MW_mix_x(x, 1);
					break;
				case 6: // "Vapor Fraction= 1"  Pure vapor phase
					derivatives[equationNumber][0] = 1.0;
					break;
				case 7: // "Liquid Fraction= 0" Pure Vapor phase
					derivatives[equationNumber][0] = 1.0;
					break;
				case 8: //Viscosity equation
					// Viscosity depends only on T and rho here, so this row has no composition
					// slots.
					derivatives[equationNumber][0] = -properties.visc_T(v[_T], v[_rho]) * 1e-6;
					derivatives[equationNumber][1] = -properties.visc_rho(v[_T], v[_rho]) * 1e-6;
					derivatives[equationNumber][2] = 1.0;
					break;
				case 9: // "CP Equation"
					// Second temperature derivative of H, because this residual uses H_T.
					derivatives[equationNumber][0] = -properties.H_T_2(v[_T], v[_rho], x);
					derivatives[equationNumber][1] = 1.0;
					derivatives[equationNumber][2] = -properties.H_T_rho(v[_T], v[_rho], x);
					derivatives[equationNumber][3] = -properties.H_T_x(v[_T], v[_rho], x, 0);
					derivatives[equationNumber][4] = -properties.H_T_x(v[_T], v[_rho], x, 1);
					break;
			}
		}

		/// <summary>
		/// Resets the reported error state to Ok with an empty message.
		/// </summary>
		private void ClearErrors()
		{
			lastMessage = string.Empty;
			lastSeverity = Severity.Ok;
		}

		#endregion
	}
}
