/*
 * JSON shape with three string fields, id, name and code, under lowercase keys; it has no
 * constructor and no logic.
 */
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;

namespace LormeDor.ObveNix.Dto
{
    public class Conception
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
