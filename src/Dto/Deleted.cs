/*
 * Wraps an item's deletion method for JSON under "deletionMethod"; OrderItem creates one only for
 * items marked deleted.
 */
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto
{
    public class Deleted
    {
        public Deleted(IDeletionMethod deletionMethod)
        {
            this.DeletionMethod = new DeletionMethod(deletionMethod);

        }

        [JsonProperty("deletionMethod")]
        public DeletionMethod DeletionMethod { get; set; }
    }
}
