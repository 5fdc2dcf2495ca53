/*
 * Copies a product group's id and name for use on order and modifier items.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Assortment;

namespace LormeDor.ObveNix.Dto;

public class ProductGroup
{
    public ProductGroup(IProductGroup productGroup)
    {
        Id = productGroup.Id;
        Name = productGroup.Name;
    }

    [JsonProperty("id")] public Guid Id { get; set; }

    [JsonProperty("name")] public string Name { get; set; }
}
