// Stand-in for the POS front, the host program that loads the plug-in, and the project's start.
// Its services live in memory; typed commands stand for what the cashier does at the till:
//   add NAME PRICE [AMOUNT], scan TEXT, card TRACK2, pay, close, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using LormeDor.ObveNix;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace Front
{
    public class Front : IOperationService, INotificationService, ILog, IViewManager
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;
        private readonly IFrontPlugin _plugin;
        private readonly Restaurant _restaurant = new Restaurant();
        private readonly Entity _terminalsGroup = new Entity("Hall"), _terminal = new Entity("Till 1"),
            _cashier = new Entity("Cashier"), _cash = new Entity("Cash"), _orderType = new Entity("Common");
        private readonly Dictionary<string, Entity> _catalog = new Dictionary<string, Entity>();
        private readonly List<FrontOrder> _orders = new List<FrontOrder>();
        private readonly HandledNotification<(string, IOrder, IOperationService, IViewManager)> _barcodeScanned = new();
        private readonly HandledNotification<(CardInputDialogResult, IOrder, IOperationService, IViewManager)> _cardSlided = new();
        private readonly Subject<(IOrder, IUser, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> _navigatingToPaymentScreen = new();
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new();
        private FrontOrder _order;

        public Front(TextReader input, TextWriter output)
        {
            _input = input;
            _output = TextWriter.Synchronized(output);
            OpenOrder();
            PluginContext.Log = this;
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            // The real front creates the plug-in once its own licence check lets the module run;
            // this stand-in checks, grants and fakes no licence.
            _plugin = new ObveNixClass();
        }

        public static void Main()
        {
            var front = new Front(Console.In, Console.Out);
            while (Console.ReadLine() is string line && front.Execute(line))
            {
            }
        }

        /// <summary>
        /// Runs one typed command; false once the plug-in is unloaded by quit.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var argument = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "add":
                        Add(argument.Split(' '));
                        break;
                    case "scan":
                        Print($"scan handled: {_barcodeScanned.Raise((argument, _order, this, this))}");
                        break;
                    case "card":
                        Print($"card handled: {_cardSlided.Raise((new CardInputDialogResult(argument), _order, this, this))}");
                        break;
                    case "pay":
                        var context = new PaymentScreen();
                        _navigatingToPaymentScreen.OnNext((_order, _cashier, this, this, context));
                        var cheque = context.ChequeAdditionalInfo;
                        Print(cheque == null ? "cheque: no additional info" : $"cheque: print {cheque.NeedReceiptPrint}, email {cheque.Email}");
                        break;
                    case "close":
                        Close();
                        break;
                    case "quit":
                        _plugin.Dispose();
                        Print("plug-in unloaded");
                        return false;
                    case "":
                        break;
                    default:
                        Print("commands: add NAME PRICE [AMOUNT], scan TEXT, card TRACK2, pay, close, quit");
                        break;
                }
            }
            catch (Exception e)
            {
                Print($"{words[0]} failed: {e.Message}");
            }

            return true;
        }

        private void Add(string[] words)
        {
            var price = decimal.Parse(words[1], CultureInfo.InvariantCulture);
            var amount = words.Length > 2 ? decimal.Parse(words[2], CultureInfo.InvariantCulture) : 1m;
            if (!_catalog.TryGetValue(words[0], out var product))
                _catalog[words[0]] = product = new Entity(words[0]);
            _order.Items.Add(new ProductItem(product, price, amount));
            Print($"order {_order.Number}: {amount} x {product.Name} at {price}, sum {_order.ResultSum}");
        }

        /// <summary>
        /// Pays the order's sum in cash, prints its items and closes it; the next add opens a new order.
        /// </summary>
        private void Close()
        {
            var order = _order;
            OpenOrder();
            order.Payments.Add(new Payment(_cash, order.ResultSum));
            foreach (var item in order.Items)
                item.PrintTime = DateTime.Now;
            order.CloseTime = DateTime.Now;
            order.Status = OrderStatus.Closed;
            _orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(EntityEventType.Updated, order));
            Print($"order {order.Number} closed, {order.ResultSum} paid in cash");
        }

        private void OpenOrder()
        {
            _order = new FrontOrder(_orders.Count + 1, _cashier, _orderType);
            _orders.Add(_order);
        }

        private void Print(string text) => _output.WriteLine(text);

        public IHandledNotification<(string, IOrder, IOperationService, IViewManager)> OrderEditBarcodeScanned => _barcodeScanned;
        public IHandledNotification<(CardInputDialogResult, IOrder, IOperationService, IViewManager)> OrderEditCardSlided => _cardSlided;
        public IObservable<(IOrder, IUser, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen => _navigatingToPaymentScreen;
        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orderChanged;

        public IOrder TryGetOrderById(Guid orderId) => _orders.FirstOrDefault(order => order.Id == orderId);
        public IProduct GetProductById(Guid productId) => _catalog.Values.FirstOrDefault(product => product.Id == productId);
        /// <summary>
        /// Always null in this stub, so no client is ever found; the real front looks the client up
        /// by id.
        /// </summary>
        public IClient GetClientById(Guid clientId) => null;
        public IRestaurant GetHostRestaurant() => _restaurant;
        public ITerminalsGroup GetHostTerminalsGroup() => _terminalsGroup;
        public ITerminal GetHostTerminal() => _terminal;

        public void Info(string message) => Print($"INFO  {message}");
        public void Warn(string message) => Print($"WARN  {message}");
        public void Error(string message) => Print($"ERROR {message}");
        public void Error(string message, Exception exception) => Print($"ERROR {message}\n{exception}");

        public bool ShowYesNoPopup(string title, string message)
        {
            Print($"{title} {message} [y/n]");
            // The real front shows the cashier a yes/no dialog. This stub reads a line instead,
            // and only a line starting with "y" answers yes, so end of input answers no.
            return _input.ReadLine()?.Trim().StartsWith("y") == true;
        }
    }

    /// <summary>
    /// The front's handlers of a notification: the first one that answers true has handled it.
    /// </summary>
    public class HandledNotification<T> : IHandledNotification<T>
    {
        private readonly List<Func<T, bool>> _handlers = new List<Func<T, bool>>();

        public IDisposable Subscribe(Func<T, bool> handler)
        {
            _handlers.Add(handler);
            return Disposable.Create(() => _handlers.Remove(handler));
        }

        public bool Raise(T args) => _handlers.ToList().Any(handler => handler(args));
    }

    public class FrontOrder : IOrder
    {
        public FrontOrder(int number, IUser waiter, IOrderType orderType)
        {
            Number = number;
            Waiter = waiter;
            OrderType = orderType;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; }
        public OrderStatus Status { get; set; }
        public DateTime OpenTime { get; } = DateTime.Now;
        public DateTime? CloseTime { get; set; }
        public string TabName => null;
        public decimal ResultSum => Items.Sum(item => item.ResultSum);
        public IUser Waiter { get; }
        public IOrderType OrderType { get; }
        public IReadOnlyList<Guid> CustomerIds { get; } = new Guid[0];
        public IReadOnlyList<ITable> Tables { get; } = new ITable[0];
        public IReadOnlyList<IGuest> Guests { get; } = new IGuest[0];
        public List<ProductItem> Items { get; } = new List<ProductItem>();
        IReadOnlyList<IOrderRootItem> IOrder.Items => Items;
        public IReadOnlyList<IOrderCombo> Combos { get; } = new IOrderCombo[0];
        public List<IPaymentItem> Payments { get; } = new List<IPaymentItem>();
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
        public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; } = new IAppliedDiscountItem[0];
    }

    public class ProductItem : IOrderProductItem
    {
        public ProductItem(IProduct product, decimal price, decimal amount)
        {
            Product = product;
            Price = price;
            Amount = amount;
        }

        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// Fixed values: never deleted, cost 0, no tax, size, comment or modifiers. The real item
        /// reports its own.
        /// </summary>
        public OrderItemStatus Status => default;
        public bool Deleted => false;
        public IDeletionMethod DeletionMethod => null;
        public DateTime? PrintTime { get; set; }
        public IOrderItemComment Comment => null;
        public IProduct Product { get; }
        public IProductSize Size => null;
        public decimal Amount { get; }
        public decimal Price { get; }
        public decimal Cost => 0m;
        public decimal ResultSum => Price * Amount;
        public decimal? TaxPercent => null;
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; } = new IOrderModifierItem[0];
    }

    /// <summary>
    /// A catalog product, payment type, order type, terminal group, terminal or user: an id and a name.
    /// </summary>
    public class Entity : IProduct, IPaymentType, IOrderType, ITerminalsGroup, ITerminal, IUser
    {
        public Entity(string name)
        {
            Name = name;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; }
        OrderServiceTypes IOrderType.OrderServiceType => default;
        string IUser.CellPhone => null;
    }

    public class Payment : IPaymentItem
    {
        public Payment(IPaymentType type, decimal sum)
        {
            Type = type;
            Sum = sum;
        }

        public IPaymentType Type { get; }
        public decimal Sum { get; }
        public bool IsProcessedExternally => false;
        public bool IsFiscalizedExternally => false;
    }

    public class Restaurant : IRestaurant
    {
        public Guid DepartmentId { get; } = Guid.NewGuid();
        /// <summary>
        /// A fixed name and address; the real front returns those of the host restaurant.
        /// </summary>
        public string LegalName => "Lorme d'Or LLC";
        public string Address => "1 Market Street";
    }

    public class PaymentScreen : INavigatingToPaymentScreenOperationContext
    {
        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }
    }
}
