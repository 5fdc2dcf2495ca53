/*
 * Holds the three identifiers that tag an order item as part of a combo. Order creates one per
 * combo group and shares it across that group's items.
 */
using System;
using Newtonsoft.Json;

namespace LormeDor.ObveNix.Dto;

public class ComboInformation
{
    public ComboInformation(Guid comboId, Guid comboSourceId, Guid groupId)
    {
        ComboId = comboId;
        ComboSourceId = comboSourceId;
        GroupId = groupId;
    }

    [JsonProperty("comboId")] public Guid ComboId { get; set; }

    [JsonProperty("comboSourceId")] public Guid ComboSourceId { get; set; }

    [JsonProperty("groupId")] public Guid GroupId { get; set; }
}
