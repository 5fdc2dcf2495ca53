/*
 * One applied discount: its type, reduced to id and name by DiscountType, and the discount sum
 * taken from the applied item.
 */
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto
{
    public class DiscountInfo
    {
        public DiscountInfo(IAppliedDiscountItem discount)
        {
            this.DiscountType = new DiscountType(discount.Discount.DiscountType);
            this.Sum = discount.DiscountSum;
        }

        [JsonProperty("discountType")]
        public DiscountType DiscountType { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }
    }
}
