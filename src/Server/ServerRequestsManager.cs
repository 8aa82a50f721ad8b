/*
 * Sends JSON requests to the server through one shared HttpClient and wraps most outcomes in a
 * ServerResponse envelope. Post and Get both go through RequestToServer, which attaches one of two
 * key headers, sends the request and deserializes the body. Error statuses, unreadable bodies and
 * thrown exceptions come back as responses with risultato false rather than as exceptions, so
 * callers check risultato instead of catching.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ZalraVex.Server
{
    public class ServerRequestsManager
    {
        #region Singleton

        private static ServerRequestsManager instance;

        /// <summary>
        /// The instance is created on first access and then reused, so all requests share one
        /// client and its 10-second timeout.
        /// </summary>
        public static ServerRequestsManager Instance
        {
            get
            {
                instance = instance ?? new ServerRequestsManager();
                return instance;
            }
        }

        private ServerRequestsManager()
        {
            httpClient = new HttpClient(GetInsecureHandler());
            httpClient.Timeout = TimeSpan.FromSeconds(10);
        }

        #endregion

        private HttpClient httpClient;

        /// <summary>
        /// Returns a new handler with default settings; the constructor passes it to the shared
        /// client.
        /// </summary>
        public HttpClientHandler GetInsecureHandler()
        {
            HttpClientHandler handler = new HttpClientHandler();
            return handler;
        }

        /// <summary>
        /// Always sends the ARCOKEY header, because it passes false for the key choice.
        /// </summary>
        public async Task<ServerResponse<T>> Post<T>(string url, JObject jsonParameters)
        {
            var responses = await this.RequestToServer<T>(HttpMethod.Post, url, jsonParameters, false);
            return responses;
        }

        public async Task<ServerResponse<T>> Get<T>(string url, bool hasValvirelKey)
        {
            var responses = await this.RequestToServer<T>(HttpMethod.Get, url, null, hasValvirelKey);
            return responses;
        }

        private async Task<ServerResponse<T>> RequestToServer<T>(HttpMethod method, string url, JObject jsonParameters, bool hasValvirelKey = false)
        {
            // Without parameters, as with Get, the request has no body.
            StringContent content = jsonParameters != null ? new StringContent(jsonParameters.ToString(), Encoding.UTF8, "application/json") : null;

            // The Uri is built before the try, so a malformed url throws to the caller instead of
            // becoming an error response.
            var requestMessage = new HttpRequestMessage()
            {
                RequestUri = new Uri(url),
                Method = method,
                Content = content
            };

            // false selects ARCOKEY and true selects valvirelKey, so exactly one key header is
            // sent.
            if (!hasValvirelKey)
            {
                requestMessage.Headers.Add("ARCOKEY", "YOUR_API_KEY");
            }
            else
            {
                requestMessage.Headers.Add("valvirelKey", "YOUR_VALVIREL_API_KEY");
            }

            try
            {
                var response = await httpClient.SendAsync(requestMessage);

                // On an error status, the server's own envelope is used if there is one. An empty
                // body deserializes to null and falls back to the HTTP reason phrase, and
                // unparseable JSON reaches the same fallback through the catch.
                if (response.IsSuccessStatusCode == false)
                {
                    try
                    {
                        var responseBody = await response.Content.ReadAsStringAsync();

                        return JsonConvert.DeserializeObject<ServerResponse<T>>(responseBody) ?? CreateServerErrorResponse<T>(response.ReasonPhrase);
                    }
                    catch
                    {
                        string errorDescription = response.ReasonPhrase;
                        return CreateServerErrorResponse<T>(errorDescription);
                    }
                }

                try
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    // A successful status can still carry risultato false from the server. Only a
                    // null or unreadable body is replaced with a format error.
                    return JsonConvert.DeserializeObject<ServerResponse<T>>(responseBody) ?? CreateServerErrorResponse<T>("Errore nel formato della risposta");
                }
                catch (Exception)
                {
                    string errorDescription = "Errore nel formato della risposta";
                    return CreateServerErrorResponse<T>(errorDescription);
                }
            }
            catch (Exception e)
            {
                // Network failures and the timeout, which surfaces as a cancellation exception,
                // end up here and carry the exception's message.
                string errorDescription = e.Message;
                return CreateServerErrorResponse<T>(errorDescription);
            }
        }

        private ServerResponse<T> CreateServerErrorResponse<T>(string message)
        {
            ServerResponse<T> errorResponse = new ServerResponse<T>()
            {
                risultato = false,
                messaggio = message,
                dati = default(T)
            };

            return errorResponse;
        }
    }

    /// <summary>
    /// Envelope for every reply: risultato is the success flag, messaggio the text and dati the
    /// typed payload. dati is default(T) on errors built locally.
    /// </summary>
    public class ServerResponse<T>
    {
        public ServerResponse()
        {
        }

        public bool risultato { get; set; }

        public string messaggio { get; set; }

        public T dati { get; set; }
    }
}
