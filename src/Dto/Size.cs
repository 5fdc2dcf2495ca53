/*
 * Copies a product size's id and name into a JSON-ready object.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Assortment;

namespace LormeDor.ObveNix.Dto;

public class Size
{
    public Size(IProductSize size)
    {
        Id = size.Id;
        Name = size.Name;
    }

    [JsonProperty("id")] public Guid Id { get; set; }

    [JsonProperty("name")] public string Name { get; set; }
}
