/*
 * One grid row: an enumerable list of DataItem cells plus a per-row weighing and ignore flag that
 * RGDataSetAdapter fills and writes back.
 */
using System.Collections;

namespace TDMAccess
{
    public class DataRow: IEnumerable {
        public ArrayList data;
        public double weighing;
        public bool ignore;

        public DataRow()
        {
            data = new ArrayList();
        }

        public void add(DataItem dataItem)
        {
            data.Add(dataItem);
        }

        public IEnumerator GetEnumerator()
        {
            return data.GetEnumerator();
        }
    }
}
