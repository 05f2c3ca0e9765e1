using System.Collections;
using System.IO;
using System.Linq;

namespace TDMAccess
{
    /// <summary>
    /// The regression engine's catalog of data-set types and variables, read once from
    /// RGDataAccess.getMasterData (kept as DSDataTypeInfo and DSVarInfo), and helpers over it.
    /// </summary>
    public class RGUtil
    {
        private static RGUtil _instance;

        private ArrayList dataTypes = new ArrayList();
        private ArrayList dataVars = new ArrayList();

        private RGUtil()
        {
            ArrayList master = RGDataAccess.getInstance().getMasterData();
            if (master != null && master.Count > 1)
            {
                foreach (Regress.DataTypeInfo t in (ArrayList)master[0])
                    dataTypes.Add(new DSDataTypeInfo { _enum = t.Id, allowIso = t.AllowIso, reqNCmp = t.ReqNCmp,
                        reqNVar = t.ReqVar.Length, reqVar = t.ReqVar, name = t.Name, desc = t.Desc });
                foreach (Regress.VarInfo v in (ArrayList)master[1])
                    dataVars.Add(new DSVarInfo { _enum = v.Id, isNComp = v.IsNComp, name = v.Name, dim = v.Dim,
                        desc = v.Desc, hasBasis = v.HasBasis, lowBound = v.LowBound, upBound = v.UpBound });
            }
        }

        public static RGUtil getInstance()
        {
            if (_instance == null)
                _instance = new RGUtil();
            return _instance;
        }

        /// <summary>
        /// The picture of an equation in the BMP folder: classType and eqnNo name a property
        /// equation (property10.bmp); eqType and bankFormat a binary bank's (nrtl_Original.bmp).
        /// </summary>
        public string GetCalcOptionEqnFilePath(string classType, int eqnNo, string eqType, short bankFormat)
        {
            string name = eqType != null && eqType.Length > 0
                ? eqType.ToLower() + "_" + (bankFormat == 0 ? "Original" : "Format" + bankFormat)
                : classType.ToLower() + eqnNo;
            return Path.Combine(TDMInstallInfo.GetInstance().BMPDIRPATH ?? "", name + ".bmp");
        }

        /// <summary>The picture of a calculation option's equation.</summary>
        public string GetCalcOptionEqnFilePath(CalcOption option)
        {
            return GetCalcOptionEqnFilePath(option.RegClass, option.Equation, option.ModelType, option.GetBankFormat());
        }

        /// <summary>The caption picture of a binary bank type's method, when the BMP folder has one.</summary>
        public bool GetMethodCaptionImagePath(string dbType, out string path)
        {
            path = Path.Combine(TDMInstallInfo.GetInstance().BMPDIRPATH ?? "", dbType.ToLower() + "_caption.bmp");
            return File.Exists(path);
        }

        /// <summary>The id of a data type, or -1.</summary>
        public int getDataTypeEnum(string dataType)
        {
            foreach (DSDataTypeInfo type in dataTypes)
                if (type.name == dataType)
                    return type._enum;
            return -1;
        }

        /// <summary>The name of a data type, or "".</summary>
        public string getDataType(int dataTypeEnum)
        {
            foreach (DSDataTypeInfo type in dataTypes)
                if (type._enum == dataTypeEnum)
                    return type.name;
            return "";
        }

        /// <summary>
        /// The names of the variables a data type takes, with the variables themselves
        /// (DSVarInfo, in the same order) and whether the data type allows iso conditions (1).
        /// </summary>
        public ArrayList getDataVariableList(string dataType, out ArrayList dataVarsOut, out int allowIso)
        {
            ArrayList names = new ArrayList();
            dataVarsOut = new ArrayList();
            allowIso = 0;
            foreach (DSDataTypeInfo type in dataTypes)
                if (type.name == dataType)
                {
                    allowIso = type.allowIso;
                    if (type.reqVar != null)
                        foreach (DSVarInfo var in dataVars)
                            if (type.reqVar.Contains(var._enum))
                            {
                                names.Add(var.name);
                                dataVarsOut.Add(var);
                            }
                }
            return names;
        }

        /// <summary>The names of the data types.</summary>
        public ArrayList getDataTypeList()
        {
            return new ArrayList(dataTypes.Cast<DSDataTypeInfo>().Select(t => t.name).ToArray());
        }

        /// <summary>The description of a variable, or the name itself when it is not known.</summary>
        public string GetVarDescFromName(string name)
        {
            foreach (DSVarInfo var in dataVars)
                if (var.name == name)
                    return var.desc;
            return name;
        }

        /// <summary>The name of the variable with this description, or the description itself when it is not known.</summary>
        public string GetVarNameFromDesc(string desc)
        {
            foreach (DSVarInfo var in dataVars)
                if (var.desc == desc)
                    return var.name;
            return desc;
        }

        /// <summary>The regression classes a calculation option can take.</summary>
        public ArrayList getRegressionClasses()
        {
            return new ArrayList(System.Enum.GetValues(typeof(CalcOption.e_RGTYPE)).Cast<CalcOption.e_RGTYPE>()
                .Where(t => t != CalcOption.e_RGTYPE.NOENTRY).Select(t => t.ToString()).ToArray());
        }

        /// <summary>
        /// What a regression class offers: its model types (the properties of PROPERTY, the
        /// engine's models of the others), their equations (none listed here), units, vapour
        /// fugacity and Poynting models (none) and the objective functions.
        /// </summary>
        public void getModelData(string regClass, string[] uomTypes, out ArrayList modelType, out string[] subModelType,
            out ArrayList uom, out ArrayList unit, out ArrayList vapFug, out ArrayList poyntingList, out ArrayList objectiveFunc)
        {
            if (regClass == "PROPERTY")
                modelType = new ArrayList(CalcOption.GetTDepPropEntries().Values.Cast<object>().Distinct().OrderBy(v => v.ToString()).ToArray());
            else
                modelType = RGDataAccess.getInstance().GetEosLactListNames(regClass) ?? new ArrayList();
            subModelType = null;
            uom = new ArrayList();
            unit = new ArrayList();
            vapFug = new ArrayList();
            poyntingList = new ArrayList();
            objectiveFunc = new ArrayList(CalcOption.GetObjFuncNames() ?? new string[0]);
        }

        /// <summary>The variables of these names, in the order given.</summary>
        public ArrayList getDataVarInfo(ArrayList varNames)
        {
            ArrayList info = new ArrayList();
            foreach (object name in varNames)
                foreach (DSVarInfo var in dataVars)
                    if (var.name == name.ToString())
                        info.Add(var);
            return info;
        }

        /// <summary>The names of the variables of these ids, in the order given.</summary>
        public ArrayList getDataVarList(ArrayList varEnums)
        {
            ArrayList names = new ArrayList();
            foreach (object id in varEnums)
                foreach (DSVarInfo var in dataVars)
                    if (var._enum == System.Convert.ToInt32(id))
                        names.Add(var.name);
            return names;
        }

        /// <summary>The columns of a data set's table.</summary>
        public static DataTableColInfo[] getColInfoArr(int caseId, int dataSetId)
        {
            ArrayList cols = RGDataAccess.getInstance().getColInfoArr(caseId, dataSetId);
            return cols.Cast<object[]>().Select(c => new DataTableColInfo
            {
                _enum = (int)c[0], name = (string)c[1], dim = (string)c[2], uom = (string)c[3],
                desc = (string)c[4], cmp1 = (string)c[5], cmp2 = (string)c[6]
            }).ToArray();
        }

        /// <summary>
        /// The units that the preferences ("class=unit" entries) give for the classes named in
        /// keys, in the order of the keys; classes without a preference are left out.
        /// </summary>
        public void setUoms(string[] uomPrefs, ArrayList keys, out ArrayList values)
        {
            values = new ArrayList();
            foreach (object key in keys)
                foreach (string pref in uomPrefs)
                {
                    int eq = pref == null ? -1 : pref.IndexOf('=');
                    if (eq > 0 && pref.Substring(0, eq).Trim().ToUpper() == key.ToString().Trim().ToUpper())
                    {
                        values.Add(pref.Substring(eq + 1).Trim());
                        break;
                    }
                }
        }

        /// <summary>The name an alpha form is listed under: its position, counted from 1, and its label.</summary>
        public string GetDisplayNameForAlphaForm(int index, string label)
        {
            return (index + 1).ToString() + ". " + label;
        }
    }
}
