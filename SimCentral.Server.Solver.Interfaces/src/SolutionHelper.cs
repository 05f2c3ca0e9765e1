/*
 * Drops one leading and two trailing characters from the last dot-separated segment of a name,
 * keeping the prefix.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public static class SolutionHelper
    {
        public static string FindDerName(string varName)
        {
            int ind = varName.LastIndexOf('.') + 1;
            int len = varName.Length - ind;

            if (len >= 4)
            {
                string firstPart = varName.Substring(0, ind);
                // E.g. "x.Abcde" gives "x.bc"; a segment under four characters gives null.
                string name = varName.Substring(ind + 1, len - 3);
                string derName = firstPart + name;

                return derName;
            }

            return null;
        }
    }
}
