/*
 * A HashSet built with UriComparer treats URIs that differ only in user info or fragment as one
 * key, while a different query makes a separate key.
 */
using System;
using System.Collections.Generic;
using BestHTTP.Caching;
using Xunit;

namespace BDD.Tests.Client
{
    public class UriComparerTests
    {
        [Fact]
        public void UrisThatDifferOnlyInUserInfoOrFragmentAreOneKey()
        {
            var cached = new HashSet<Uri>(new UriComparer()) { new Uri("http://host/games/1?page=2#top") };

            Assert.Contains(new Uri("http://user@host/games/1?page=2#end"), cached);
            Assert.DoesNotContain(new Uri("http://host/games/1?page=3"), cached);
        }
    }
}
