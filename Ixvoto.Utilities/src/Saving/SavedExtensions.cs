/*
 * Combines the Saved outcomes of save tasks, treating Default and DidSave as normal and any other
 * value, such as Incomplete, as abnormal.
 */
using System.Linq;
using System.Threading.Tasks;

namespace Ixvoto.Utilities.Saving
{
    public static class SavedExtensions
    {
        public static bool NormalCompletion(this Saved @this)
        {
            return @this == Saved.Default || @this == Saved.DidSave;
        }

        public static Task<Saved> With(this Task<Saved> @this, Task<Saved> other)
        {
            if (other != null)
            {
                if (other.Status != TaskStatus.RanToCompletion || !NormalCompletion(other.Result))
                {
                    return
                        @this != null && (@this.Status != TaskStatus.RanToCompletion || !NormalCompletion(@this.Result))
                            ? Task.WhenAll(@this, other).Unwrap()
                            : other;
                }
            }

            return @this;
        }

        public static Task<Saved> Unwrap(this Task<Saved[]> list)
        {
            return Task.Run(() => list.FromResult());
        }

        public static Saved FromResult(this Task<Saved[]> list)
        {
            // Reading list.Result blocks until every task has finished. An empty array counts as
            // DidSave; [DidSave, Default] gives Default and [DidSave, Incomplete] gives
            // Incomplete.
            if (list.Result.All(a => a == Saved.DidSave))
            {
                return Saved.DidSave;
            }

            return list.Result.All(NormalCompletion)
                       ? Saved.Default
                       : Saved.Incomplete;
        }
    }
}
