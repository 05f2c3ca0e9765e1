/*
 * Pairs a filter object with paging settings; both start non-null through the new() constraint.
 */
namespace Melnovo.Connect.Sdk.ApiClientCore
{
    public class PagedQuery<T> where T : new()
    {
        public PagedQuery()
        {
            Filter = new T();
            Paging = new Paging();
        }

        public T Filter { get; set; }
        public Paging Paging { get; set; }
    }
}
