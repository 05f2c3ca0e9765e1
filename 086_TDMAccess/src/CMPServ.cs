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
    }
}
