/*
 * Deserialization target for the shortening service's JSON reply; the JsonProperty attributes map
 * its camelCase keys, such as shortUrl, onto these properties.
 */
using Newtonsoft.Json;
using System;

namespace IxraRen.Classes
{
    public class ShortenResponse
    {
        [JsonProperty("shortUrl")]
        public string ShortUrl { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonProperty("originalUrl")]
        public string OriginalUrl { get; set; }

        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }
    }
}
