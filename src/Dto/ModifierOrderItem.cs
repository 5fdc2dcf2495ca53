/*
 * Turns a front-API modifier item into a JSON-ready record. Ids, amount, prices, cost and tax
 * percent are copied as they are, while product, deletion data and product group are wrapped in
 * their own DTO types.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto;

public class ModifierOrderItem
{
    public ModifierOrderItem(IOrderModifierItem modifierItem)
    {
        PositionId = modifierItem.Id;
        ResultSum = modifierItem.ResultSum;
        Product = new ProductInfo(modifierItem.Product.Id, modifierItem.Product.Name);
        Amount = modifierItem.Amount;
        Price = modifierItem.Price;
        Cost = modifierItem.Cost;
        Tax = modifierItem.TaxPercent;
        // Deleted stays null for live modifiers, so the "deleted" field serializes as null and
        // DeletionMethod is read only for removed ones.
        if (modifierItem.Deleted)
            Deleted = new Deleted(modifierItem.DeletionMethod);
        else
            Deleted = null;
        // A missing product group gives null here, because the ProductGroup constructor reads Id
        // and Name from its argument.
        if (modifierItem.ProductGroup == null)
            ProductGroup = null;
        else
            ProductGroup = new ProductGroup(modifierItem.ProductGroup);
    }

    [JsonProperty("positionId")] public Guid PositionId { get; set; }

    [JsonProperty("product")] public ProductInfo Product { get; set; }

    [JsonProperty("amount")] public decimal Amount { get; set; }

    [JsonProperty("resultSum")] public decimal ResultSum { get; set; }

    [JsonProperty("price")] public decimal Price { get; set; }

    [JsonProperty("cost")] public decimal Cost { get; set; }

    [JsonProperty("tax")] public decimal? Tax { get; set; }

    [JsonProperty("deleted")] public Deleted Deleted { get; set; }

    [JsonProperty("productGroup")] public ProductGroup ProductGroup { get; set; }
}
