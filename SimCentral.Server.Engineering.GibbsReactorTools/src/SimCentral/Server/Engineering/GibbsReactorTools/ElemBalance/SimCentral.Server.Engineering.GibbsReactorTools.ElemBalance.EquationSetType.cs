using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;

using SimSci.SimCentral.Interfaces;
using Ixvoto.Utilities.Logging;
using System.Diagnostics;

namespace SimCentral.Server.Engineering.GibbsReactorTools.ElemBalance
{
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="IExternalEquationSetType" />
    public sealed class EquationSetType : IExternalEquationSetType, IDisposable
    {
        private readonly string name;
        /// <summary>
        /// Count of element-indexed entries: each type-2 variable gets N names and each type-2
        /// equation gets N names, so the default of 9 matches E1 to E9.
        /// </summary>
        public int N = 9;
        #region Data members
        /// <summary>
        /// All these lists are filled once in the constructor and only read afterwards.
        /// </summary>
        private List<string> Parameters;
        private List<string> Variables;
        private List<string> Equations;
        private List<string> EquationText;
        private List<string> Components;
        private List<string> Formulas;
        private string errorMsg;
        private string lastMessage;
        private Severity lastSeverity;

        /// <summary>
        /// Model revision read from the GMRRevision parameter; 0 when that parameter is absent or
        /// empty.
        /// </summary>
        public int Revnum;

        /// <summary>
        /// Total list of variable names
        /// </summary>
        private IReadOnlyList<string> VarNames = new[]
        {"InF",
            "Inz",
            "OutF",
            "Outz",
            "InFZ",
            "OutFZ",
            "E1",
            "E2",
            "E3",
            "E4",
            "E5",
            "E6",
            "E7",
            "E8",
            "E9",
            "Reactants",
            "TrueReactants",
            "TrueElements",
            "nin",
            "nout",
            "lambda"};

        /// <summary>
        /// 0 scalar, 1 comp-indexed, 2 elmt-indexed
        /// </summary>
        private IReadOnlyList<int> VarTypes = new[] { 0, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 };
        #endregion

        #region names
        /// <summary>
        /// Every parameter type is 0 (scalar), so each name in ParNames becomes exactly one
        /// parameter.
        /// </summary>
        private IReadOnlyList<string> ParNames = new[] { "Feps" };
        private IReadOnlyList<int> ParTypes = new int[1];
        private IReadOnlyList<string> EqnNames = new[]
        {"eqn1",
            "eqn2",
            "eqnE1",
            "eqnE2",
            "eqnE3",
            "eqnE4",
            "eqnE5",
            "eqnE6",
            "eqnE7",
            "eqnE8",
            "eqnE9",
            "eqnReacts",
            "eqnnin",
            "eqnnout",
            "eqlam",
            "eqnElements"};
        /// <summary>
        /// Must stay the same length as EqnNames and EqnDesc, because the constructor indexes all
        /// three with the same position.
        /// </summary>
        private IReadOnlyList<int> EqnTypes = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 };
        private IReadOnlyList<string> EqnDesc = new[]
        {"Get zin values",
            "Get zout values",
            "Elem1 count",
            "Elem2 count",
            "Elem3 count",
            "Elem4 count",
            "Elem5 count",
            "Elem6 count",
            "Elem7 count",
            "Elem8 count",
            "Elem9 count",
            "True Reactants",
            "calc nin",
            "calc nout",
            "lambda or nabalance",
            "True Elements"};
        /// <summary>
        /// Revision 0 set: the same as VarNames without Reactants, TrueReactants and TrueElements.
        /// </summary>
        private IReadOnlyList<string> VarNamesRev0 = new[]
        {"InF",
            "Inz",
            "OutF",
            "Outz",
            "InFZ",
            "OutFZ",
            "E1",
            "E2",
            "E3",
            "E4",
            "E5",
            "E6",
            "E7",
            "E8",
            "E9",
            "nin",
            "nout",
            "lambda"};
        /// <summary>
        /// Must stay the same length as VarNamesRev0, because the two lists are indexed together.
        /// </summary>
        private IReadOnlyList<int> VarTypesRev0 = new[] { 0, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2 };
        /// <summary>
        /// Revision 0 equations: eqnReacts and eqnElements are left out, matching the variables
        /// that revision 0 drops.
        /// </summary>
        private IReadOnlyList<string> EqnNamesRev0 = new[]
        {"eqn1",
            "eqn2",
            "eqnE1",
            "eqnE2",
            "eqnE3",
            "eqnE4",
            "eqnE5",
            "eqnE6",
            "eqnE7",
            "eqnE8",
            "eqnE9",
            "eqnnin",
            "eqnnout",
            "eqlam"};
        private IReadOnlyList<int> EqnTypesRev0 = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2 };
        private IReadOnlyList<string> EqnDescRev0 = new[]
        {"Get zin values",
            "Get zout values",
            "Elem1 count",
            "Elem2 count",
            "Elem3 count",
            "Elem4 count",
            "Elem5 count",
            "Elem6 count",
            "Elem7 count",
            "Elem8 count",
            "Elem9 count",
            "calc nin",
            "calc nout",
            "lambda or nabalance"};
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EquationSetType"/> class.
        /// </summary>
        /// <param name="nameIn">The name in.</param>
        /// <param name="parameters">The parameters.</param>
        public EquationSetType(string nameIn, string[] parameters)
        {
            name = nameIn;

            // Components must be filled before the variable and equation loops below, because
            // component-indexed names expand over them.
            FillComponents(parameters);

            FillFormulas(parameters);

            Revnum = GetRevisionOfGMR(parameters);

            // The formula list has one entry for each component node, so it can only be shorter
            // than the component list when the formula parse fails. That happens when the
            // configuration is missing or the XML is bad.
            if (FormulaCount < ComponentCount)
            {
                lastSeverity = Severity.Warning;
                // Only a warning: construction still continues and builds every name.
                lastMessage = "Chemical formula information is missing. Please use the user specified AtomCount model.";
            }
            // Any revision other than 0 keeps the full default lists.
            if (Revnum == 0)
            {
                VarNames = VarNamesRev0;
                VarTypes = VarTypesRev0;
                EqnNames = EqnNamesRev0;
                EqnTypes = EqnTypesRev0;
                EqnDesc = EqnDescRev0;
            }

            Parameters = new List<string>();
            for (var n = 0; n < ParNames.Count; n++)
            {
                if (ParTypes[n] == 0)
                {
                    Parameters.Add(ParNames[n]);     //Scalar parameters
                }
            }
            Variables = new List<string>();
            for (var m = 0; m < VarNames.Count; m++)
            {
                if (VarTypes[m] == 0)
                {
                    Variables.Add(VarNames[m]);     //Scalar variables
                }
                else if (VarTypes[m] == 1)
                {
                    // With no components, every component-indexed variable contributes no names at
                    // all.
                    for (var n = 0; n < Components.Count; n++)
                    {
                        Variables.Add(VarNames[m] + "[" + Components[n] + "]");
                    }
                }
                else if (VarTypes[m] == 2)          //Elemt-indexed variables
                {
                    // Element variables are numbered from 1 to N, for example nin[1] to nin[9].
                    for (var n = 1; n < N + 1; n++)
                    {
                        Variables.Add(VarNames[m] + "[" + n.ToString() + "]");
                    }
                }
            }
            Equations = new List<string>();
            EquationText = new List<string>();
            for (var m = 0; m < EqnNames.Count; m++)
            {
                if (EqnTypes[m] == 0)
                {
                    Equations.Add(EqnNames[m]);     //Scalar equations
                    EquationText.Add(EqnDesc[m]);
                }
                else if (EqnTypes[m] == 1)
                {
                    for (var n = 0; n < Components.Count; n++)
                    {
                        Equations.Add(EqnNames[m] + "[" + Components[n] + "]");
                        EquationText.Add(EqnDesc[m]);
                    }
                }
                else if (EqnTypes[m] == 2)
                {
                    // Element equations are numbered from 0 to N-1, for example eqnnin[0] to
                    // eqnnin[8], while the element variables run from 1 to N.
                    for (var n = 0; n < N; n++)
                    {
                        Equations.Add(EqnNames[m] + "[" + n.ToString() + "]");
                        EquationText.Add(EqnDesc[m]);
                    }
                }

            }
        }
        /// <summary>
        /// Gets the error state.
        /// </summary>
        /// <value>The error state.</value>
        public Severity ErrorState
        {
            get
            {
                Trace.WriteLine("Get: ErrorState", "MessageTestType");
                return lastSeverity;
            }
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                Trace.WriteLine("Get: ErrorMessage", "MessageTestType");
                // Reading the message clears the severity, so a later ErrorState read returns Okay
                // until something else sets it.
                lastSeverity = Severity.Okay;
                return lastMessage;
            }
        }

        /// <summary>
        /// Gets the number of equations in the external equation set.
        /// This must be complete.
        /// </summary>
        /// <value>The equation count.</value>
        public int EquationCount { get { return Equations.Count; } }
        /// <summary>
        /// Gets the parameter count.
        /// </summary>
        /// <value>The parameter count.</value>
        public int ParameterCount { get { return Parameters.Count; } }
        /// <summary>
        /// Gets the variable count.
        /// </summary>
        /// <value>The variable count.</value>
        public int VariableCount { get { return Variables.Count; } }
        /// <summary>
        /// Gets the component count.
        /// </summary>
        /// <value>The component count.</value>
        public int ComponentCount { get { return ComponentNames.Count; } }

        /// <summary>
        /// Gets the formula count.
        /// </summary>
        /// <value>The formula count.</value>
        public int FormulaCount { get { return ComponentFormulas.Count; } }

        /// <summary>
        /// Gets the names of the equations in the external equation set.
        /// This must be complete.
        /// </summary>
        /// <value>The equation names.</value>
        public IReadOnlyList<string> EquationNames
        {
            get { return Equations; }
        }

        /// <summary>
        /// Gets the equation descriptions.
        /// </summary>
        /// <value>The equation descriptions.</value>
        public IReadOnlyList<string> EquationDescriptions
        {
            get { return EquationText; }
        }

        /// <summary>
        /// Gets the names of the expected parameters.
        /// This must be complete.
        /// </summary>
        /// <value>The parameter names.</value>
        public IReadOnlyList<string> ParameterNames
        {
            get { return Parameters; }
        }

        /// <summary>
        /// Gets the data types of the parameters.
        /// This must be complete.
        /// </summary>
        /// <value>The parameter data types.</value>
        public IReadOnlyList<DataType> ParameterDataTypes
        {
            get { return Parameters.ConvertAll(p => DataType.Double); }
        }

        /// <summary>
        /// Gets the variable names.
        /// This must be complete.
        /// </summary>
        /// <value>The variable names.</value>
        public IReadOnlyList<string> VariableNames
        {
            get { return Variables; }
        }

        /// <summary>
        /// Gets the component names by which some variables are indexed i.e.
        /// the length of indexed variables.
        /// </summary>
        /// <value>The component names.</value>
        public IReadOnlyList<string> ComponentNames
        {
            get { return Components; }
        }


        /// <summary>
        /// Gets the component formulas.
        /// </summary>
        /// <value>The component formulas.</value>
        public IReadOnlyList<string> ComponentFormulas
        {
            get { return Formulas; }
        }
        #region implementation

        private void FillComponents(string[] parameters)
        {
            Components = new List<string>();
            string configString = GetParameterValue("Config", parameters);
            if (string.IsNullOrEmpty(configString))
                return;
            Components = GetComponentNamesFromXML(configString);
        }

        private void FillFormulas(string[] parameters)
        {
            Formulas = new List<string>();
            string configString = GetParameterValue("Config", parameters);
            if (string.IsNullOrEmpty(configString))
                return;
            Formulas = GetComponentFormulasFromXML(configString);
        }

        private string GetParameterValue(string key, string[] parameters)
        {
            // IgnorePatternWhitespace drops the literal spaces, so this matches "key = value" with
            // optional whitespace around the key and the equals sign. Singleline lets the value
            // run across newlines, so a multi-line XML block is captured whole.
            const string keyPattern = "^ \\s*{0}\\s* = \\s* ( .+ )";
            string pattern = string.Format(keyPattern, key);
            Regex regex = new Regex(pattern, RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
            // The first matching parameter wins and any later duplicates are ignored. Key matching
            // ignores case.
            foreach (string parameter in parameters)
            {
                MatchCollection qualifierMatchCollection = regex.Matches(parameter);
                if (qualifierMatchCollection.Count > 0)
                    return qualifierMatchCollection[0].Groups[1].Value;
            }
            return null;
        }

        private int GetRevisionOfGMR(string[] parameters)
        {
            string configString = GetParameterValue("GMRRevision", parameters);
            if (!String.IsNullOrEmpty(configString))
                return int.Parse(configString, System.Globalization.CultureInfo.InvariantCulture);
            return 0;
        }

        private List<string> GetComponentNamesFromXML(string configString)
        {
            List<string> names = new List<string>();

            // remove the xmlns
            string strippedConfigString = configString.Replace(" xmlns=", " dummy=");

            // load the document
            XmlDocument configDoc;
            try
            {
                // XmlResolver is set to null on both the document and the reader, so external
                // entities and DTD references are not fetched.
                configDoc = new XmlDocument { XmlResolver = null };
                StringReader stringReader = new StringReader(strippedConfigString);
                XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { XmlResolver = null });
                configDoc.Load(xmlReader);
            }
            catch (XmlException x)
            {
                errorMsg = "Xml parser error in loading the fluid components data. " + x.Message;
                LogUtilities.WriteLine(x);
                return names;
            }
            try
            {
                // Returns an empty list when there is no Fluid/Components element, and no error is
                // recorded in that case.
                XmlElement componentsElement = (configDoc["Fluid"]?["Components"]);
                // these are the children, one for each element
                if (componentsElement != null)
                    foreach (XmlNode componentNode in componentsElement)
                    {
                        // the first child is the name
                        if (componentNode["Name"] != null)
                        {
                            names.Add(componentNode["Name"].InnerText);
                        }
                    }
            }
            catch (XmlException x)
            {
                errorMsg = "Xml parser error in loading the fluid components data. " + x.Message;
                LogUtilities.WriteLine(x);
                return names;
            }
            return names;
        }

        private List<string> GetComponentFormulasFromXML(string configString)
        {
            List<string> names = new List<string>();

            // remove the xmlns
            string strippedConfigString = configString.Replace(" xmlns=", " dummy=");

            // load the document
            XmlDocument configDoc;
            try
            {
                configDoc = new XmlDocument { XmlResolver = null };
                StringReader stringReader = new StringReader(strippedConfigString);
                XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { XmlResolver = null });
                configDoc.Load(xmlReader);
            }
            catch (XmlException)
            {
                // Unlike the name parser, this one records no error here, so a load failure only
                // shows up as the missing-formula warning.
                return names;
            }
            try
            {
                XmlElement componentsElement = (configDoc["Fluid"]?["Components"]);
                // these are the children, one for each element
                if (componentsElement != null)
                    foreach (XmlNode componentNode in componentsElement)
                    {
                        // the formula child, if present
                        if (componentNode["Formula"] != null)
                        {
                            names.Add(componentNode["Formula"].InnerText);
                        }
                        else
                            names.Add("Zz");
                    }
            }
            catch (XmlException x)
            {
                errorMsg = "Xml parser error in loading the fluid components data. " + x.Message;
                LogUtilities.WriteLine(x);
                return names;
            }
            return names;
        }

        #endregion

        #region explicit interface methods

        /// <summary>
        /// Creates an equation set given its name in SimCentral.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="equationSet">The equation set.</param>
        /// <returns>Severity.</returns>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            // A new EquationSet wrapping this type is created on every call, and externalName is
            // ignored.
            EquationSet x = new EquationSet(this);
            equationSet = x;
            return Severity.Okay;
        }

        /// <summary>
        /// Gets the error information about the implemented interface.
        /// This will be a concatenation of informational messages.
        /// </summary>
        /// <param name="errorDescription">The error description.</param>
        /// <returns>Severity.</returns>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // Reports only XML parse errors. The missing-formula warning is reported through
            // ErrorState and ErrorMessage instead.
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
            if (!string.IsNullOrEmpty(errorDescription))
                return Severity.Error;
            return Severity.Okay;
        }

        /// <summary>
        /// Gets the property values. Not supported.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="values">an array to store the values of the property.</param>
        /// <returns>Severity status.</returns>
        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotSupportedException();
        }


        #endregion

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
