/*
 * Presents a two-component hydrogen mixture, held in the z[OH2] and z[PH2] entries, to an outside
 * solver as a set of equations. The solver writes its variables into one shared array. It then
 * asks for one equation's residual at a time and reads the Jacobian row that the residual call
 * cached. The constructor picks one of three layouts of variable names, equation names and
 * incidence rows from its parameter and revision arguments. Each residual call first turns the two
 * composition entries into fractions, then picks a region from T, bulk density and the saturation
 * densities, and routes to the single-phase or the two-phase residual and Jacobian methods. Model
 * values come from the injected IMixtureHydrogenProperties object.
 */
using System;
using System.Collections.Generic;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Each instance owns its own variable array, fraction scratch pair and derivative cache, so
    /// one instance serves one stream of solver calls. It has no parameters and does not solve
    /// itself; it only answers residual, derivative and bookkeeping requests. Dispose releases
    /// nothing, because the instance holds no unmanaged state of its own.
    /// </summary>
    public sealed class VleMixtureHydrogenEquationSet : IExternalEquationSet, IDisposable
    {
        #region [Fields]

        private readonly string name;

        /// <summary>
        /// Supplies every model value the residual and Jacobian methods compare against: property
        /// values, their first and second partial derivatives, saturation pressure and densities,
        /// and viscosity. Calls pass the current T, a density and the fraction array x, except the
        /// viscosity calls, which take T and a density only.
        /// </summary>
        private readonly IMixtureHydrogenProperties properties;

        /// <summary>
        /// Both lists point at one of the name lists below, chosen by the constructor. Their counts
        /// set variableCount and equationCount, and the interface hands them out as IReadOnlyList.
        /// </summary>
        private readonly List<string> variables;

        private readonly List<string> equations;

        /// <summary>
        /// Jacobian cache with one row per equation. Each row is as long as that equation's
        /// incidence row, so entry k is the partial derivative of the residual with respect to
        /// variable incidence[eq][k]. A Load method overwrites a row when a residual is computed
        /// with calculateDerivative true. GetEquationDerivatives only copies the row out.
        /// </summary>
        readonly double[][] derivatives;

        /// <summary>
        /// GetErrorInformation reports these two values. ClearErrors sets them to an empty message
        /// and Ok, and nothing else in this class assigns them.
        /// </summary>
        private string lastMessage;

        private Severity lastSeverity;

        // There are 28 variables with specific heat

        //  P = 0
        //  T = 1
        // VF = 2
        // LF = 3
        // MW = 4
        //  H = 5
        //  V = 6
        //  U = 7
        //  S = 8
        //rho = 9
        const Int32 _P = 0;
        const Int32 _T = 1;
        const Int32 _VF = 2;
        const Int32 _LF = 3;
        const Int32 _MW = 4;
        const Int32 _H = 5;
        const Int32 _V = 6;
        const Int32 _U = 7;
        const Int32 _S = 8;
        const Int32 _rho = 9;

        // Composition 0
        const Int32 _z_OH2 = 10;
        /// <summary>
        /// The two composition entries are treated as amounts, not as fractions.
        /// SetMoleFractionFromMoleNumbers divides each one by their sum before any property call,
        /// so values of 2 and 6 behave exactly like 0.25 and 0.75.
        /// </summary>
        const Int32 _z_PH2 = 11;

        // Props 0
        const Int32 _Hl = 12;
        const Int32 _Hv = 13;

        /// <summary>
        /// The entries from 12 to 21 are liquid and vapor copies of the bulk H, V, U, S and rho. In
        /// a single-phase region, the copy for the phase that exists follows the bulk value. The
        /// other copy of H, U, S and rho is held at its saturation state, while both volumes follow
        /// V.
        /// </summary>
        const Int32 _Vv = 14;
        const Int32 _Vl = 15;

        const Int32 _Ul = 16;
        const Int32 _Uv = 17;

        const Int32 _Sl = 18;
        const Int32 _Sv = 19;

        const Int32 _rhov = 20;
        const Int32 _rhol = 21;

        /// <summary>
        /// These are the viscosity slots. variables0 and variables1 both list them, while
        /// variablesWithOutTransport stops at rhol and has 22 entries.
        /// </summary>
        const Int32 _mu = 22;
        const Int32 _muv = 23;
        const Int32 _mul = 24;

        /// <summary>
        /// Only the variables1 layout has entries at 25 to 27. With 25 or 22 variables, these
        /// indices lie past the end of v. Only cases 21 to 23 read them, and those layouts do not
        /// list those cases.
        /// </summary>
        const Int32 _Cp = 25;
        const Int32 _Cpv = 26;
        const Int32 _Cpl = 27;

        /// <summary>
        /// This is the solver's variable vector, sized to the chosen layout and indexed by the
        /// constants above. Callers write it through the Set methods and every residual call reads
        /// it. SetMoleFractionFromMoleNumbers may overwrite the two composition entries in it.
        /// </summary>
        private readonly Double[] v;

        /// <summary>
        /// Holds one row of variable indices per equation, chosen by the constructor. The order
        /// inside a row is also the slot order of that equation's derivative row, so the two must
        /// be changed together.
        /// </summary>
        private readonly Int32[][] incidence;

        private readonly Int32 variableCount;

        private readonly Int32 equationCount;

        /// <summary>
        /// A temperature at or above this value skips the saturation calls and is evaluated as the
        /// SuperCritical region.
        /// </summary>
        public const double Tcp = 32.938;

        /// <summary>
        /// Revision 0 layout: 25 variables, with transport (mu, muv, mul) but no specific heat.
        /// </summary>
        readonly List<string> variables0 = new List<string>
        { "P", "T", "VF", "LF", "MW", "H", "V", "U","S", "rho","z[OH2]","z[PH2]", "Hl", "Hv", "Vv", "Vl", "Ul", "Uv", "Sl", "Sv", "rhov","rhol","mu","muv","mul" };

        /// <summary>
        /// Layout for any nonzero revision: 28 variables, adding cp, cpv and cpl at indices 25 to
        /// 27, in the same order as the constants.
        /// </summary>
        readonly List<string> variables1 = new List<string>
        { "P", "T", "VF", "LF", "MW", "H", "V", "U","S", "rho","z[OH2]","z[PH2]", "Hl", "Hv", "Vv", "Vl", "Ul", "Uv", "Sl", "Sv", "rhov","rhol",
            "mu","muv","mul","cp","cpv","cpl" };

        /// <summary>
        /// Layout chosen by the "NoTransport" parameter whatever the revision: 22 variables, ending
        /// at rhol.
        /// </summary>
        readonly List<string> variablesWithOutTransport = new List<string>
        { "P", "T", "VF", "LF", "MW", "H", "V", "U","S", "rho","z[OH2]","z[PH2]", "Hl", "Hv", "Vv", "Vl", "Ul", "Uv", "Sl", "Sv", "rhov","rhol" };

        /// <summary>
        /// 21 equation names, one for each incidence0 row and for switch cases 0 to 20 in the
        /// residual methods.
        /// </summary>
        readonly List<string> equations0 = new List<string> { "Pressure","Int. Energy","Entropy","Volume","Enthalpy","Molar Weight","Vapor Fraction","Liquid Fraction",
        "Liquid Density","Vapor Density","Liquid Volume","Vapor Volume","Liquid Int. Energy","Vapor Int. Energy","Liquid Entropy","Vapor Entropy","Liquid Enthalpy","Vapor Enthalpy",
        "Viscosity","Liquid Viscosity","Vapor Viscosity" };

        /// <summary>
        /// 24 names. The last three match the specific heat cases 21 to 23 and the last three rows
        /// of incidence1.
        /// </summary>
        readonly List<string> equations1 = new List<string> { "Pressure","Int. Energy","Entropy","Volume","Enthalpy","Molar Weight","Vapor Fraction","Liquid Fraction",
            "Liquid Density","Vapor Density","Liquid Volume","Vapor Volume","Liquid Int. Energy","Vapor Int. Energy","Liquid Entropy","Vapor Entropy","Liquid Enthalpy",
            "Vapor Enthalpy","Viscosity","Liquid Viscosity","Vapor Viscosity","Specific heat","Liquid Specific heat","Vapor Specific heat" };

        /// <summary>
        /// 18 names, covering cases 0 to 17 only, with no viscosity or specific heat equations.
        /// </summary>
        readonly List<string> equationsWithOutTransport = new List<string> { "Pressure","Int. Energy","Entropy","Volume","Enthalpy","Molar Weight","Vapor Fraction","Liquid Fraction",
        "Liquid Density","Vapor Density","Liquid Volume","Vapor Volume","Liquid Int. Energy","Vapor Int. Energy","Liquid Entropy","Vapor Entropy","Liquid Enthalpy","Vapor Enthalpy" };

        /// <summary>
        /// Row k lists the variables that equation k depends on. For example, row 0, {0, 1, 9, 10,
        /// 11}, means P, T, rho, z[OH2], z[PH2], so slot 0 of equation 0's Jacobian is its
        /// derivative with respect to P and slot 2 is its derivative with respect to rho. Rows 12
        /// to 17 end with a phase density because the two-phase residuals evaluate phase properties
        /// at v[_rhol] or v[_rhov].
        /// </summary>
        readonly int[][] incidence0 = new int[][]
        {
            new Int32[] { 0, 1, 9, 10, 11 },            // 0
            new Int32[] { 1, 7, 9, 10, 11 },            // 1
            new Int32[] { 1, 8, 9, 10, 11 },            // 2
            new Int32[] { 6, 9, 4 },                    // 3
            new Int32[] { 1, 5, 9, 10, 11 },            // 4
            new Int32[] { 4, 10, 11 },                  // 5 Sum(z)

            // Single Phase
            new Int32[] { 1, 2, 9, 10, 11 },            // 6
            new Int32[] { 3, 2 },                       // 7 VF+LF
            new Int32[] { 1, 9, 21, 10, 11 },           // 8
            new Int32[] { 1, 9, 20, 10, 11 },           // 9

            // Two Phase props
            new Int32[] { _Vl, _V, _MW, _rhol },       // 10     
            new Int32[] { _Vv, _V, _MW, _rhov },       // 11
            new Int32[] { 1, _U, _Ul, 10, 11, _rhol },
            new Int32[] { 1, _U, _Uv, 10, 11, _rhov },
            new Int32[] { 1, _S, _Sl, 10, 11, _rhol },
            new Int32[] { 1, _S, _Sv, 10, 11, _rhov },
            new Int32[] { 1, _H, _Hl, 10, 11, _rhol },
            new Int32[] { 1, _H, _Hv, 10, 11, _rhov },

            // Viscosity
            new Int32[] { 1, 9, 22},

            // Two Phase Viscosities
            new Int32[] { 1,  _rhol,  22, 24},
            new Int32[] { 1, _rhov, 22, 23},
        };

        /// <summary>
        /// The first 21 rows are the same as incidence0, followed by three specific heat rows. Row
        /// 22 is {T, cpl, rhol, z[OH2], z[PH2], cp}, with cp last, so the single-phase branch puts
        /// its -1.0 in slot 5.
        /// </summary>
        readonly int[][] incidence1 = new int[][]
        {
            new Int32[] { 0, 1, 9, 10, 11 },            // 0
            new Int32[] { 1, 7, 9, 10, 11 },            // 1
            new Int32[] { 1, 8, 9, 10, 11 },            // 2
            new Int32[] { 6, 9, 4 },                    // 3
            new Int32[] { 1, 5, 9, 10, 11 },            // 4
            new Int32[] { 4, 10, 11 },                  // 5 Sum(z)

            // Single Phase
            new Int32[] { 1, 2, 9, 10, 11 },            // 6
            new Int32[] { 3, 2 },                       // 7 VF+LF
            new Int32[] { 1, 9, 21, 10, 11 },           // 8
            new Int32[] { 1, 9, 20, 10, 11 },           // 9

            // Two Phase props
            new Int32[] { _Vl, _V, _MW, _rhol },        // 10     
            new Int32[] { _Vv, _V, _MW, _rhov },        // 11
            new Int32[] { 1, _U, _Ul, 10, 11, _rhol },
            new Int32[] { 1, _U, _Uv, 10, 11, _rhov },
            new Int32[] { 1, _S, _Sl, 10, 11, _rhol },
            new Int32[] { 1, _S, _Sv, 10, 11, _rhov },
            new Int32[] { 1, _H, _Hl, 10, 11, _rhol },
            new Int32[] { 1, _H, _Hv, 10, 11, _rhov },

            // Viscosity
            new Int32[] { 1, 9, 22},

            // Two Phase Viscosities
            new Int32[] { 1,  _rhol,  22, 24},
            new Int32[] { 1, _rhov, 22, 23},

            // Specific heat
            new Int32[] { 1, 25, 9, 10, 11 },
            new Int32[] { 1, 27, _rhol, 10, 11, 25 },
            new Int32[] { 1, 26, _rhov, 10, 11, 25 },
        };

        /// <summary>
        /// The same rows as the first 18 of incidence0, written with literal indices. For example,
        /// row 10, {15, 6, 4, 21}, is Vl, V, MW, rhol.
        /// </summary>
        readonly int[][] incidenceWithOutTransport = new int[][]
        {
            new Int32[] { 0, 1, 9, 10, 11 },            // 0
            new Int32[] { 1, 7, 9, 10, 11 },            // 1
            new Int32[] { 1, 8, 9, 10, 11 },            // 2
            new Int32[] { 6, 9, 4 },                    // 3
            new Int32[] { 1, 5, 9, 10, 11 },            // 4
            new Int32[] { 4, 10, 11 },                  // 5 Sum(z)

            // Single Phase
            new Int32[] { 1, 2, 9, 10, 11 },            // 6
            new Int32[] { 3, 2 },                       // 7 VF+LF
            new Int32[] { 1, 9, 21, 10, 11 },           // 8
            new Int32[] { 1, 9, 20, 10, 11 },           // 9

            // Two Phase props
            new Int32[] { 15, 6, 4, 21 },        // 10     
            new Int32[] { 14, 6, 4, 20 },        // 11
            new Int32[] { 1, 7, 16, 10, 11, 21 },
            new Int32[] { 1, 7, 17, 10, 11, 20 },
            new Int32[] { 1, 8, 18, 10, 11, 21 },
            new Int32[] { 1, 8, 19, 10, 11, 20 },
            new Int32[] { 1, 5, 12, 10, 11, 21 },
            new Int32[] { 1, 5, 13, 10, 11, 20 }
        };

        /// <summary>
        /// Scratch pair of fractions that is passed to every composition-dependent property call.
        /// It is refreshed from v at the start of each residual evaluation and each Jacobian load.
        /// </summary>
        double[] x = new double[2];

        #endregion

        #region [Constructor]
        /// <summary>
        /// The parameter string is compared ordinally, so only the exact text "NoTransport" selects
        /// the reduced layout, and a null parameter throws on the Equals call. Otherwise, revision
        /// 0 selects the 25-variable set and any other value, including a negative one, selects the
        /// 28-variable set. The counts, names and incidence rows always come from one matching trio
        /// of lists, which keeps v, derivatives and the reported names the same length.
        /// </summary>
        public VleMixtureHydrogenEquationSet(string nameIn, IMixtureHydrogenProperties properties, string parameter = "", int revision = 0)
        {
            if (parameter.Equals("NoTransport", System.StringComparison.Ordinal))
            {
                variableCount = variablesWithOutTransport.Count;
                equationCount = equationsWithOutTransport.Count;
                this.incidence = incidenceWithOutTransport;
                variables = variablesWithOutTransport;
                equations = equationsWithOutTransport;
            }
            else
            {
                if (revision == 0)
                {
                    variableCount = variables0.Count;
                    equationCount = equations0.Count;
                    this.incidence = incidence0;
                    variables = variables0;
                    equations = equations0;
                }
                else
                {
                    variableCount = variables1.Count;
                    equationCount = equations1.Count;
                    this.incidence = incidence1;
                    variables = variables1;
                    equations = equations1;
                }
            }

            this.name = nameIn;

            this.properties = properties;

            // v starts as all zeros. Until the solver sets the composition entries, the first
            // residual call finds their sum at 0 and resets both entries to 0.5.
            this.v = new double[variableCount];

            // Each row is sized from the chosen incidence table, so it lines up slot for slot with
            // what GetVariableIncidence reports for the same equation. Every row starts filled
            // with zeros.
            this.derivatives = new Double[equationCount][];

            for (var i = 0; i < equationCount; ++i)
            {
                this.derivatives[i] = new Double[incidence[i].Length];
            }

            this.ClearErrors();

        }
        #endregion

        /// <summary>
        /// Returns Ok without reading knownVariables or changing any state.
        /// </summary>
        public Severity Initialize(int[] knownVariables)
        {
            return Severity.Ok;
        }

        /// <summary>
        /// Returns false in every state, which matches Initialize doing no work.
        /// </summary>
        public bool NeedsInitialization() { return false; }


        #region IExternalEquationSet Members

        /// <summary>
        /// Both counts were fixed by the constructor's layout choice and never change for the life
        /// of the instance.
        /// </summary>
        Int32 IExternalEquationSet.EquationCount
        {
            get { return equationCount; }
        }

        Int32 IExternalEquationSet.VariableCount
        {
            get { return variableCount; }
        }

        /// <summary>
        /// This set has no parameters: the count is 0, the name and type lists are null, and every
        /// parameter setter and getter below answers ResultInvalid.
        /// </summary>
        Int32 IExternalEquationSet.ParameterCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the list objects selected in the constructor, not copies of them.
        /// </summary>
        IReadOnlyList<String> IExternalEquationSet.EquationNames
        {
            get { return equations; }
        }


        IReadOnlyList<String> IExternalEquationSet.VariableNames
        {
            get { return variables; }
        }


        IReadOnlyList<String> IExternalEquationSet.ParameterNames
        {
            get { return null; }
        }


        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes
        {
            get { return null; }
        }

        /// <summary>
        /// Because only ClearErrors writes these fields, this answers an empty message and Ok.
        /// </summary>
        Severity IExternalEquationSet.GetErrorInformation(out String errorDescription)
        {
            errorDescription = this.lastMessage;
            return this.lastSeverity;
        }

        /// <summary>
        /// Copies v into outValues, starting at position 0. outValues must hold at least
        /// VariableCount entries, or Array.CopyTo throws.
        /// </summary>
        Severity IExternalEquationSet.GetAllVariableValues(Double[] outValues)
        {
            v.CopyTo(outValues, 0);

            return Severity.Ok;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Hands back the stored row itself, not a copy, so the caller sees the same array that the
        /// Jacobian slot order is keyed to.
        /// </summary>
        Severity IExternalEquationSet.GetVariableIncidence(Int32 equationNumber, out Int32[] incidence)
        {
            incidence = this.incidence[equationNumber];

            return Severity.Ok;
        }

        /// <summary>
        /// values must be no longer than v, or CopyTo throws. A shorter array leaves the tail of v
        /// unchanged.
        /// </summary>
        Severity IExternalEquationSet.SetAllVariableValues(Double[] values)
        {
            values.CopyTo(v, 0);

            return Severity.Ok;
        }

        /// <summary>
        /// Does no range or value check. An index outside v throws IndexOutOfRangeException, and
        /// any double, NaN included, is stored as given.
        /// </summary>
        Severity IExternalEquationSet.SetVariableValue(Int32 index, Double value)
        {
            v[index] = value;

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableValue(Int32 index, out Double value)
        {
            value = v[index];

            return Severity.Ok;
        }

        /// <summary>
        /// No variable has bounds; both limits are always null.
        /// </summary>
        Severity IExternalEquationSet.GetVariableLimits(Int32 index, out Double? minValue, out Double? maxValue)
        {
            minValue = null;
            maxValue = null;

            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetParameterValues(Object[] values)
        {
            return Severity.ResultInvalid;
        }

        Severity IExternalEquationSet.SetParameterValue(Int32 index, Object value)
        {
            return Severity.ResultInvalid;
        }

        Severity IExternalEquationSet.GetParameterValues(Object[] value)
        {
            return Severity.ResultInvalid;
        }

        Severity IExternalEquationSet.GetParameterValue(int index, out Object value)
        {
            value = null;
            return Severity.ResultInvalid;
        }

        /// <summary>
        /// Looks the text up in EqnText, which always has 24 entries, so the text does not depend
        /// on the layout. An index past 23 throws from the list indexer.
        /// </summary>
        Severity IExternalEquationSet.GetEquationDescription(Int32 equationNumber, out String descr)
        {
            descr = VleMixtureHydrogenEquationSet.EqnText[equationNumber];

            return Severity.Ok;
        }

        /// <summary>
        /// Turns the two composition entries into fractions x[0] and x[1] that sum to 1. Example:
        /// z[OH2] = 1 and z[PH2] = 3 give x[0] = 0.25 and x[1] = 0.75. If the sum is zero or
        /// negative, both entries in v are overwritten with 0.5 before dividing, which gives x =
        /// {0.5, 0.5} and avoids dividing by zero. The overwrite stays in v, so
        /// GetAllVariableValues reports it afterwards.
        /// </summary>
        private void SetMoleFractionFromMoleNumbers()
        {
            if ((v[_z_OH2] + v[_z_PH2]) <= 0)
            {
                v[_z_OH2] = 0.5;
                v[_z_PH2] = 0.5;
            }
            // x[1] is taken as 1 - x[0] instead of being divided out separately, so the pair sums
            // to 1 up to the rounding of one subtraction.
            x[0] = v[_z_OH2] / (v[_z_OH2] + v[_z_PH2]);
            x[1] = 1.0 - x[0];
        }
        /// <summary>
        /// Computes one residual. When calculateDerivative is true, it also stores that equation's
        /// Jacobian row in derivatives for GetEquationDerivatives to return. The region is chosen
        /// afresh on every call from the current v, so different equations in one solver pass can
        /// land in different regions if T or rho changes between calls. It always returns Ok.
        /// </summary>
        Severity IExternalEquationSet.GetEquationResidual(Int32 equationNumber, out Double outResidual, Boolean calculateDerivative)
        {
            // Must run first, because the region test below and every composition-dependent
            // property call read x.
            SetMoleFractionFromMoleNumbers();

            outResidual = 0.0;

            Region region;

            // Example: T = 40 is at or above Tcp, so the supercritical branch runs with 0.0 for
            // both saturation densities. Those zeros are never read, because every region test in
            // the single-phase methods sends SuperCritical to the branch that uses bulk values.
            if (v[_T] >= Tcp)
            {
                region = Region.SuperCritical;
                outResidual = GetEquationResidualRegion123(equationNumber, region, calculateDerivative, 0.0, 0.0);
            }
            else
            {
                // Below Tcp, the saturation pressure and both saturation densities at the current
                // T and x decide the phase. The three values are passed on, so the residual
                // methods do not compute them again.
                var pSat = properties.PSat(x, v[_T]);
                var rhoSatVapor = properties.PSatVaporDensity(pSat, v[_T], x);
                var rhoSatLiquid = properties.PSatLiquidDensity(pSat, v[_T], x);

                // Bulk density alone picks the region. Example: with saturation densities of 1 and
                // 70, rho = 0.5 is Vapor, rho = 75 is Liquid, and rho = 30 lies between them and
                // is two-phase. A rho exactly equal to either bound is two-phase. If any of the
                // three values is NaN, no branch matches, and the residual stays 0.0 with no
                // derivative row written.
                if (v[_rho] < rhoSatVapor)
                {
                    // Vapor
                    region = Region.Vapor;
                    // Vapor and Liquid both pass the saturation densities on. The single-phase
                    // method uses them only for the phase that is absent.
                    outResidual = GetEquationResidualRegion123(equationNumber, region, calculateDerivative, rhoSatVapor, rhoSatLiquid);
                }
                else if (v[_rho] > rhoSatLiquid)
                {
                    // Compressed liquid
                    region = Region.Liquid;
                    outResidual = GetEquationResidualRegion123(equationNumber, region, calculateDerivative, rhoSatVapor, rhoSatLiquid);
                }
                else if (v[_rho] <= rhoSatLiquid && v[_rho] >= rhoSatVapor)
                {
                    // Two-phase region
                    outResidual = GetEquationResidualRegion4(equationNumber, pSat, rhoSatVapor, rhoSatLiquid, calculateDerivative);
                }

            }

            return Severity.Ok;
        }

        /// <summary>
        /// Single-phase region: liquid, vapor or supercritical
        /// </summary>
        /// <param name="equationNumber"></param>
        /// <param name="region">Liquid, vapor or supercritical region</param>
        /// <returns></returns>
        private double GetEquationResidualRegion123(Int32 equationNumber, Region region, Boolean calculateDerivative, double rhoSatVap, double rhoSatLiq)
        {
            // Overall molecular weight - the sum(z[i] * MW[i]))
            double MW = properties.MW_mix(x);
            // MW is computed for every equation number, even when it is not used. Case 3 requires
            // V times rho to equal it, and case 5 sets v[_MW] to it.
            double outResidual;

            // Every residual has the form solver variable minus target. Its derivative is
            // therefore +1 with respect to that variable and minus the target's derivative with
            // respect to the target's inputs. Both Load methods follow this sign rule.
            switch (equationNumber)
            {
                case 0:

                    // The passed value of rho being provided may not satisfy the 
                    // region 3 PrhoT equation. This is a sanity check (shouldn't
                    // be a big delta) and can help avoid a convergence issue.
                    outResidual = v[_P] - properties.P(v[_T], v[_rho], x);
                    break;
                case 1:

                    // The passed value of rho being provided may not satisfy the 
                    // region 3 PrhoT equation. This is a sanity check (shouldn't
                    // be a big delta) and can help avoid a convergence issue.
                    outResidual = v[_U] - properties.U(v[_T], v[_rho], x);
                    break;
                case 2:

                    // The passed value of rho being provided may not satisfy the 
                    // region 3 PrhoT equation. This is a sanity check (shouldn't
                    // be a big delta) and can help avoid a convergence issue.
                    outResidual = v[_S] - properties.S(v[_T], v[_rho], x);
                    break;
                case 3:
                    // Molar volume from density. Example: with MW = 2 and rho = 0.5, the residual
                    // is zero at V = 4.
                    outResidual = v[_V] * v[_rho] - MW;
                    break;
                case 4:

                    // The passed value of rho being provided may not satisfy the 
                    // region 3 PrhoT equation. This is a sanity check (shouldn't
                    // be a big delta) and can help avoid a convergence issue.
                    outResidual = v[_H] - properties.H(v[_T], v[_rho], x);
                    break;
                case 5:
                    outResidual = v[_MW] - MW;
                    break;
                case 6:
                    // Vapor fraction is 1.0 for the vapor and supercritical regions, but 0.0 for the liquid region
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_VF] - 1.0;
                    }
                    else
                    {
                        outResidual = v[_VF];
                    }

                    break;
                case 7:
                    // Liquid fraction is 0.0 for the vapor and supercritical regions, but 1.0 for the liquid region
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_LF];
                    }
                    else
                    {
                        outResidual = v[_LF] - 1.0;
                    }

                    break;
                case 8:
                    // The liquid density follows bulk rho when the bulk is liquid or
                    // supercritical. In the vapor region it is held at the saturated liquid
                    // density at the current T and x, so the absent phase still has a defined
                    // value.
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        outResidual = v[_rhol] - v[_rho];
                    }
                    else
                    {
                        // Vapor region example: bulk rho 0.5 with saturation densities 1 and 70
                        // gives rhol a target of 70, while case 9 lets rhov follow rho at 0.5.
                        outResidual = v[_rhol] - rhoSatLiq;
                    }

                    break;
                case 9:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_rhov] - v[_rho];
                    }
                    else
                    {
                        outResidual = v[_rhov] - rhoSatVap;
                    }

                    break;
                case 10:
                    // In every single-phase region, both phase volumes are set equal to the bulk
                    // volume with no region test. This differs from the density, energy, entropy
                    // and enthalpy pairs.
                    outResidual = v[_Vl] - v[_V];
                    break;
                case 11:
                    outResidual = v[_Vv] - v[_V];
                    break;
                case 12:
                    // Cases 12 to 17 share one pattern. The phase that exists copies the bulk U, S
                    // or H; in SuperCritical, both phases do. The other phase is evaluated at the
                    // current T and its saturation density.
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        outResidual = v[_Ul] - v[_U];
                    }
                    else
                    {
                        // In the vapor region, the liquid value is U at the current T and the
                        // saturated liquid density. Its Jacobian row therefore carries the chain
                        // term through rhoLiqSat_T and rhoLiqSat_x.
                        outResidual = v[_Ul] - properties.U(v[_T], rhoSatLiq, x);
                    }
                    break;
                case 13:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_Uv] - v[_U];
                    }
                    else
                    {
                        outResidual = v[_Uv] - properties.U(v[_T], rhoSatVap, x);
                    }
                    break;
                case 14:
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        outResidual = v[_Sl] - v[_S];
                    }
                    else
                    {
                        outResidual = v[_Sl] - properties.S(v[_T], rhoSatLiq, x);
                    }
                    break;
                case 15:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_Sv] - v[_S];
                    }
                    else
                    {
                        outResidual = v[_Sv] - properties.S(v[_T], rhoSatVap, x);
                    }
                    break;
                case 16:
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        outResidual = v[_Hl] - v[_H];
                    }
                    else
                    {
                        outResidual = v[_Hl] - properties.H(v[_T], rhoSatLiq, x);
                    }
                    break;
                case 17:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_Hv] - v[_H];
                    }
                    else
                    {
                        outResidual = v[_Hv] - properties.H(v[_T], rhoSatVap, x);
                    }
                    break;
                case 18:
                    // Viscosity takes T and rho only, with no composition, and the result is
                    // scaled by 1.0E-06. The Jacobian applies the same factor to visc_T and
                    // visc_rho so the row matches this residual.
                    outResidual = v[_mu] - properties.Visc(v[_T], v[_rho]) * 1.0E-06;
                    break;
                case 19:
                    // In every single-phase region, both phase viscosities copy the bulk value
                    // without a region test.
                    outResidual = v[_mul] - v[_mu];
                    break;
                case 20:
                    outResidual = v[_muv] - v[_mu];
                    break;

                case 21:
                    // Specific heat is tied to properties.H_T at bulk T and rho. Cases 22 and 23
                    // reuse the pattern of cases 12 to 17, with H_T at the saturation density for
                    // the absent phase.
                    outResidual = v[_Cp] - properties.H_T(v[_T], v[_rho], x);
                    break;
                case 22:
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        outResidual = v[_Cpl] - v[_Cp];
                    }
                    else
                    {
                        outResidual = v[_Cpl] - properties.H_T(v[_T], rhoSatLiq, x);
                    }
                    break;

                case 23:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        outResidual = v[_Cpv] - v[_Cp];
                    }
                    else
                    {
                        outResidual = v[_Cpv] - properties.H_T(v[_T], rhoSatVap, x);
                    }
                    break;
                // An equation number past the layout gives a zero residual. The Jacobian loader's
                // default case returns before indexing derivatives, so no row is touched.
                default:
                    outResidual = 0.0;
                    break;
            }

            if (calculateDerivative)
            {
                // The arguments go in as rhoSatLiq then rhoSatVap, which is the reverse of this
                // method's own parameter order but matches the loader's signature.
                LoadJacobianForHydrogenEquation123(equationNumber, region, rhoSatLiq, rhoSatVap);
            }

            return outResidual;
        }

        /// <summary>
        /// Region 4, saturated liquid-vapor
        /// </summary>
        /// <param name="equationNumber"></param>
        /// <param name="calculateDerivative"></param>
        /// <returns></returns>
        private double GetEquationResidualRegion4(Int32 equationNumber, double pSat, double rhoSatVap, double rhoSatLiq, Boolean calculateDerivative)
        {
            // Overall molecular weight - the sum(z[i] * MW[i]))
            double MW = properties.MW_mix(x);
            // The same model molecular weight as in the single-phase method. Here it also sets the
            // phase molar volumes in cases 10 and 11.
            double outResidual;

            // In the two-phase region, the bulk U, S, H, VF and cp come from the Mix property
            // calls at bulk rho. The phase properties are evaluated at the solver's own v[_rhol]
            // and v[_rhov], which cases 8 and 9 tie to the saturation densities.
            switch (equationNumber)
            {
                case 0:
                    // Pressure is the saturation pressure the caller computed from T and x. Bulk
                    // rho plays no part here, which is why slot 2 of this Jacobian row is zero.
                    outResidual = v[_P] - pSat;
                    break;
                case 1:
                    outResidual = v[_U] - properties.UMix(v[_T], v[_rho], x);
                    break;
                case 2:
                    outResidual = v[_S] - properties.SMix(v[_T], v[_rho], x);
                    break;
                case 3:
                    outResidual = v[_V] * v[_rho] - MW;
                    break;
                case 4:
                    outResidual = v[_H] - properties.HMix(v[_T], v[_rho], x);
                    break;
                case 5:
                    outResidual = v[_MW] - MW;
                    break;
                case 6:
                    // Vapor fraction comes from properties.VfMix at bulk T, rho and x, and case 7
                    // makes LF its complement. Example: if VfMix returns 0.3, VF is driven to 0.3
                    // and LF to 0.7.
                    outResidual = v[_VF] - properties.VfMix(v[_T], v[_rho], x);
                    break;
                case 7:
                    outResidual = v[_LF] + v[_VF] - 1.0;
                    break;
                case 8:
                    outResidual = v[_rhol] - rhoSatLiq;
                    break;
                case 9:
                    outResidual = v[_rhov] - rhoSatVap;
                    break;
                case 10:
                    // Phase molar volumes come from phase densities, in the same form as case 3.
                    // Example: MW = 2 and rhol = 8 give Vl = 0.25.
                    outResidual = v[_Vl] * v[_rhol] - MW;
                    break;
                case 11:
                    outResidual = v[_Vv] * v[_rhov] - MW;
                    break;
                case 12:
                    outResidual = v[_Ul] - properties.U(v[_T], v[_rhol], x);
                    break;
                case 13:
                    outResidual = v[_Uv] - properties.U(v[_T], v[_rhov], x);
                    break;
                case 14:
                    outResidual = v[_Sl] - properties.S(v[_T], v[_rhol], x);
                    break;
                case 15:
                    outResidual = v[_Sv] - properties.S(v[_T], v[_rhov], x);
                    break;
                case 16:
                    outResidual = v[_Hl] - properties.H(v[_T], v[_rhol], x);
                    break;
                case 17:
                    outResidual = v[_Hv] - properties.H(v[_T], v[_rhov], x);
                    break;
                case 18:
                    // Bulk viscosity uses bulk rho, and the two phase viscosities below use their
                    // phase densities. This differs from the single-phase method, where they copy
                    // the bulk value.
                    outResidual = v[_mu] - properties.Visc(v[_T], v[_rho]) * 1.0E-06;
                    break;
                case 19:
                    outResidual = v[_mul] - properties.Visc(v[_T], v[_rhol]) * 1.0E-06;
                    break;
                case 20:
                    outResidual = v[_muv] - properties.Visc(v[_T], v[_rhov]) * 1.0E-06;
                    break;

                case 21:
                    // Bulk cp uses HMix_T, the two-phase counterpart of H_T, while the phase
                    // values use H_T at each phase density.
                    outResidual = v[_Cp] - properties.HMix_T(v[_T], v[_rho], x);
                    break;
                case 22:
                    outResidual = v[_Cpl] - properties.H_T(v[_T], v[_rhol], x);
                    break;
                case 23:
                    outResidual = v[_Cpv] - properties.H_T(v[_T], v[_rhov], x);
                    break;
                default:
                    outResidual = 0.0;
                    break;
            }

            if (calculateDerivative)
            {
                // Only the equation number is passed. The two-phase loader reads T, the densities
                // and the fractions from v and x, and recomputes saturation derivatives through
                // the properties object.
                LoadJacobianForHydrogenEquation4(equationNumber);
            }



            return outResidual;
        }

        /// <summary>
        /// Throws NotImplementedException, so residuals are available only one equation at a time
        /// through GetEquationResidual.
        /// </summary>
        Severity IExternalEquationSet.GetAllEquationResiduals(Int32 equationNumber, Double[] outResiduals, Boolean calculateDerivative)
        {
            throw new NotImplementedException("GetVectorEquationResiduals is not implemented yet.");
        }

        /// <summary>
        /// Copies the row cached by the last GetEquationResidual call for this equation that had
        /// calculateDerivative true. Without such a call, the row holds construction zeros or
        /// values from an earlier state of v. outDerivatives must be at least as long as the
        /// equation's incidence row.
        /// </summary>
        Severity IExternalEquationSet.GetEquationDerivatives(Int32 equationNumber, Double[] outDerivatives)
        {
            derivatives[equationNumber].CopyTo(outDerivatives, 0);

            return Severity.Ok;
        }

        /// <summary>
        /// Throws NotImplementedException; derivatives are available one row at a time through
        /// GetEquationDerivatives.
        /// </summary>
        Severity IExternalEquationSet.GetAllEquationDerivatives(Int32 equationNumber, Double[][] outDerivatives)
        {
            throw new NotImplementedException("GetVectorEquationDerivatives is not implemented yet.");
        }


        // 
        // Method:  CanSolve
        // 
        // Description: This method is provided to calling
        //   logic as a way of determining that all of the required variables are
        //   available to solve independently. This solution is necessary because
        //   there are many components that contain circularities.
        // 
        // Parameters:
        //    knownVariableIndexes - indexes of equation variables that are literally
        //         specified by the connected data elements
        // 
        // Return Values: return True if the equations can be solved with the known
        //    information and False otherwise.
        // 
		bool IExternalEquationSet.CanSolve(Int32[] knownVariableIndexes)
        {
            return false;
        }

        // 
        // Method:  SetKnownVariables
        // 
        // Description: This method tacks the called logic with specifying
        //    specific variables as known, which is done prior to calling 
        //    solve and after calling initialize.
        // 
        // Parameters:
        //    knownVariableIndexes - indexes of equation variables that are literally
        //         specified by the connected data elements
        // 
        public void SetKnownVariables(Int32[] knownVariableIndexes)
        {
        }

        //
        // Method: Solve
        // 
        // Description: This equation set cannot solve itself; the equations are
        //   solved by the calling solver using the provided residuals and derivatives.
        //
        Severity IExternalEquationSet.Solve(Int32[] knownVariableIndexes)
        {
            return Severity.ResultInvalid;
        }
        #endregion

        /// <summary>
        /// Fills derivatives[equationNumber] for the single-phase and supercritical residuals; slot
        /// k is the partial derivative with respect to incidence[equationNumber][k]. Composition
        /// reaches the property calls only through x, so each composition slot applies the chain
        /// rule: d/dz[OH2] = f_x0 * dx0/dz[OH2] + f_x1 * dx1/dz[OH2], and likewise for z[PH2].
        /// Where a target uses a saturation density, its T and composition dependence are folded in
        /// through rhoLiqSat_T, rhoLiqSat_x and their vapor counterparts.
        /// </summary>
        private void LoadJacobianForHydrogenEquation123(Int32 equationNumber, Region region, Double rhoSatLiq, Double rhoSatVap)
        {
            // Refreshes x here as well, so this method reads a consistent x and a positive z sum.
            // That keeps the divisions on the next lines finite.
            SetMoleFractionFromMoleNumbers();
            // Derivatives of x0 = zO/(zO+zP) are dx0/dzO = zP/(zO+zP)^2 = x1/(zO+zP). Example: zO
            // = 1 and zP = 3 give x0D = 0.75/4 = 0.1875 and x1D = 0.25/4 = 0.0625, and x0D_ and
            // x1D_ are their negatives.
            double x0D = x[1] / (v[_z_OH2] + v[_z_PH2]);        // d x[0] / d z[OH2]
            double x0D_ = -x0D;                                 // d x[1] / d z[OH2]
            double x1D = (x[0]) / (v[_z_OH2] + v[_z_PH2]);      // d x[1] / d z[PH2]
            double x1D_ = -x1D;                                 // d x[0] / d z[PH2]

            // The default case is written first but runs only for equation numbers that match no
            // other case, because the position of a case in a C# switch does not affect matching.
            switch (equationNumber)
            {
                default:
                    return;
                // P
                case 0:
                    // Slots follow incidence row 0, {P, T, rho, z[OH2], z[PH2]}: 1 for P, then
                    // minus the model's T and rho derivatives, then the chain-rule composition
                    // terms.
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = -properties.P_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][2] = -properties.P_rho(v[_T], v[_rho], x);
                    double PD0 = properties.P_x(v[_T], v[_rho], x, 0);
                    double PD1 = properties.P_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(PD0 * x0D + PD1 * x0D_);
                    derivatives[equationNumber][4] = -(PD0 * x1D_ + PD1 * x1D);
                    return;

                // U
                case 1:
                    derivatives[equationNumber][0] = -properties.U_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.U_rho(v[_T], v[_rho], x);
                    double UD0 = properties.U_x(v[_T], v[_rho], x, 0);
                    double UD1 = properties.U_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(UD0 * x0D + UD1 * x0D_);
                    derivatives[equationNumber][4] = -(UD0 * x1D_ + UD1 * x1D);
                    return;

                // S
                case 2:
                    derivatives[equationNumber][0] = -properties.S_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.S_rho(v[_T], v[_rho], x);
                    double SD0 = properties.S_x(v[_T], v[_rho], x, 0);
                    double SD1 = properties.S_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(SD0 * x0D + SD1 * x0D_);
                    derivatives[equationNumber][4] = -(SD0 * x1D_ + SD1 * x1D);
                    return;

                // V
                case 3:
                    // Row {V, rho, MW}. The product V * rho differentiates to rho for V and V for
                    // rho, and slot 2 holds -1.0 for MW.
                    derivatives[equationNumber][0] = v[_rho];
                    derivatives[equationNumber][1] = v[_V];
                    derivatives[equationNumber][2] = -1.0;
                    return;

                // H
                case 4:
                    derivatives[equationNumber][0] = -properties.H_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.H_rho(v[_T], v[_rho], x);
                    double HD0 = properties.H_x(v[_T], v[_rho], x, 0);
                    double HD1 = properties.H_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(HD0 * x0D + HD1 * x0D_);
                    derivatives[equationNumber][4] = -(HD0 * x1D_ + HD1 * x1D);
                    return;

                // MW
                case 5:
                    derivatives[equationNumber][0] = 1.0;
                    // Only composition enters this target, through MW_mix_x. Slot 0 is v[_MW]
                    // itself.
                    double MWD0 = properties.MW_mix_x(x, 0);
                    double MWD1 = properties.MW_mix_x(x, 1);
                    derivatives[equationNumber][1] = -(MWD0 * x0D + MWD1 * x0D_);
                    derivatives[equationNumber][2] = -(MWD0 * x1D_ + MWD1 * x1D);
                    return;

                // VF
                case 6:
                    // VF's target is the constant 1 or 0, so only VF's own slot is nonzero, and
                    // the T, rho and composition slots are cleared.
                    derivatives[equationNumber][0] = 0.0;
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = 0.0;
                    derivatives[equationNumber][3] = 0.0;
                    derivatives[equationNumber][4] = 0.0;

                    return;

                // LF
                case 7:
                    // LF's target is also constant, so VF's slot stays zero even though the row
                    // lists it.
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = 0.0;

                    return;

                // rhoL
                case 8:
                    // The branches mirror the residual. When rhol copies bulk rho, the row has -1
                    // for rho and +1 for rhol. Otherwise rhol is held at the saturated liquid
                    // density: its T and composition derivatives fill slots 0, 3 and 4, and bulk
                    // rho drops out.
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -properties.rhoLiqSat_T(v[_T], x);
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double _rhol0 = properties.rhoLiqSat_x(v[_T], x, 0);
                        double _rhol1 = properties.rhoLiqSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(_rhol0 * x0D + _rhol1 * x0D_);
                        derivatives[equationNumber][4] = -(_rhol0 * x1D_ + _rhol1 * x1D);

                    }
                    return;

                // rhoV
                case 9:
                    // This is the vapor mirror of case 8: rhov copies rho in the vapor and
                    // supercritical regions and follows rhoVapSat otherwise.
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -properties.rhoVapSat_T(v[_T], x);
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double _rhov0 = properties.rhoVapSat_x(v[_T], x, 0);
                        double _rhov1 = properties.rhoVapSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(_rhov0 * x0D + _rhov1 * x0D_);
                        derivatives[equationNumber][4] = -(_rhov0 * x1D_ + _rhov1 * x1D);
                    }
                    return;

                // VL
                case 10:
                    // Vl - V has unit derivatives with opposite signs. MW and rhol are listed in
                    // the row but do not appear, so their slots are zero.
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = -1.0;
                    derivatives[equationNumber][2] = 0.0;
                    derivatives[equationNumber][3] = 0.0;

                    return;

                // VV
                case 11:
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = -1.0;
                    derivatives[equationNumber][2] = 0.0;
                    derivatives[equationNumber][3] = 0.0;

                    return;

                // UL
                case 12:
                    // When the liquid copy follows bulk U, the row has -1 for U and +1 for Ul, and
                    // the T, composition and rhol slots are zero.
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        // The absent-phase energy is U(T, rhoSatLiq(T, x), x), so its total T
                        // derivative is U_T + U_rho * rhoLiqSat_T. The composition terms below add
                        // U_rho * rhoLiqSat_x in the same way. Slot 5, the rhol variable, is zero
                        // because this residual reads the computed saturation density, not
                        // v[_rhol].
                        derivatives[equationNumber][0] = -(properties.U_T(v[_T], rhoSatLiq, x) + properties.U_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double ULD0 = properties.U_x(v[_T], rhoSatLiq, x, 0) + properties.U_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 0);
                        double ULD1 = properties.U_x(v[_T], rhoSatLiq, x, 1) + properties.U_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(ULD0 * x0D + ULD1 * x0D_);
                        derivatives[equationNumber][4] = -(ULD0 * x1D_ + ULD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // UV
                case 13:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        // The same chain rule as case 12, using the saturated vapor density and
                        // rhoVapSat_T and rhoVapSat_x.
                        derivatives[equationNumber][0] = -(properties.U_T(v[_T], rhoSatVap, x) + properties.U_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double UVD0 = properties.U_x(v[_T], rhoSatVap, x, 0) + properties.U_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 0);
                        double UVD1 = properties.U_x(v[_T], rhoSatVap, x, 1) + properties.U_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(UVD0 * x0D + UVD1 * x0D_);
                        derivatives[equationNumber][4] = -(UVD0 * x1D_ + UVD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // SL
                case 14:
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        // Entropy and enthalpy for the absent phase use the same two-term chain
                        // rule as the energy cases, with S_ and H_ partials in place of U_
                        // partials.
                        derivatives[equationNumber][0] = -(properties.S_T(v[_T], rhoSatLiq, x) + properties.S_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double SLD0 = properties.S_x(v[_T], rhoSatLiq, x, 0) + properties.S_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 0);
                        double SLD1 = properties.S_x(v[_T], rhoSatLiq, x, 1) + properties.S_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(SLD0 * x0D + SLD1 * x0D_);
                        derivatives[equationNumber][4] = -(SLD0 * x1D_ + SLD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // SV
                case 15:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -(properties.S_T(v[_T], rhoSatVap, x) + properties.S_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double SVD0 = properties.S_x(v[_T], rhoSatVap, x, 0) + properties.S_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 0);
                        double SVD1 = properties.S_x(v[_T], rhoSatVap, x, 1) + properties.S_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(SVD0 * x0D + SVD1 * x0D_);
                        derivatives[equationNumber][4] = -(SVD0 * x1D_ + SVD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // HL
                case 16:
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -(properties.H_T(v[_T], rhoSatLiq, x) + properties.H_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double HLD0 = properties.H_x(v[_T], rhoSatLiq, x, 0) + properties.H_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 0);
                        double HLD1 = properties.H_x(v[_T], rhoSatLiq, x, 1) + properties.H_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(HLD0 * x0D + HLD1 * x0D_);
                        derivatives[equationNumber][4] = -(HLD0 * x1D_ + HLD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // HV
                case 17:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = -1.0;
                        derivatives[equationNumber][2] = 1.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = 0.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -(properties.H_T(v[_T], rhoSatVap, x) + properties.H_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 0.0;
                        derivatives[equationNumber][2] = 1.0;
                        double HVD0 = properties.H_x(v[_T], rhoSatVap, x, 0) + properties.H_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 0);
                        double HVD1 = properties.H_x(v[_T], rhoSatVap, x, 1) + properties.H_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(HVD0 * x0D + HVD1 * x0D_);
                        derivatives[equationNumber][4] = -(HVD0 * x1D_ + HVD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

                // mu
                case 18:
                    // Viscosity has no composition input, so the row covers only T, rho and mu,
                    // with the same 1.0E-06 scale as the residual.
                    derivatives[equationNumber][0] = -properties.visc_T(v[_T], v[_rho]) * 1.0E-06;
                    derivatives[equationNumber][1] = -properties.visc_rho(v[_T], v[_rho]) * 1.0E-06;
                    derivatives[equationNumber][2] = 1.0;

                    return;

                // mul
                case 19:
                    // Row {T, rhol, mu, mul}. mul copies mu in this region, so only slots 2 and 3
                    // are nonzero.
                    derivatives[equationNumber][0] = 0.0;
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = -1.0;
                    derivatives[equationNumber][3] = 1.0;

                    return;

                // muv
                case 20:
                    derivatives[equationNumber][0] = 0.0;
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = -1.0;
                    derivatives[equationNumber][3] = 1.0;

                    return;

                // cp
                case 21:
                    // The cp row uses second derivatives of H: H_T_2 for T, H_T_rho for rho, and
                    // H_T_x for the composition chain rule.
                    derivatives[equationNumber][0] = -properties.H_T_2(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1d;
                    derivatives[equationNumber][2] = -properties.H_T_rho(v[_T], v[_rho], x);
                    double CPD0 = properties.H_T_x(v[_T], v[_rho], x, 0);
                    double CPD1 = properties.H_T_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(CPD0 * x0D + CPD1 * x0D_);
                    derivatives[equationNumber][4] = -(CPD0 * x1D_ + CPD1 * x1D);
                    return;

                // cpL
                case 22:
                    // Row {T, cpl, rhol, z[OH2], z[PH2], cp}. Copying cp puts +1 in slot 1 and -1
                    // in slot 5, the cp position at the end of the row.
                    if (region == Region.SuperCritical || region == Region.Liquid)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = 1.0;
                        derivatives[equationNumber][2] = 0.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = -1.0;
                    }
                    else
                    {
                        // This is the total T derivative of H_T at the saturated liquid density,
                        // H_T_2 + H_T_rho * rhoLiqSat_T. Slot 2 (rhol) stays zero because this
                        // residual does not read v[_rhol].
                        derivatives[equationNumber][0] = -(properties.H_T_2(v[_T], rhoSatLiq, x) + properties.H_T_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 1d;
                        derivatives[equationNumber][2] = 0.0;
                        double CPLD0 = properties.H_T_x(v[_T], rhoSatLiq, x, 0) + properties.H_T_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 0);
                        double CPLD1 = properties.H_T_x(v[_T], rhoSatLiq, x, 1) + properties.H_T_rho(v[_T], rhoSatLiq, x) * properties.rhoLiqSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(CPLD0 * x0D + CPLD1 * x0D_);
                        derivatives[equationNumber][4] = -(CPLD0 * x1D_ + CPLD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }
                    return;

                // cpV
                case 23:
                    if (region == Region.SuperCritical || region == Region.Vapor)
                    {
                        derivatives[equationNumber][0] = 0.0;
                        derivatives[equationNumber][1] = 1.0;
                        derivatives[equationNumber][2] = 0.0;
                        derivatives[equationNumber][3] = 0.0;
                        derivatives[equationNumber][4] = 0.0;
                        derivatives[equationNumber][5] = -1.0;
                    }
                    else
                    {
                        derivatives[equationNumber][0] = -(properties.H_T_2(v[_T], rhoSatVap, x) + properties.H_T_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_T(v[_T], x));
                        derivatives[equationNumber][1] = 1d;
                        derivatives[equationNumber][2] = 0.0;
                        double CPVD0 = properties.H_T_x(v[_T], rhoSatVap, x, 0) + properties.H_T_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 0);
                        double CPVD1 = properties.H_T_x(v[_T], rhoSatVap, x, 1) + properties.H_T_rho(v[_T], rhoSatVap, x) * properties.rhoVapSat_x(v[_T], x, 1);
                        derivatives[equationNumber][3] = -(CPVD0 * x0D + CPVD1 * x0D_);
                        derivatives[equationNumber][4] = -(CPVD0 * x1D_ + CPVD1 * x1D);
                        derivatives[equationNumber][5] = 0.0;
                    }

                    return;

            }
        }

        /// <summary>
        /// Fills derivatives[equationNumber] for the two-phase residuals, using the same slot order
        /// and composition chain rule as the single-phase loader. Bulk terms use the Mix derivative
        /// calls at bulk rho. Phase terms are partials at v[_rhol] or v[_rhov], with the density
        /// partial in slot 5, because these residuals read the phase density variables directly.
        /// </summary>
        private void LoadJacobianForHydrogenEquation4(Int32 equationNumber)
        {
            SetMoleFractionFromMoleNumbers();
            double x0D = x[1] / (v[_z_OH2] + v[_z_PH2]);        // d x[0] / d z[OH2]
            double x0D_ = -x0D;                                 // d x[1] / d z[OH2]
            double x1D = (x[0]) / (v[_z_OH2] + v[_z_PH2]);      // d x[1] / d z[PH2]
            double x1D_ = -x1D;                                 // d x[0] / d z[PH2]
            switch (equationNumber)
            {
                default:
                    return;
                // P
                case 0:
                    // The slots are written out of order but all five are covered: P, T through
                    // PSat_T, the composition terms through PSat_x, and finally zero for rho.
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = -properties.PSat_T(v[_T], x);
                    double PD0 = properties.PSat_x(v[_T], x, 0);
                    double PD1 = properties.PSat_x(v[_T], x, 1);
                    derivatives[equationNumber][3] = -(PD0 * x0D + PD1 * x0D_);
                    derivatives[equationNumber][4] = -(PD0 * x1D_ + PD1 * x1D);
                    derivatives[equationNumber][2] = 0.0;
                    return;

                // U
                case 1:
                    // The bulk energy target is UMix at bulk rho, so its T, rho and composition
                    // partials come from the UMix_ calls. Cases 2 and 4 follow the same pattern
                    // with SMix and HMix.
                    derivatives[equationNumber][0] = -properties.UMix_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.UMix_rho(v[_T], v[_rho], x);
                    double UD0 = properties.UMix_x(v[_T], v[_rho], x, 0);
                    double UD1 = properties.UMix_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(UD0 * x0D + UD1 * x0D_);
                    derivatives[equationNumber][4] = -(UD0 * x1D_ + UD1 * x1D);
                    return;

                // S
                case 2:
                    derivatives[equationNumber][0] = -properties.SMix_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.SMix_rho(v[_T], v[_rho], x);
                    double SD0 = properties.SMix_x(v[_T], v[_rho], x, 0);
                    double SD1 = properties.SMix_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(SD0 * x0D + SD1 * x0D_);
                    derivatives[equationNumber][4] = -(SD0 * x1D_ + SD1 * x1D);
                    return;

                // V
                case 3:
                    derivatives[equationNumber][0] = v[_rho];
                    derivatives[equationNumber][1] = v[_V];
                    derivatives[equationNumber][2] = -1.0;
                    return;

                // H
                case 4:
                    derivatives[equationNumber][0] = -properties.HMix_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.HMix_rho(v[_T], v[_rho], x);
                    double HD0 = properties.HMix_x(v[_T], v[_rho], x, 0);
                    double HD1 = properties.HMix_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(HD0 * x0D + HD1 * x0D_);
                    derivatives[equationNumber][4] = -(HD0 * x1D_ + HD1 * x1D);
                    return;

                // MW
                case 5:
                    derivatives[equationNumber][0] = 1.0;
                    double MWD0 = properties.MW_mix_x(x, 0);
                    double MWD1 = properties.MW_mix_x(x, 1);
                    derivatives[equationNumber][1] = -(MWD0 * x0D + MWD1 * x0D_);
                    derivatives[equationNumber][2] = -(MWD0 * x1D_ + MWD1 * x1D);
                    return;

                // VF
                case 6:
                    // The VfMix partials carry VF's dependence on T, bulk rho and composition.
                    derivatives[equationNumber][0] = -properties.VfMix_T(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.VfMix_rho(v[_T], v[_rho], x);
                    double VfD0 = properties.VfMix_x(v[_T], v[_rho], x, 0);
                    double VfD1 = properties.VfMix_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(VfD0 * x0D + VfD1 * x0D_);
                    derivatives[equationNumber][4] = -(VfD0 * x1D_ + VfD1 * x1D);
                    return;

                // LF+VF
                case 7:
                    // LF + VF - 1 has unit derivatives for both variables.
                    derivatives[equationNumber][0] = 1.0;
                    derivatives[equationNumber][1] = 1.0;
                    return;

                // rhoL
                case 8:
                    // The rhol row matches the single-phase saturated branch: bulk rho is absent,
                    // so slot 1 is zero.
                    derivatives[equationNumber][0] = -properties.rhoLiqSat_T(v[_T], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double _rhol0 = properties.rhoLiqSat_x(v[_T], x, 0);
                    double _rhol1 = properties.rhoLiqSat_x(v[_T], x, 1);
                    derivatives[equationNumber][3] = -(_rhol0 * x0D + _rhol1 * x0D_);
                    derivatives[equationNumber][4] = -(_rhol0 * x1D_ + _rhol1 * x1D);
                    // break has the same effect as return here, because nothing follows the
                    // switch.
                    break;

                // rhoV
                case 9:
                    derivatives[equationNumber][0] = -properties.rhoVapSat_T(v[_T], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double _rhov0 = properties.rhoVapSat_x(v[_T], x, 0);
                    double _rhov1 = properties.rhoVapSat_x(v[_T], x, 1);
                    derivatives[equationNumber][3] = -(_rhov0 * x0D + _rhov1 * x0D_);
                    derivatives[equationNumber][4] = -(_rhov0 * x1D_ + _rhov1 * x1D);
                    return;

                // VL
                case 10:
                    // Row {Vl, V, MW, rhol}. Vl * rhol - MW gives rhol for Vl, 0 for V, -1 for MW
                    // and Vl for rhol.
                    derivatives[equationNumber][0] = v[_rhol];
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = -1.0;
                    derivatives[equationNumber][3] = v[_Vl];

                    return;

                // VV
                case 11:
                    derivatives[equationNumber][0] = v[_rhov];
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = -1.0;
                    derivatives[equationNumber][3] = v[_Vv];

                    return;

                // UL
                case 12:
                    // U is evaluated at v[_rhol], so the T and composition partials use that
                    // density with no saturation chain term. Its dependence on rhol itself goes
                    // into slot 5 below.
                    derivatives[equationNumber][0] = -properties.U_T(v[_T], v[_rhol], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double ULD0 = properties.U_x(v[_T], v[_rhol], x, 0);
                    double ULD1 = properties.U_x(v[_T], v[_rhol], x, 1);
                    derivatives[equationNumber][3] = -(ULD0 * x0D + ULD1 * x0D_);
                    derivatives[equationNumber][4] = -(ULD0 * x1D_ + ULD1 * x1D);

                    // Slot 5 is rhol in row {T, U, Ul, z, z, rhol}. Because this residual reads
                    // v[_rhol], the slot carries -U_rho, where the single-phase loader left it
                    // zero.
                    derivatives[equationNumber][5] = -properties.U_rho(v[_T], v[_rhol], x);

                    return;

                // UV
                case 13:
                    derivatives[equationNumber][0] = -properties.U_T(v[_T], v[_rhov], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double UD0_ = properties.U_x(v[_T], v[_rhov], x, 0);
                    double UD1_ = properties.U_x(v[_T], v[_rhov], x, 1);
                    derivatives[equationNumber][3] = -(UD0_ * x0D + UD1_ * x0D_);
                    derivatives[equationNumber][4] = -(UD0_ * x1D_ + UD1_ * x1D);

                    derivatives[equationNumber][5] = -properties.U_rho(v[_T], v[_rhov], x);

                    return;

                // SL
                case 14:
                    derivatives[equationNumber][0] = -properties.S_T(v[_T], v[_rhol], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double SLD0 = properties.S_x(v[_T], v[_rhol], x, 0);
                    double SLD1 = properties.S_x(v[_T], v[_rhol], x, 1);
                    derivatives[equationNumber][3] = -(SLD0 * x0D + SLD1 * x0D_);
                    derivatives[equationNumber][4] = -(SLD0 * x1D_ + SLD1 * x1D);

                    derivatives[equationNumber][5] = -properties.S_rho(v[_T], v[_rhol], x);

                    return;

                // SV
                case 15:
                    derivatives[equationNumber][0] = -properties.S_T(v[_T], v[_rhov], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double SD0_ = properties.S_x(v[_T], v[_rhov], x, 0);
                    double SD1_ = properties.S_x(v[_T], v[_rhov], x, 1);
                    derivatives[equationNumber][3] = -(SD0_ * x0D + SD1_ * x0D_);
                    derivatives[equationNumber][4] = -(SD0_ * x1D_ + SD1_ * x1D);

                    derivatives[equationNumber][5] = -properties.S_rho(v[_T], v[_rhov], x);

                    return;

                // HL
                case 16:
                    derivatives[equationNumber][0] = -properties.H_T(v[_T], v[_rhol], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double HLD0 = properties.H_x(v[_T], v[_rhol], x, 0);
                    double HLD1 = properties.H_x(v[_T], v[_rhol], x, 1);
                    derivatives[equationNumber][3] = -(HLD0 * x0D + HLD1 * x0D_);
                    derivatives[equationNumber][4] = -(HLD0 * x1D_ + HLD1 * x1D);

                    derivatives[equationNumber][5] = -properties.H_rho(v[_T], v[_rhol], x);

                    return;

                // HV
                case 17:
                    derivatives[equationNumber][0] = -properties.H_T(v[_T], v[_rhov], x);
                    derivatives[equationNumber][1] = 0.0;
                    derivatives[equationNumber][2] = 1.0;
                    double HD0_ = properties.H_x(v[_T], v[_rhov], x, 0);
                    double HD1_ = properties.H_x(v[_T], v[_rhov], x, 1);
                    derivatives[equationNumber][3] = -(HD0_ * x0D + HD1_ * x0D_);
                    derivatives[equationNumber][4] = -(HD0_ * x1D_ + HD1_ * x1D);

                    derivatives[equationNumber][5] = -properties.H_rho(v[_T], v[_rhov], x);

                    return;

                // mu
                case 18:
                    // This is the same bulk viscosity row as in the single-phase loader, because
                    // both residuals evaluate Visc at bulk T and rho.
                    derivatives[equationNumber][0] = -properties.visc_T(v[_T], v[_rho]) * 1.0E-06;
                    derivatives[equationNumber][1] = -properties.visc_rho(v[_T], v[_rho]) * 1.0E-06;
                    derivatives[equationNumber][2] = 1.0;

                    return;

                // mul
                case 19:
                    // Row {T, rhol, mu, mul}. Slot 1 is the rhol position, so this visc_rho term
                    // is taken with respect to the liquid density. mu is not in this residual, so
                    // slot 2 is zero.
                    derivatives[equationNumber][0] = -properties.visc_T(v[_T], v[_rhol]) * 1.0E-06;
                    derivatives[equationNumber][1] = -properties.visc_rho(v[_T], v[_rhol]) * 1.0E-06;
                    derivatives[equationNumber][2] = 0.0;
                    derivatives[equationNumber][3] = 1.0;

                    return;

                // muv
                case 20:
                    derivatives[equationNumber][0] = -properties.visc_T(v[_T], v[_rhov]) * 1.0E-06;
                    derivatives[equationNumber][1] = -properties.visc_rho(v[_T], v[_rhov]) * 1.0E-06;
                    derivatives[equationNumber][2] = 0.0;
                    derivatives[equationNumber][3] = 1.0;

                    return;

                // cp
                case 21:
                    // The bulk cp row uses the HMix second derivatives, the counterparts of H_T_2,
                    // H_T_rho and H_T_x in the single-phase loader.
                    derivatives[equationNumber][0] = -properties.HMix_T_2(v[_T], v[_rho], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.HMix_T_rho(v[_T], v[_rho], x);
                    double CPD0 = properties.HMix_T_x(v[_T], v[_rho], x, 0);
                    double CPD1 = properties.HMix_T_x(v[_T], v[_rho], x, 1);
                    derivatives[equationNumber][3] = -(CPD0 * x0D + CPD1 * x0D_);
                    derivatives[equationNumber][4] = -(CPD0 * x1D_ + CPD1 * x1D);
                    return;

                // cpL
                case 22:
                    // Slot 2 is rhol, which this residual reads, so it takes -H_T_rho. Slot 5 is
                    // cp, which this residual does not read, so it is zero.
                    derivatives[equationNumber][0] = -properties.H_T_2(v[_T], v[_rhol], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.H_T_rho(v[_T], v[_rhol], x);
                    double _Cpl0 = properties.H_T_x(v[_T], v[_rhol], x, 0);
                    double _Cpl1 = properties.H_T_x(v[_T], v[_rhol], x, 1);
                    derivatives[equationNumber][3] = -(_Cpl0 * x0D + _Cpl1 * x0D_);
                    derivatives[equationNumber][4] = -(_Cpl0 * x1D_ + _Cpl1 * x1D);

                    derivatives[equationNumber][5] = 0.0;
                    return;

                // cpV
                case 23:
                    derivatives[equationNumber][0] = -properties.H_T_2(v[_T], v[_rhov], x);
                    derivatives[equationNumber][1] = 1.0;
                    derivatives[equationNumber][2] = -properties.H_T_rho(v[_T], v[_rhov], x);
                    double _Cpv0 = properties.H_T_x(v[_T], v[_rhov], x, 0);
                    double _Cpv1 = properties.H_T_x(v[_T], v[_rhov], x, 1);
                    derivatives[equationNumber][3] = -(_Cpv0 * x0D + _Cpv1 * x0D_);
                    derivatives[equationNumber][4] = -(_Cpv0 * x1D_ + _Cpv1 * x1D);

                    derivatives[equationNumber][5] = 0.0;
                    return;
            }
        }
        /// <summary>
        /// Resets the values that GetErrorInformation reports; only the constructor calls it.
        /// </summary>
        private void ClearErrors()
        {
            this.lastMessage = String.Empty;
            this.lastSeverity = Severity.Ok;
        }

        /// <summary>
        /// One short label for each equation number from 0 to 23. GetEquationDescription indexes it
        /// in every layout, and its order matches the switch cases in the residual and Jacobian
        /// methods.
        /// </summary>
        private static readonly List<string> EqnText = new List<String>
		{
            "P eqn",    // 0
            "U eqn",    // 1
            "S eqn",    // 2
            "V eqn",    // 3
            "H eqn",    // 4
            "MW eqn",   // 5
            "VF eqn",   // 6
            "LF eqn",   // 7
            "RL eqn",   // 8
            "RV eqn",   // 9
            "VL eqn",   // 10
            "VV eqn",   // 11
            "UL eqn",   // 12
            "UV eqn",   // 13
            "SL eqn",   // 14
            "SV eqn",   // 15
            "HL eqn",   // 16
            "HV eqn",   // 17
            "MU eqn",   // 18
            "ML eqn",   // 19
            "MV eqn",   // 20
            "CP eqn",    // 21
            "CPL eqn",    // 22
            "CPV eqn",    // 23
        };
    }
}
