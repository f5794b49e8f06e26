/*
 * Authentication scheme kinds; Unknown is zero, so it is the default.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown = 0,
        Basic = 1,
        Digest = 2,
    }
}
