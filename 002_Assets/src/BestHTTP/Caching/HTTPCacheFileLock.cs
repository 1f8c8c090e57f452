/*
 * Hands out one lock object per URI from a static dictionary, so callers that lock on the returned
 * object serialize their work for the same URI. SyncRoot guards every access to the dictionary.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Caching
{
    /// <summary>
    /// Factory class to keep track of and give download locks.
    /// </summary>
    internal sealed class HTTPCacheFileLock
    {
        /// <summary>
        /// Keys use Uri's default equality, not UriComparer.
        /// </summary>
        private static Dictionary<Uri, object> FileLocks = new Dictionary<Uri, object>();
        private static object SyncRoot = new object();

        internal static object Acquire(Uri uri)
        {
            lock (SyncRoot)
            {
                object result;
                // The first call for a URI creates and stores the object; later calls get the same
                // instance until Remove or Clear drops it.
                if (!FileLocks.TryGetValue(uri, out result))
                    FileLocks.Add(uri, result = new object());

                return result;
            }
        }

        internal static void Remove(Uri uri)
        {
            lock (SyncRoot)
                if (FileLocks.ContainsKey(uri))
                    FileLocks.Remove(uri);
        }

        internal static void Clear()
        {
            lock (SyncRoot)
                FileLocks.Clear();
        }
    }
}
