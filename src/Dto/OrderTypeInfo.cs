/*
 * Copies an order type's id, name and service type. The service type enum is serialized as its
 * name string through StringEnumConverter instead of a number.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Resto.Front.Api.Data.Organization;

namespace LormeDor.ObveNix.Dto;

public class OrderTypeInfo
{
    public OrderTypeInfo(IOrderType orderType)
    {
        Id = orderType.Id;
        Name = orderType.Name;
        OrderServiceType = orderType.OrderServiceType;
    }

    [JsonProperty("id")] public Guid Id { get; set; }

    [JsonProperty("name")] public string Name { get; set; }

    [JsonProperty("orderServiceType")] [JsonConverter(typeof(StringEnumConverter))]
    public OrderServiceTypes OrderServiceType { get; set; }
}
