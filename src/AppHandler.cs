/*
 * Records the latest scanned QR text for each order in a static dictionary keyed by order id. Card
 * swipes (their Track2 text) and barcode scans go through the same steps: any earlier value for
 * the order is dropped, the STARTQR and ENDQR markers are stripped, and the rest is stored.
 * ApiClient.SendPutRequest and the payment-screen handler later read the entry as QRCode JSON.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.UI;

namespace LormeDor.ObveNix
{
    public class AppHandler : IDisposable
    {
        /// <summary>
        /// Static and shared by both scan handlers and the two readers; entries are removed only by
        /// a rescan or by SendPutRequest once the order is closed.
        /// </summary>
        public static Dictionary<Guid, string> QRCode = new Dictionary<Guid, string>();

        internal bool OnCardScanned((CardInputDialogResult, IOrder, IOperationService, IViewManager) arg)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key, so the old value is removed first; the
                // last scan for an order wins.
                if (QRCode.TryGetValue(arg.Item2.Id, out var _))
                {
                    QRCode.Remove(arg.Item2.Id);
                }
                
                PluginContext.Log.Info("QR scanned: " + arg.Item1.Track2);
                // Replace strips every occurrence of each marker, not only at the ends:
                // "STARTQRabcENDQR" becomes "abc".
                var removedStartQr = arg.Item1.Track2.Replace("STARTQR", "");
                var qrcode = removedStartQr.Replace("ENDQR", "");
                QRCode.Add(arg.Item2.Id, qrcode);
                // True once stored; any exception, for example a null Track2, is logged and yields
                // false.
                return true;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
                return false;
            }
        }

        /// <summary>
        /// Same steps as OnCardScanned, but the scanned text comes straight from the barcode
        /// string.
        /// </summary>
        internal bool OnBarcodeScanned((string, IOrder, IOperationService, IViewManager) arg)
        {
            try
            {
                if (QRCode.TryGetValue(arg.Item2.Id, out var _))
                {
                    QRCode.Remove(arg.Item2.Id);
                }
                
                PluginContext.Log.Info("QR scanned: " + arg.Item1);
                var removedStartQr = arg.Item1.Replace("STARTQR", "");
                var qrcode = removedStartQr.Replace("ENDQR", "");
                QRCode.Add(arg.Item2.Id, qrcode);
                return true;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
                return false;
            }
        }
        public void Dispose()
        {
        }
    }
}
