/*
 * Caches the result of a getter and calls the getter again only after the given number of
 * milliseconds has passed since the last fetch.
 */
using System;
using Ixvoto.Utilities.Env;

namespace Ixvoto.Utilities.Utilities
{
    public class CacheValue<T>
    {
        public CacheValue(Func<T> inGetter, int inCacheExpireAfterMs, ISystemEnvironment inSystemEnvironment = null)
        {
            getter = inGetter;
            cacheExpireAfterMs = inCacheExpireAfterMs;
            systemEnvironment = inSystemEnvironment ?? new SystemEnvironment();
            // The clock starts one tick past expiry, so the first read fetches; with expiry 1000
            // and tick 5000, clock is 3999 and 5000-3999-1000 = 1 > 0.
            clock = systemEnvironment.TickCount - cacheExpireAfterMs - 1;
        }

        public T Value
        {
            get
            {
                // The value is refreshed only when strictly more than the expiry has passed:
                // fetched at 5000 with expiry 1000, it is reused at 6000 and refetched at 6001.
                if(systemEnvironment.TickCount - clock - cacheExpireAfterMs > 0)
                {
                    value = getter.Invoke();
                    clock = systemEnvironment.TickCount;
                }
                return value;
            }
        }

        private T value;
        private readonly Func<T> getter;
        private readonly int cacheExpireAfterMs;
        private readonly ISystemEnvironment systemEnvironment;
        private int clock;

    }
}
