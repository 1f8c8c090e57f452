/*
 * Treats two URIs as equal when their scheme, host, port, path and query match, leaving out user
 * info and fragment.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Caching
{
    public sealed class UriComparer : IEqualityComparer<Uri>
    {
        public bool Equals(Uri x, Uri y)
        {
            return Uri.Compare(x, y, UriComponents.Scheme | UriComponents.Host | UriComponents.Port | UriComponents.Path | UriComponents.Query,
                UriFormat.SafeUnescaped,
                StringComparison.Ordinal) == 0;
        }

        public int GetHashCode(Uri uri)
        {
            // Hashes the same parts that Equals compares, so equal URIs get equal hash codes.
            return uri.GetComponents(UriComponents.Scheme | UriComponents.Host | UriComponents.Port | UriComponents.Path | UriComponents.Query,
                UriFormat.SafeUnescaped).GetHashCode();
        }
    }
}
