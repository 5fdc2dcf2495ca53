// Stand-in for the data types of the POS front's plug-in API (Resto.Front.Api.Data): only the
// members that the plug-in reads, and those the front stand-in needs to make an open order.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Common
{
    public enum EntityEventType
    {
        Updated,
        Deleted
    }

    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(EntityEventType eventType, T entity)
        {
            EventType = eventType;
            Entity = entity;
        }

        public EntityEventType EventType { get; }
        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Closed
    }

    /// <summary>
    /// Declares no members here, so every item status is the default zero value; the front's API
    /// names the item states in this enum.
    /// </summary>
    public enum OrderItemStatus
    {
    }

    public enum WriteoffType
    {
    }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        DateTime? CloseTime { get; }
        string TabName { get; }
        decimal ResultSum { get; }
        IUser Waiter { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<ITable> Tables { get; }
        IReadOnlyList<IGuest> Guests { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
        IClient Client { get; }
        string Phone { get; }
        string OriginName { get; }
    }

    public interface ITable
    {
        Guid Id { get; }
    }

    /// <summary>
    /// A guest of an order; only counted.
    /// </summary>
    public interface IGuest
    {
    }

    /// <summary>
    /// An applied combo: pairs of group id and the id of the root item in that group.
    /// </summary>
    public interface IOrderCombo
    {
        Guid Id { get; }
        Guid SourceActionId { get; }
        IReadOnlyList<KeyValuePair<Guid, Guid>> OrderRootItemsByGroups { get; }
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
    }

    public interface IOrderCookingItem
    {
        DateTime? PrintTime { get; }
        IOrderItemComment Comment { get; }
    }

    public interface IOrderItemComment
    {
        string Comment { get; }
    }

    public interface IOrderProductItem : IOrderRootItem, IOrderCookingItem
    {
        IProduct Product { get; }
        IProductSize Size { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem
    {
        IProduct Service { get; }
        DateTime? PrintTime { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IProductSize Size { get; }
        DateTime? PrintTime { get; }
        decimal Amount { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal? TaxPercent { get; }
    }

    public interface IOrderModifierItem : IOrderRootItem
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }

    public interface IDeletionMethod
    {
        string Id { get; }
        string Comment { get; }
        IRemovalType RemovalType { get; }
    }

    public interface IRemovalType
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
    }

    public interface IAppliedDiscountItem
    {
        IDiscount Discount { get; }
        decimal DiscountSum { get; }
    }

    public interface IDiscount
    {
        IDiscountType DiscountType { get; }
    }

    public interface IDiscountType
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
    }

    public interface IOrderType
    {
        Guid Id { get; }
        string Name { get; }
        OrderServiceTypes OrderServiceType { get; }
    }

    public interface IRestaurant
    {
        Guid DepartmentId { get; }
        string LegalName { get; }
        string Address { get; }
    }

    public interface ITerminalsGroup
    {
        Guid Id { get; }
    }

    public interface ITerminal
    {
        Guid Id { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public interface IPaymentItem
    {
        IPaymentType Type { get; }
        decimal Sum { get; }
        bool IsProcessedExternally { get; }
        bool IsFiscalizedExternally { get; }
    }

    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
        Guid Id { get; }
        string Name { get; }
        string CellPhone { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient
    {
        Guid Id { get; }
        string Name { get; }
        IReadOnlyList<IClientEmail> Emails { get; }
        IReadOnlyList<IClientPhone> Phones { get; }
    }

    public interface IClientEmail
    {
        string Value { get; }
    }

    public interface IClientPhone
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IProductGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IProductSize
    {
        Guid Id { get; }
        string Name { get; }
    }
}
