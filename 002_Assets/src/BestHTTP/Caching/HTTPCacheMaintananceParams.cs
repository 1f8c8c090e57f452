/*
 * Carries two cache maintenance limits, a deletion age and a maximum size, both fixed at
 * construction.
 */
using System;

namespace BestHTTP.Caching
{
    public sealed class HTTPCacheMaintananceParams
    {
        public TimeSpan DeleteOlder { get; private set; }
        public UInt64 MaxCacheSize { get; private set; }

        public HTTPCacheMaintananceParams(TimeSpan deleteOlder, UInt64 maxCacheSize)
        {
            this.DeleteOlder = deleteOlder;
            this.MaxCacheSize = maxCacheSize;
        }
    }
}
