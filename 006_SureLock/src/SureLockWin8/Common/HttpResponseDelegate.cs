/*
 * Callback signature that receives an HTTP response as one string.
 */
namespace SureLockWin8.Common
{
    public delegate void HttpResponseDelegate(string result);
}
