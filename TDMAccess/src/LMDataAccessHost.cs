using System.Collections;
using LMLibrary;

namespace TDMAccess
{
    public partial class LMDataAccess
    {
        /// <summary>Removes a bank of the open library; false when there is none.</summary>
        public bool DeleteBank(string bankName, string bankType)
        {
            return Store.DeleteBank(bankType, bankName);
        }

        /// <summary>A bank's components (full names), their aliases, formulas and types; no component is missing here.</summary>
        public ArrayList getComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, string primaryFile,
            out ArrayList alias, out ArrayList formula, out ArrayList componentType, out int missingCmps)
        {
            ArrayList systemCompId;
            return getComponents(strLogicalPath, strDbName, strDbankType, allAlias, primaryFile, out alias, out formula, out componentType, out systemCompId, out missingCmps);
        }

        /// <summary>All bank types the library knows.</summary>
        public static ArrayList getMasterDataBankTypes()
        {
            ArrayList types = new ArrayList(LibraryStore.UnaryBankTypes);
            types.AddRange(LibraryStore.BinaryBankTypes);
            types.AddRange(LibraryStore.GroupBankTypes);
            return types;
        }

        /// <summary>The bank types of a category; ALL_EXCEPT_UNIFAC gives the unary and binary ones.</summary>
        public static ArrayList getMasterDataBankTypes(e_BankCategory category)
        {
            switch (category)
            {
                case e_BankCategory.UNARY:
                    return new ArrayList(LibraryStore.UnaryBankTypes);
                case e_BankCategory.BINARY:
                    return new ArrayList(LibraryStore.BinaryBankTypes);
                case e_BankCategory.UNIFAC:
                    return new ArrayList(LibraryStore.GroupBankTypes);
                default:
                    ArrayList types = new ArrayList(LibraryStore.UnaryBankTypes);
                    types.AddRange(LibraryStore.BinaryBankTypes);
                    return types;
            }
        }
    }
}
