/*
 * Combines predicates into one: And passes when every predicate accepts the item, Or when any
 * does; with none given, And gives true and Or false.
 */
using System;
using System.Linq;

namespace Ixvoto.Utilities
{
    public static class PredicateUtilities
    {
        public static Predicate<T> And<T>(params Predicate<T>[] predicates)
        {
            return (T item) => predicates.All(predicate => predicate(item));
        }

        public static Predicate<T> Or<T>(params Predicate<T>[] predicates)
        {
            return (T item) => predicates.Any(predicate => predicate(item));
        }
    }
}
