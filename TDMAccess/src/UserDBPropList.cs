/*
 * Keeps one shared store of user property lists keyed by library and database name, reached
 * through a lazily created single instance. Updates store each list under its key and remember it
 * as the latest; lookups return the stored list, else a copy of the latest, else an empty list.
 */
namespace TDMAccess
{

    public class UserDBPropList
    {
        private System.Collections.Hashtable mapLibDB_UserPropList;
        private System.Collections.ArrayList prevUsedPropList;

        static UserDBPropList m_instance;
        UserDBPropList()
        {
            mapLibDB_UserPropList = new System.Collections.Hashtable();
        }

        public static UserDBPropList GetInstance()
        {
            if (m_instance == null)
                m_instance = new UserDBPropList();
            return m_instance;
        }

        public bool UpdateUserPropList(string regLibName, string dbName, System.Collections.ArrayList userPropList)
        {
            try
            {
                // Joins both names with "::", so "Lib" and "Db" give "Lib::Db".
                string key = regLibName + "::" + dbName;
                if (mapLibDB_UserPropList.Contains(key))
                    mapLibDB_UserPropList[key] = userPropList;
                else
                    mapLibDB_UserPropList.Add(key, userPropList);

                // Remembered so that lookups of unknown keys can start from a copy of this list.
                prevUsedPropList = userPropList;
            }
            catch (System.Exception objExp)
            {
                System.Console.WriteLine(objExp.StackTrace);
                return false;
            }
            return true;
        }

        public System.Collections.ArrayList GetUserPropList(string regLibName, string dbName)
        {
            System.Collections.ArrayList userPropList;

            string key = regLibName + "::" + dbName;
            if (mapLibDB_UserPropList.Contains(key))
                userPropList = (System.Collections.ArrayList)mapLibDB_UserPropList[key];
            else if (prevUsedPropList != null)
                userPropList = (System.Collections.ArrayList)prevUsedPropList.Clone();
            else
                userPropList = new System.Collections.ArrayList();

            return userPropList;
        }

    }
}
