/*
 * Copies a removal type's write-off type and name. The write-off enum is serialized as its name
 * string through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto;

public class RemovalType
{
    public RemovalType(IRemovalType removalType)
    {
        WriteoffType = removalType.WriteoffType;
        Name = removalType.Name;
    }

    [JsonProperty("writeoffType")] [JsonConverter(typeof(StringEnumConverter))]
    public WriteoffType WriteoffType { get; set; }

    [JsonProperty("name")] public string Name { get; set; }
}
