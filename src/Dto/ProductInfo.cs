using System;
using Newtonsoft.Json;

namespace LormeDor.ObveNix.Dto
{
    /// <summary>
    /// Minimal id-and-name reference to the service or product that an OrderItem line points to.
    /// </summary>
    public class ProductInfo
    {
        public ProductInfo(Guid id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
