/*
 * Sends JSON POSTs to the API through one HttpClient, adds a bearer header read from the delegate
 * at send time, and throws on failed status codes. Program and the tests assign the static Client.
 * Callers reach the routes through its Clarity member, whose two public methods both go through
 * Post.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Engage.Core.Data.Shared
{
    /// <summary>
    /// Client of the Engage API. The program creates it with an HttpClient at the API root and a way to read the current bearer token.
    /// </summary>
    public class SFBasicApi
    {
        /// <summary>
        /// The null! initializer only silences warnings; reading Client before it is assigned gives
        /// null.
        /// </summary>
        public static SFBasicApi Client { get; set; } = null!;

        public ClarityApi Clarity { get; }

        public SFBasicApi(HttpClient httpClient, Func<string?> bearerToken)
        {
            Clarity = new ClarityApi(httpClient, bearerToken);
        }

        public class ClarityApi
        {
            private readonly HttpClient httpClient;
            private readonly Func<string?> bearerToken;

            internal ClarityApi(HttpClient httpClient, Func<string?> bearerToken)
            {
                this.httpClient = httpClient;
                this.bearerToken = bearerToken;
            }

            public async Task<SFUserView> GetMyUserView(SFUserViewRequest request, bool allowOldLogins)
            {
                var response = await Post($"clarity/users/me/view?allowOldLogins={(allowOldLogins ? "true" : "false")}", request);
                // The ! only silences the nullable warning; a JSON null body still comes back as
                // null.
                return (await response.Content.ReadFromJsonAsync<SFUserView>())!;
            }

            public async Task LogUserEvent(UserBehaviorRecord record, List<PlannedOutageFeature> features)
            {
                await Post("clarity/user-events", record);
            }

            private async Task<HttpResponseMessage> Post<T>(string uri, T body)
            {
                var message = new HttpRequestMessage(HttpMethod.Post, uri) { Content = JsonContent.Create(body) };
                // Set on each message instead of the client's default headers, so each call
                // carries the delegate's current token; a null token still sends the Bearer scheme
                // with no value.
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken());
                var response = await httpClient.SendAsync(message);
                // Throws HttpRequestException on any non-2xx status, so both public methods either
                // throw or get a success response.
                response.EnsureSuccessStatusCode();
                return response;
            }
        }
    }
}
