/*
 * Form encoding choices; Automatic is zero and therefore the default.
 */
namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic = 0,
        UrlEncoded = 1,
        Multipart = 2,
        RawJSon = 3,
        Unity = 4,
    }
}
