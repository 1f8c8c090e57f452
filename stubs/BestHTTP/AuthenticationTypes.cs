// Stand-in for BestHTTP (BestHTTP.Authentication namespace): the authentication scheme enum that the
// vendored Credentials.cs names.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
