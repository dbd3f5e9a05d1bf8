/*
 * Shortens a URL by posting it as JSON through one shared HttpClient and returning the reply's
 * shortUrl field. The static constructor sets the timeout and key header once. EncurtarURL
 * validates the input and sends the request. It turns timeouts, connection failures, non-success
 * statuses and empty replies into Exceptions with descriptive messages.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IxraRen.Classes;

namespace IxraRen
{
    public static class Shorty
    {
        /// <summary>
        /// Read once at type initialization; when the variable is unset, the fallback URL is used.
        /// </summary>
        private static readonly string Endpoint = Environment.GetEnvironmentVariable("SHORTY_ENDPOINT") ?? "https://shortener.example/functions/v1/shorten";
        private const string ErpKey = "YOUR_ERP_KEY";

        // HttpClient estático — reutilizado em toda a vida do processo (boa prática .NET)
        private static readonly HttpClient _http;

        /// <summary>
        /// Runs once before first use, so every PostAsync carries the key header and the 15-second
        /// timeout.
        /// </summary>
        static Shorty()
        {
            _http = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(15)
            };
            _http.DefaultRequestHeaders.Clear();
            _http.DefaultRequestHeaders.Add("x-erp-key", ErpKey);
        }

        /// <summary>
        /// Encurta uma URL via Supabase Edge Function.
        /// </summary>
        /// <param name="url">URL original a ser encurtada</param>
        /// <returns>URL curta gerada pelo servidor</returns>
        public static async Task<string> EncurtarURL(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentException("URL inválida.");

            // Serializes as {"url":"..."} with surrounding whitespace removed.
            var payload = new
            {
                url = url.Trim()
            };

            string json = JsonConvert.SerializeObject(payload);

            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
            {
                HttpResponseMessage response;
                try
                {
                    response = await _http.PostAsync(Endpoint, content);
                }
                catch (TaskCanceledException)
                {
                    // HttpClient reports its 15-second timeout as TaskCanceledException, so this
                    // catch must stay ahead of the general one.
                    throw new Exception("Tempo excedido ao tentar conectar ao encurtador.");
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro de conexão com o encurtador: " + ex.Message);
                }

                // The body is read before the status check so the error message can include the
                // server's reply.
                string responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Erro ao encurtar URL ({(int)response.StatusCode}): {responseContent}");
                }

                var result = JsonConvert.DeserializeObject<ShortenResponse>(responseContent);
                // JsonConvert returns null for an empty or literal null body; a reply without
                // shortUrl is rejected as well.
                if (result == null || string.IsNullOrEmpty(result.ShortUrl))
                    throw new Exception("Resposta inválida do servidor de encurtamento.");

                return result.ShortUrl;
            }
        }
    }
}
