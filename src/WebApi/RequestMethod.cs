/*
 * HTTP verbs as lowercase members, so ToString() yields lowercase names such as "post".
 */
namespace WebApi
{
    public enum RequestMethod
    {
        get,
        post,
        put,
        delete
    }
}
