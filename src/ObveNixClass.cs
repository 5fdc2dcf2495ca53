/*
 * Plugin entry point. The constructor creates the HTTP client, starts the health-check timer and
 * subscribes to front notifications. Scans go to AppHandler; the payment screen turns a stored
 * scan into the cheque email; every order change goes to ApiClient.SendPutRequest; closed,
 * non-deleted orders trigger OnOrderClosed, which posts an Orders receipt. Subscriptions and
 * helpers share one CompositeDisposable that Dispose releases together.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using LormeDor.ObveNix.Dto;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace LormeDor.ObveNix
{
    [PluginLicenseModuleId(21016318)]
    public class ObveNixClass : IFrontPlugin
    {
        /// <summary>
        /// Holds every subscription plus the AppHandler and Helper, so one Dispose releases them
        /// all.
        /// </summary>
        private readonly CompositeDisposable _subs;
        /// <summary>
        /// Only one id is kept: closes seen as A, A send once, but A, B, A send A twice.
        /// </summary>
        private Guid _procesingOrderId = Guid.Empty;

        public ObveNixClass()
        {
            try
            {
                var appHandler = new AppHandler();

                // Must come before StartTimer because the timer fires immediately and posts
                // through this client.
                ApiClient.Initialize();

                Helper.StartTimer();
                _subs = new CompositeDisposable()
                {
                    PluginContext.Notifications.OrderEditBarcodeScanned.Subscribe(appHandler.OnBarcodeScanned),
                    PluginContext.Notifications.OrderEditCardSlided.Subscribe(appHandler.OnCardScanned),
                    PluginContext.Notifications.NavigatingToPaymentScreen.Subscribe(x => OnNavigatingToPaymentScreen(x.Item1, x.Item3, x.Item4, x.Item5)),
                    PluginContext.Notifications.OrderChanged.Subscribe(ApiClient.SendPutRequest),
                    PluginContext.Notifications.OrderChanged
                    .Where(e => e.EventType != EntityEventType.Deleted && e.Entity.Status == OrderStatus.Closed && e.Entity.Id != _procesingOrderId)
                    .Subscribe(o => OnOrderClosed(o.Entity)),
                    appHandler,
                    new Helper()
                };

                PluginContext.Log.Info("ObveNix plugin started");
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
            }
        }
        private void OnOrderClosed(IOrder order)
        {
            if (_procesingOrderId == order.Id)
                return;

            // The id is recorded before the delay, so Closed events arriving during the wait are
            // filtered out.
            _procesingOrderId = order.Id;

            // The 5-second pause blocks the notifying thread; the order is then re-read so the
            // receipt reflects its state after the wait.
            Thread.Sleep(5000);

            order = PluginContext.Operations.TryGetOrderById(order.Id);
            // If the order no longer exists nothing is sent, and the id stays recorded.
            if (order == null)
                return;

            try
            {
                var receiptOrder = new Orders(order);

                PluginContext.Log.Info($"Trying to send recipt for order {order.Number} {order.Id}");
                // False means a 404 reply; exceptions are caught below, so a failed receipt is
                // only logged and not retried.
                var result = ApiClient.PostRequest(receiptOrder);
                if (result)
                {
                    PluginContext.Log.Info($"Reciept was sucssecfully sended!");
                }

            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"Get exception in {nameof(OnOrderClosed)}:\n{e}");
            }
        }
        /// <summary>
        /// Acts only when a scan is stored for the order: it parses the scan as QRCode JSON and
        /// puts its email on the cheque.
        /// </summary>
        private void OnNavigatingToPaymentScreen(IOrder order, IOperationService os, IViewManager vm, INavigatingToPaymentScreenOperationContext context)
        {

            try
            {
                PluginContext.Log.Info("StartTimer OnNavigatingToPaymentScreen");
                if (!AppHandler.QRCode.TryGetValue(order.Id, out var qr))
                    return;

                var qrcode = JsonConvert.DeserializeObject<QRCode>(qr);

                // The popup's yes/no answer is passed as the first ChequeAdditionalInfo argument;
                // the email comes from the scan and the last argument is empty.
                var res = vm.ShowYesNoPopup("Печать.", "Нужно ли печатать чек?");

                // The stored scan is left in place here; SendPutRequest removes it when the order
                // closes.
                context.ChequeAdditionalInfo = new ChequeAdditionalInfo(res, null, qrcode.Email, string.Empty);

                PluginContext.Log.Info("email: " + context.ChequeAdditionalInfo.Email);

            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
            }
        }

        public void Dispose()
        {
            // Each item is disposed in its own try, so one failing disposal does not keep the rest
            // from running.
            foreach (var disposable in _subs)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception exc)
                {
                    PluginContext.Log.Error($"Got Error while disposing {disposable.GetType()}", exc);
                }
            }
        }
    }
    
    /// <summary>
    /// Shape the stored scan text must have once its markers are stripped: a JSON object with code
    /// and email.
    /// </summary>
    public class QRCode
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
