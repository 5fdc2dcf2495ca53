/*
 * Wraps an order together with its id. The organization, terminal group and terminal ids are
 * computed properties that query the host plugin context each time they are read, including during
 * serialization.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto;

public class Orders
{
    public Orders(IOrder order)
    {
        Id = order.Id;
        Order = new Order(order);
    }

    [JsonProperty("order")] public Order Order { get; set; }

    [JsonProperty("id")] public Guid Id { get; }

    [JsonProperty("organizationId")]
    public Guid OrganizationId => PluginContext.Operations.GetHostRestaurant().DepartmentId;

    [JsonProperty("terminalGroupId")]
    public Guid TerminalGroupId => PluginContext.Operations.GetHostTerminalsGroup().Id;

    [JsonProperty("posId")] public Guid PosId => PluginContext.Operations.GetHostTerminal().Id;
}
