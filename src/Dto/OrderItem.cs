/*
 * Flattens one root order item into a JSON record. The constructor switches on the item's runtime
 * type. Service, product, compound and modifier items each set their type label, amount, prices,
 * product reference, tax and comment from their own members, and only the first matching case
 * runs. Status, deletion info and combo info are then set for every item. An item that matches no
 * case keeps the defaults: a null Type, zero sums and an empty product.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix.Dto
{
    public class OrderItem
    {
        public OrderItem(IOrderRootItem item, ComboInformation comboInformation = null)
        {
            this.PositionId = item.Id;

            switch (item)
            {
                // A service always counts as one unit, whatever the item holds.
                case IOrderServiceItem serviceItem:
                    this.Type = "Service";
                    this.Amount = 1m;
                    // PrintTime is nullable and .Value throws when the item has not been printed,
                    // so this constructor fails for unprinted service, product and compound items.
                    this.WhenPrinted = serviceItem.PrintTime.Value;
                    this.ResultSum = serviceItem.ResultSum;
                    this.Price = serviceItem.Price;
                    this.Cost = serviceItem.Cost;
                    this.Product = new ProductInfo(serviceItem.Service.Id, serviceItem.Service.Name);
                    this.Tax = serviceItem.TaxPercent;

                    // A comment is read only when the service item is also a cooking item;
                    // otherwise Comment stays null.
                    if (serviceItem is IOrderCookingItem cookingItemOrderService)
                    {
                        this.Comment = cookingItemOrderService.Comment?.Comment;
                    }

                    break;

                case IOrderProductItem productItem:
                    this.Type = "Product";
                    this.Amount = productItem.Amount;
                    this.WhenPrinted = productItem.PrintTime.Value;
                    this.Size = productItem.Size == null ? null : new Size(productItem.Size);
                    this.ResultSum = productItem.ResultSum;
                    this.Price = productItem.Price;
                    this.Cost = productItem.Cost;
                    this.Product = new ProductInfo(productItem.Product.Id, productItem.Product.Name);
                    // The list is created only when at least one modifier exists; otherwise
                    // Modifiers stays null and is written as "modifiers": null.
                    if(productItem.AssignedModifiers != null && productItem.AssignedModifiers.Count > 0)
                    {
                        this.Modifiers = new List<ModifierOrderItem>();
                        foreach(var mod in productItem.AssignedModifiers)
                        {
                            this.Modifiers.Add(new ModifierOrderItem(mod));
                        }
                    }
                    this.Tax = productItem.TaxPercent;
                    

                    this.Comment = productItem.Comment?.Comment;

                    break;

                // Price, cost, product, tax and comment come from the primary component. ResultSum
                // is not assigned in this branch and keeps its default of 0.
                case IOrderCompoundItem compoundItem:
                    this.Type = "Compound";
                    this.Amount = compoundItem.Amount;
                    this.WhenPrinted = compoundItem.PrintTime.Value;
                    this.Size = compoundItem.Size == null ? null : new Size(compoundItem.Size);
                    this.Price = compoundItem.PrimaryComponent.Price;
                    this.Cost = compoundItem.PrimaryComponent.Cost;
                    this.Product = new ProductInfo(compoundItem.PrimaryComponent.Product.Id,
                        compoundItem.PrimaryComponent.Product.Name);
                    // Only the compound's common modifiers are listed here.
                    if (compoundItem.CommonModifiers != null && compoundItem.CommonModifiers.Count > 0)
                    {
                        this.Modifiers = new List<ModifierOrderItem>();
                        foreach (var mod in compoundItem.CommonModifiers)
                        {
                            this.Modifiers.Add(new ModifierOrderItem(mod));
                        }
                    }
                    this.Tax = compoundItem.PrimaryComponent.TaxPercent;

                    if (compoundItem.PrimaryComponent is IOrderCookingItem cookingItemOrderCompound)
                    {
                        this.Comment = cookingItemOrderCompound.Comment?.Comment;
                    }

                    break;

                // ResultSum and Size are not assigned here, and WhenPrinted is set only for
                // cooking modifiers; otherwise it stays DateTime.MinValue.
                case IOrderModifierItem modifierItem:
                    this.Type = "Modifier";
                    this.Amount = modifierItem.Amount;
                    if(modifierItem is IOrderCookingItem cookingItemOrderModifier)
                    {
                        this.Comment = cookingItemOrderModifier.Comment?.Comment;
                        this.WhenPrinted = cookingItemOrderModifier.PrintTime.Value;
                    }
                    this.Price = modifierItem.Price;
                    this.Cost = modifierItem.Cost;
                    this.Product = new ProductInfo(modifierItem.Product.Id, modifierItem.Product.Name);
                    this.Tax = modifierItem.TaxPercent;
                    break;
            }
            // This line and those after it run for every item kind, including one that matched no
            // case.
            this.Status = item.Status;
            // Live items get a null Deleted, which this class writes as "deleted": null.
            if(item.Deleted)
            {
                this.Deleted = new Deleted(item.DeletionMethod);
            } else
            {
                this.Deleted = null;
            }
            
            this.ComboInformation = comboInformation;
        }

        [JsonProperty("positionId")]
        public Guid PositionId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// StringEnumConverter writes the status as its enum name rather than its number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty("status")]
        public OrderItemStatus Status { get; set; }

        [JsonProperty("deleted")]
        public Deleted Deleted { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("resultSum")]
        public decimal ResultSum { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("cost")]
        public decimal Cost { get; set; }

        [JsonProperty("product")]
        public ProductInfo Product { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Not nullable, so an item that never set it is written as 0001-01-01T00:00:00.
        /// </summary>
        [JsonProperty("whenPrinted")]
        public DateTime WhenPrinted { get; set; }

        [JsonProperty("size")]
        public Size Size { get; set; }

        [JsonProperty("comboInformation")]
        public ComboInformation ComboInformation { get; set; }

        [JsonProperty("modifiers")]
        public List<ModifierOrderItem> Modifiers { get; set; }

        [JsonProperty("tax")]
        public decimal? Tax { get; set; }
    }
}
