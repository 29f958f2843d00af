/*
 * Result of one HTTP fetch: status code and raw body on top of the base result data.
 */
using System.Net;

namespace ScreensInternals.Sources
{
    public class HttpSourceResponse : SourceBaseData
    {
        private HttpStatusCode _httpCode;
        private string _responseString;


        /// <summary>
        /// Left at the default value 0 when the request throws before any response arrives.
        /// </summary>
        public HttpStatusCode HttpCode
        {
            get => _httpCode;
            set => _httpCode = value;
        }

        public string ResponseString
        {
            get => _responseString;
            internal set => _responseString = value;
        }
        
        public override string ToString()
        {
            return $"{nameof(HttpSourceResponse)} -> Succes: {IsSuccess} ({Value})";
        }
    }
}
