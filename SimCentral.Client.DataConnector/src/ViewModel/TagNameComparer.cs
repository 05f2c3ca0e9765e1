/*
 * Orders Tag objects by name with one shared alphanumeric string comparer; both arguments must be
 * Tag instances, otherwise the casts throw.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System.Collections;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;

    public class TagNameComparer : IComparer
    {
        private static readonly AlphaNumericStringComparer AlphaNumericStringComparer = new AlphaNumericStringComparer();

        public int Compare(object x, object y)
        {
            return AlphaNumericStringComparer.Compare(((Tag)x).Name, ((Tag)y).Name);
        }
    }
}
