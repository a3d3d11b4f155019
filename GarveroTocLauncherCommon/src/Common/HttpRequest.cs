/*
 * Provides synchronous GET and form POST helpers plus a fire-and-forget GET, all built on
 * HttpWebRequest with a fixed default user agent. RequestGet and RequestPost return the open
 * HttpWebResponse, and network errors reach the caller as exceptions. RequestGetAsync instead logs
 * every error and discards the response.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Web;

namespace Garvero.Toc.Launcher.Common.Common
{
    /// <summary>
    /// 发送http请求
    /// </summary>
    public class HttpRequest
    {
		private static readonly string s_DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

		/// <summary>
		/// 创建GET方式的HTTP请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="timeout"></param>
		/// <param name="userAgent"></param>
		/// <param name="cookies"></param>
		/// <returns></returns>
        public static HttpWebResponse RequestGet( string url, int? timeout = 5000, string userAgent = null, CookieCollection cookies = null)
		{
			if ( string.IsNullOrEmpty(url) )
				throw new ArgumentNullException("url");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "GET";
			// The default agent is set first and replaced only by a non-empty userAgent.
			request.UserAgent = s_DefaultUserAgent;
			if ( !string.IsNullOrEmpty(userAgent) )
				request.UserAgent = userAgent;
			// A null timeout keeps HttpWebRequest's own default; the parameter's default is 5000
			// ms.
			if ( timeout.HasValue )
                request.Timeout = timeout.Value;
			if ( cookies != null )
			{
				// Cookies are sent only when a collection is given, and each call gets a fresh
				// container, so cookies set by the server are not carried into later calls.
				request.CookieContainer = new CookieContainer();
				request.CookieContainer.Add(cookies);
			}
			// GetResponse throws a WebException for failed connections and error status codes; the
			// caller owns the returned response and must close it.
			return (HttpWebResponse)request.GetResponse();
		}

        public static void RequestGetAsync(string url, int? timeout = 5000, string userAgent = null)
        {
            // Starts the request and returns at once; errors raised while starting and errors
            // raised in the callback are only logged, never thrown to the caller.
            try
            {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "GET";
                    request.UserAgent = s_DefaultUserAgent;
                    if ( timeout.HasValue )
                        request.Timeout = timeout.Value;
                    if ( !string.IsNullOrEmpty(userAgent) )
                        request.UserAgent = userAgent;
                    request.BeginGetResponse(ar =>
                    {
                        try
                        {
                            request.EndGetResponse(ar).Close();// 关闭响应，释放连接
                        }
                        catch ( System.Exception ex )
                        {
                            Logger.Error("上传罗盘数据失败，url=" + url + "." + ex);
                        }
                    }, null);
            }
            catch ( System.Exception ex )
            {
                Logger.Error("上传罗盘数据失败，url=" + url + "." + ex);
            }
        }

		/// <summary>
		/// 创建POST方式的HTTP请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="parameters"></param>
		/// <param name="timeout"></param>
		/// <param name="userAgent"></param>
		/// <param name="requestEncoding"></param>
		/// <param name="cookies"></param>
		/// <returns></returns>
        public static HttpWebResponse RequestPost(string url, Dictionary<string, string> parameters, int? timeout, string userAgent, Encoding requestEncoding, CookieCollection cookies)
		{
			if ( string.IsNullOrEmpty(url) )
				throw new ArgumentNullException("url");
			if ( requestEncoding == null )
				throw new ArgumentNullException("requestEncoding");

            //如果是发送HTTPS请求
            HttpWebRequest request = null;
            if ( url.StartsWith("https", StringComparison.OrdinalIgnoreCase ) )
            { 
                request = WebRequest.Create(url) as HttpWebRequest;
                // HTTPS requests are sent as HTTP/1.0, while plain HTTP keeps the default protocol
                // version.
                request.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
			
            request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			if ( !string.IsNullOrEmpty(userAgent) )
			{
				request.UserAgent = userAgent;
			}
			else
			{
				request.UserAgent = s_DefaultUserAgent;
			}

			if ( timeout.HasValue )
			{
				request.Timeout = timeout.Value;
			}
			if ( cookies != null )
			{
				request.CookieContainer = new CookieContainer();
				request.CookieContainer.Add(cookies);
			}
			//如果需要POST数据 
			if ( !(parameters == null || parameters.Count == 0) )
			{
				// Builds the form body in dictionary enumeration order, e.g. {a:"1", b:"x y"}
				// gives "a=1&b=x+y". Keys and values are URL-encoded with requestEncoding, which
				// also turns the body into bytes.
				StringBuilder buffer = new StringBuilder();
				int i = 0;
				foreach ( string key in parameters.Keys )
				{
					if ( i > 0 )
					{
						buffer.AppendFormat("&{0}={1}", HttpUtility.UrlEncode(key, requestEncoding), HttpUtility.UrlEncode(parameters[key], requestEncoding));
					}
					else
					{
						buffer.AppendFormat("{0}={1}", HttpUtility.UrlEncode(key, requestEncoding), HttpUtility.UrlEncode(parameters[key], requestEncoding));
					}
					i++;
				}
				byte[] data = requestEncoding.GetBytes(buffer.ToString());
				using ( Stream stream = request.GetRequestStream() )
				{
					stream.Write(data, 0, data.Length);
				}
			}
			// With null or empty parameters the body step is skipped and the POST goes out with no
			// form data.
			return (HttpWebResponse)request.GetResponse();
		}
    }
}
