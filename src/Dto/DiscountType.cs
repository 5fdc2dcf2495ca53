/*
 * Copies a discount type's id and name into a small JSON object with the keys id and name.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto
{
    public class DiscountType
    {
        public DiscountType(IDiscountType discountType)
        {
            this.Id = discountType.Id;
            this.Name = discountType.Name;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
