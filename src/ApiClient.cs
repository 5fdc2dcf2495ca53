/*
 * Sends plugin data to the remote API over two paths. PostRequest turns any object into indented
 * JSON and posts it to the receipt address through the shared HttpClient, which Initialize must
 * create first. It carries both closed-order receipts and the periodic health check.
 * SendPutRequest reacts to order-change notifications: once an order is closed and a scanned value
 * is stored for it in AppHandler.QRCode, it removes that entry and gathers the catalog products
 * behind the order's lines. It then PUTs those products with the scanned code to the scanner
 * address using HttpWebRequest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using LormeDor.ObveNix.Dto;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.ObveNix
{
    public class ApiClient
    {
        /// <summary>
        /// Shared by every PostRequest call and null until Initialize runs; calling PostRequest
        /// earlier ends in the generic catch, which logs and rethrows.
        /// </summary>
        private static HttpClient _httpClient;

        public static void Initialize()
        {
            // ServicePointManager settings are process-wide, so these also govern the
            // HttpWebRequest used by SendPutRequest.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var httpClientHandler = new HttpClientHandler();

            _httpClient = new HttpClient(httpClientHandler);
            // A server slower than one minute makes PostAsync fail with a cancellation exception,
            // which reaches the generic catch below.
            _httpClient.Timeout = TimeSpan.FromMinutes(1);
        }
        /// <summary>
        /// Returns false only for 404 and true for every other status, including 500, because any
        /// other status is only logged. Exceptions are logged and rethrown, so callers must catch
        /// them.
        /// </summary>
        public static bool PostRequest<T>(T objectToSend)
        {
            try
            {
                var order = JsonConvert.SerializeObject(objectToSend, Formatting.Indented);
                PluginContext.Log.Info($"Try sending POST request, with body:\n{order}");
                var httpContent = new StringContent(order, Encoding.UTF8, "application/json");


                var uri = Properties.Settings.Default.ApiUrl + "iiko/receipt";
                // Blocks the calling thread until the reply arrives; GetAwaiter().GetResult()
                // rethrows the inner exception instead of wrapping it in an AggregateException.
                var response = _httpClient.PostAsync(new Uri(uri), httpContent).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    PluginContext.Log.Info($"Get {HttpStatusCode.NotFound} from server, object was saved in cache");
                    return false;
                }

                var responseResult = response.Content.ReadAsStringAsync().Result;
                PluginContext.Log.Info($"Getting response=> status code {response.StatusCode}, with body:\n{responseResult}");
                return true;
            }
            catch (AggregateException aggregateException)
            {
                // The three handlers differ only in their log label; each uses a bare throw so the
                // caller sees the original exception and stack trace.
                PluginContext.Log.Error($"[{nameof(PostRequest)}] Get AggregateException:\n{aggregateException}");
                throw;
            }
            catch (HttpRequestException httpRequestException)
            {
                PluginContext.Log.Error($"[{nameof(PostRequest)}] Get HttpRequestException:\n{httpRequestException}");
                throw;
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error($"[{nameof(PostRequest)}] Get Exception:\n{exception}");
                throw;
            }
        }
        /// <summary>
        /// Subscribed to every order change and never throws: WebExceptions log the server reply
        /// when there is one, and any other failure becomes a warning.
        /// </summary>
        internal static void SendPutRequest(EntityChangedEventArgs<IOrder> entityOrder)
        {
            try
            {
                // Orders in any other status leave their stored value untouched for a later event.
                if (entityOrder.Entity.Status != OrderStatus.Closed)
                    return;
                if (!AppHandler.QRCode.TryGetValue(entityOrder.Entity.Id, out var qr))
                    return;
                // The entry is removed before the request is built, so the PUT is attempted at
                // most once per scan; a later failure does not bring the entry back.
                AppHandler.QRCode.Remove(entityOrder.Entity.Id);
                // The stored scan text must be a JSON object with code and email; other text
                // throws here and ends in the warning catch, with the entry already gone.
                var qRCode = JsonConvert.DeserializeObject<QRCode>(qr);

                var items = new List<object>();

                // Items is filtered by runtime type, so product lines come first and root-level
                // modifier lines follow. Each line adds the full catalog product, not the line's
                // amount or price, and two lines of one product add two entries.
                foreach (var item in entityOrder.Entity.Items.OfType<IOrderProductItem>())
                {
                    var product = PluginContext.Operations.GetProductById(item.Product.Id);

                    items.Add(product);
                }

                foreach (var item in entityOrder.Entity.Items.OfType<IOrderModifierItem>())
                {
                    var product = PluginContext.Operations.GetProductById(item.Product.Id);

                    items.Add(product);
                }

                // Serializes as {"items":[...],"qrcode":"..."}, using the code field from the
                // parsed scan.
                var body = new
                {
                    items,
                    qrcode = qRCode.Code
                };

                // Set again here because this path does not go through Initialize.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var uri = Properties.Settings.Default.ApiUrl + "scanner";
                var request = (HttpWebRequest) WebRequest.Create(uri);

                PluginContext.Log.Info("-----PUT REQUEST----");
                PluginContext.Log.Info($"Uri: {uri} ");
                request.Method = "PUT";

                PluginContext.Log.Info("--------HEADERS------");
                // Runs before ContentType and the charset header are set, so the log shows only
                // headers present at this point.
                foreach (var header in request.Headers.AllKeys)
                {
                    PluginContext.Log.Info($"{header}: {request.Headers.Get(header)}");
                }

                PluginContext.Log.Info("---------------------");
                request.ContentType = "application/json";
                // The "name:value" string is split at the colon, adding a header named charset
                // with value utf-8.
                request.Headers.Add($"charset:utf-8");

                var json = JsonConvert.SerializeObject(body);
                var data = Encoding.UTF8.GetBytes(json);

                PluginContext.Log.Info("---------BODY--------");
                PluginContext.Log.Info($"{json}");

                // The body must be written and the stream closed before GetResponse sends the
                // request.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                PluginContext.Log.Info("---------------------");
                // GetResponse throws WebException for error statuses, so reaching the next lines
                // means a success status and "OK" is logged.
                using var response = request.GetResponse();
                using var reader = new StreamReader(response.GetResponseStream());
                var responseString = reader.ReadToEnd();

                PluginContext.Log.Info("-------RESPONSE------");
                PluginContext.Log.Info("OK");
                PluginContext.Log.Info("---------------------");
            }
            catch (WebException webException)
            {
                PluginContext.Log.Error($"{webException.Message}");
                // Response is null when no reply arrived, such as a name lookup failure or a
                // timeout; then only the message is logged.
                if (webException.Response != null)
                {
                    using var response = webException.Response;
                    using var reader = new StreamReader(response.GetResponseStream());
                    var responseString = reader.ReadToEnd();
                    PluginContext.Log.Info("-------EX RESPONSE------");
                    PluginContext.Log.Info($"{responseString}");
                    PluginContext.Log.Info("---------------------");
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Warn($"{ex.Message}");
            }
        }
    }
}
