using System.Collections;
using System.IO;

namespace TDMAccess
{
    /// <summary>
    /// Reads component list (CMP) files, as LMDataAccess.CreateCMPFile writes them: two heading
    /// lines, then one tab-separated row per component holding full name, component id, row
    /// index, alias, formula and CAS number.
    /// </summary>
    public class CMPServ
    {
        /// <summary>
        /// Replaces the contents of the four lists with the ids, aliases, full names and CAS
        /// numbers of the file's components, in file order.
        /// </summary>
        public void LoadCMPFile(string cmpFilePath, ArrayList compIds, ArrayList aliases, ArrayList names, ArrayList casNos)
        {
            compIds.Clear();
            aliases.Clear();
            names.Clear();
            casNos.Clear();
            using (StreamReader reader = File.OpenText(cmpFilePath))
            {
                reader.ReadLine();
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length < 6)
                        continue;
                    names.Add(fields[0]);
                    compIds.Add(fields[1]);
                    aliases.Add(fields[3]);
                    casNos.Add(fields[5]);
                }
            }
        }

        /// <summary>
        /// The components of a bank of a system library, with their aliases, formulas, phases and
        /// ids (as getComponents gives them), sorted by FULLNAME, ALIAS or FORMULA.
        /// </summary>
        public ArrayList getCMPComponents(LMDataAccess reader, LibraryNode node, string dbName, string dbType, string sortColumn, bool allAlias,
            out ArrayList aliases, out ArrayList formulas, out ArrayList componentType, out ArrayList systemCompId)
        {
            int missing;
            ArrayList names = reader.getComponents(dbName, dbName, dbType, allAlias, null, out aliases, out formulas, out componentType, out systemCompId, out missing);
            ArrayList keys = sortColumn == "ALIAS" ? aliases : sortColumn == "FORMULA" ? formulas : names;
            int[] order = new int[names.Count];
            string[] sortKeys = new string[names.Count];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
                sortKeys[i] = System.Convert.ToString(keys[i]);
            }
            System.Array.Sort(sortKeys, order, System.StringComparer.OrdinalIgnoreCase);
            ArrayList[] lists = { names, aliases, formulas, componentType, systemCompId };
            for (int l = 0; l < lists.Length; l++)
            {
                ArrayList sorted = new ArrayList();
                foreach (int at in order)
                    sorted.Add(lists[l][at]);
                lists[l] = sorted;
            }
            aliases = lists[1]; formulas = lists[2]; componentType = lists[3]; systemCompId = lists[4];
            return lists[0];
        }
    }
}
