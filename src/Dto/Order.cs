/*
 * Builds the serialized view of a finished order from a front-API order. Customer and phone come
 * from the delivery client for delivery orders, or else from the first customer id the host
 * resolves. Plain items are listed first with no combo data, and combo items follow grouped by
 * combo and group. Payments, discounts and order type are copied last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto;

public class Order
{
    public Order(IOrder order)
    {
        // Delivery orders carry client, phone and origin name directly. SourceKey is set only on
        // this branch, so it stays null for other orders.
        if (order is IDeliveryOrder deliveryOrder)
        {
            Customer = new CustomerInfo(deliveryOrder.Client);
            Phone = deliveryOrder.Phone;
            SourceKey = deliveryOrder.OriginName;
        }
        else
        {
            IClient clientOrder = null;

            // Customer ids are tried in order and the first one that resolves to a client wins. If
            // none resolve, Customer and Phone stay null.
            if (order.CustomerIds != null)
                foreach (var id in order.CustomerIds)
                {
                    clientOrder = PluginContext.Operations.GetClientById(id);
                    if (clientOrder != null) break;
                }

            if (clientOrder != null)
            {
                Customer = new CustomerInfo(clientOrder);
                // The phone is an empty string when there are no phones, else the first phone
                // marked main, else the first phone. For example, phones [A, B(main)] give B's
                // value.
                Phone = clientOrder.Phones == null || clientOrder.Phones.Count < 1
                    ? ""
                    : clientOrder.Phones.FirstOrDefault(x => x.IsMain) != null
                        ? clientOrder.Phones.First(x => x.IsMain).Value
                        : clientOrder.Phones.First().Value;
            }
        }

        TableIds = order.Tables.Select(x => x.Id).ToList();
        // Status is always "Closed", and the cast of CloseTime below expects the order to have a
        // close time.
        Status = "Closed";
        WhenCreated = order.OpenTime;
        Waiter = new CustomerInfo(order.Waiter);
        TabName = order.TabName;
        Sum = order.ResultSum;
        Number = order.Number;
        WhenClosed = (DateTime)order.CloseTime;
        Conception = new Conception();
        GuestsInfo = new GuestsInfo(order.Guests.Count, false);
        Items = new List<OrderItem>();

        // Collects the ids of every item that belongs to a combo, taken from the values of each
        // combo's group-to-root-item pairs.
        var combosItems = order.Combos == null
            ? new List<Guid>()
            : order.Combos.SelectMany(x => x.OrderRootItemsByGroups).ToList().Select(x => x.Value);

        // Items outside any combo get null combo information.
        foreach (var item in order.Items.Where(x => !combosItems.Contains(x.Id)))
            Items.Add(new OrderItem(item, null));

        // Each combo is split by group key. For example, a combo with two items in group G1 and
        // one in G2 yields two ComboInformation objects, with the first shared by both G1 items.
        // First throws if a combo id is not among the order's items.
        if (combosItems.Count() > 0)
            foreach (var combo in order.Combos)
            foreach (var group in combo.OrderRootItemsByGroups.GroupBy(x => x.Key))
            {
                var comboInformation = new ComboInformation(combo.Id, combo.SourceActionId, group.Key);
                foreach (var comboOrderRootItem in group)
                    Items.Add(new OrderItem(order.Items.First(x => x.Id == comboOrderRootItem.Value),
                        comboInformation));
            }

        Payments = new List<PaymentInfo>();
        foreach (var element in order.Payments)
            Payments.Add(new PaymentInfo(element));

        Discounts = new List<DiscountInfo>();
        foreach (var element in order.AppliedDiscounts)
            Discounts.Add(new DiscountInfo(element));

        OrderType = new OrderTypeInfo(order.OrderType);
    }

    [JsonProperty("tableIds")] public List<Guid> TableIds { get; set; }

    [JsonProperty("customer")] public CustomerInfo Customer { get; set; }

    [JsonProperty("phone")] public string Phone { get; set; }

    [JsonProperty("status")] public string Status { get; set; }

    [JsonProperty("whenCreated")] public DateTime WhenCreated { get; set; }

    [JsonProperty("waiter")] public CustomerInfo Waiter { get; set; }

    [JsonProperty("tabName")] public string TabName { get; set; }

    [JsonProperty("sum")] public decimal Sum { get; set; }

    [JsonProperty("number")] public int Number { get; set; }

    [JsonProperty("sourceKey")] public string SourceKey { get; set; }

    [JsonProperty("whenClosed")] public DateTime WhenClosed { get; set; }

    [JsonProperty("conception")] public Conception Conception { get; set; }

    [JsonProperty("guestsInfo")] public GuestsInfo GuestsInfo { get; set; }

    [JsonProperty("items")] public List<OrderItem> Items { get; set; }

    [JsonProperty("payments")] public List<PaymentInfo> Payments { get; set; }

    [JsonProperty("discounts")] public List<DiscountInfo> Discounts { get; set; }

    [JsonProperty("orderType")] public OrderTypeInfo OrderType { get; set; }
}
