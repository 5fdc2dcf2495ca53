/*
 * Body of the periodic health check: the host restaurant's legal name and address, under the JSON
 * keys JurName and DeliveryAddress.
 */
using Newtonsoft.Json;

namespace LormeDor.ObveNix.Dto
{
    public class CheckHealthRequest
    {
        [JsonProperty("JurName")]
        public string JurName { get; set; }

        [JsonProperty("DeliveryAddress")]
        public string DeliveryAddress { get; set; }

    }
}
