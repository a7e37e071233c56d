/*
 * Where request parameters are read from: 1 is the query string, 2 the form post, 3 both; the
 * alias lines map many web spellings onto these values.
 */
namespace CommonLib
{
    /// <summary>
    /// 操作方式
    /// </summary>
    public enum Method
    {   
        /// <summary>
        /// GET方式
        /// </summary>
        Get = 1,

        /// <summary>
        /// POST方式
        /// </summary>
        Post = 2,

        All = 3,

        GET = Get, get = Get, MethodGET = Get, Query = Get, QueryString = Get, Url = Get, UrlPath = Get,
        POST = Post, post = Post, MethodPost = Post, Form = Post, NoXssPost = Post,
        /// <summary>
        /// Request and Raw also count as All (3), the same as reading both sources.
        /// </summary>
        Both = All, GetAndPost = All, FormAndQueryString = All, FormOrQueryString = All, FormPostOrUrlGet = All, Request = All, Raw = All
    }
}
