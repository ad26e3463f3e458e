/*
 * Lazily creates one HttpClient on first access and reuses it afterwards; its infinite timeout
 * lets requests wait as long as the server takes.
 */
using System.Net.Http;
using System.Threading;

namespace OperateFilesCommand
{
    public static class HttpClientHelper
    {
        private static HttpClient _client;

        public static HttpClient Client
        {
            get 
            {
                if (_client == null)
                {
                    _client = new HttpClient(new HttpClientHandler()) { Timeout = Timeout.InfiniteTimeSpan };
                   
                }
                return _client;
            }
        }
    }
}
