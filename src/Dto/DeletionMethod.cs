/*
 * Copies a deletion method's id, comment and removal type into a JSON-ready object. The removal
 * type is wrapped in its own RemovalType object rather than referenced directly.
 */
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto;

public class DeletionMethod
{
    public DeletionMethod(IDeletionMethod deletionMethod)
    {
        Id = deletionMethod.Id;
        Comment = deletionMethod.Comment;
        RemovalType = new RemovalType(deletionMethod.RemovalType);
    }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("comment")]
    public string Comment { get; set; }

    [JsonProperty("removalType")]
    public RemovalType RemovalType { get; set; }
}
