// Stand-in for the POS front's plug-in API (Resto.Front.Api): only the types and members that the
// plug-in calls. The front sets PluginContext and raises the notifications; nothing here checks a
// licence.
using System;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The front's services, set by the front before it creates a plug-in.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        IOrder TryGetOrderById(Guid orderId);
        IProduct GetProductById(Guid productId);
        IClient GetClientById(Guid clientId);
        IRestaurant GetHostRestaurant();
        ITerminalsGroup GetHostTerminalsGroup();
        ITerminal GetHostTerminal();
    }

    /// <summary>
    /// A notification whose handlers answer whether they handled it.
    /// </summary>
    public interface IHandledNotification<T>
    {
        IDisposable Subscribe(Func<T, bool> handler);
    }

    public interface INotificationService
    {
        IHandledNotification<(string, IOrder, IOperationService, IViewManager)> OrderEditBarcodeScanned { get; }
        IHandledNotification<(CardInputDialogResult, IOrder, IOperationService, IViewManager)> OrderEditCardSlided { get; }
        IObservable<(IOrder, IUser, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Names the licensed module of a plug-in; the real front checks that licence, the stand-in does not.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Data.View
{
    public class CardInputDialogResult
    {
        public CardInputDialogResult(string track2)
        {
            Track2 = track2;
        }

        public string Track2 { get; }
    }
}

namespace Resto.Front.Api.OperationContexts
{
    public interface INavigatingToPaymentScreenOperationContext
    {
        ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }
    }

    /// <summary>
    /// What the front prints or sends with the cheque; the phone and the last argument are not read here.
    /// </summary>
    public class ChequeAdditionalInfo
    {
        public ChequeAdditionalInfo(bool needReceiptPrint, string phone, string email, string settlementPlace)
        {
            NeedReceiptPrint = needReceiptPrint;
            Email = email;
        }

        public bool NeedReceiptPrint { get; }
        public string Email { get; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        bool ShowYesNoPopup(string title, string message);
    }
}
