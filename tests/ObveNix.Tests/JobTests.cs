using System;
using System.IO;
using System.Linq;
using LormeDor.ObveNix.Properties;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Xunit;
using FrontStandIn = Front.Front;

// The tests share PluginContext, the plug-in's QR dictionary and the settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObveNix.Tests
{
    /// <summary>
    /// The remote API stand-in, kept for the whole run: every started plug-in posts its health check
    /// to it at a time of its own.
    /// </summary>
    public static class Remote
    {
        /// <summary>
        /// The path must stay /v1/, since the tests compare request paths such as /v1/scanner
        /// literally.
        /// </summary>
        public static readonly string Prefix = "http://127.0.0.1:5081/v1/";
        public static readonly ApiServer.ApiServer Server;

        /// <summary>
        /// Runs once, on the first use of any member of Remote; Start reads Prefix, so the listener
        /// is up before the first plug-in is created.
        /// </summary>
        static Remote()
        {
            Server = new ApiServer.ApiServer(Prefix);
        }

        /// <summary>
        /// The body of the next request to the path that holds the text, passing over others.
        /// </summary>
        public static string Next(string method, string path, string text)
        {
            // A taken request that does not match is dropped for good; the 10 s timeout restarts
            // with each take, so null comes only after 10 s with nothing new arriving.
            while (Server.Received.TryTake(out var request, 10000))
                if (request.Method == method && request.Path == path && request.Body.Contains(text))
                    return request.Body;
            return null;
        }

        /// <summary>
        /// Looks at the queued requests without taking them and without waiting, so it sees only
        /// what has arrived by the time it is called.
        /// </summary>
        public static bool Pending(string text) => Server.Received.Any(request => request.Body.Contains(text));
    }

    /// <summary>
    /// One test a job, through the front stand-in that loads the plug-in.
    /// </summary>
    public class JobTests
    {
        private const string Qr = "STARTQR{\"code\":\"C1\",\"email\":\"guest@example.com\"}ENDQR";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with an empty screen.
        /// </summary>
        private readonly StringWriter _screen = new StringWriter();

        /// <summary>
        /// answers holds one line per yes/no popup; once they run out, ShowYesNoPopup reads null
        /// and answers no.
        /// </summary>
        private FrontStandIn Start(string answers = "")
        {
            // Set before the front is built, because the front's constructor creates the plug-in.
            Settings.Default["ApiUrl"] = Remote.Prefix;
            return new FrontStandIn(new StringReader(answers), _screen);
        }

        /// <summary>
        /// OrderChanged is the front's Subject, so the cast succeeds and announces the already
        /// closed order as updated once more.
        /// </summary>
        private static void CloseAgain(FrontStandIn front, Guid orderId) =>
            ((IObserver<EntityChangedEventArgs<IOrder>>)front.OrderChanged).OnNext(
                new EntityChangedEventArgs<IOrder>(EntityEventType.Updated, front.TryGetOrderById(orderId)));

        [Fact]
        public void StartLogsAndSubscribes()
        {
            Start().Execute("scan x");
            Assert.Contains("ObveNix plugin started", _screen.ToString());
            Assert.Contains("scan handled: True", _screen.ToString());
        }

        [Fact]
        public void HealthCheckPostsTheRestaurant()
        {
            // Every front's restaurant has the same legal name and address, so a health check from
            // a plug-in started by an earlier test matches too.
            var restaurant = Start().GetHostRestaurant();
            var body = JObject.Parse(Remote.Next("POST", "/v1/iiko/receipt", "JurName"));
            Assert.Equal(restaurant.LegalName, (string)body["JurName"]);
            Assert.Equal(restaurant.Address, (string)body["DeliveryAddress"]);
        }

        [Fact]
        public void BarcodeScanKeepsTheLastQrWithoutMarkers()
        {
            var front = Start("y");
            front.Execute("scan STARTQR{\"code\":\"C0\",\"email\":\"old@example.com\"}ENDQR");
            // Only the second QR's e-mail is expected on the cheque, so a later scan replaces an
            // earlier one.
            front.Execute("scan " + Qr);
            front.Execute("pay");
            Assert.Contains("cheque: print True, email guest@example.com", _screen.ToString());
        }

        [Fact]
        public void CardTrack2IsKeptAsQr()
        {
            var front = Start("y");
            front.Execute("card " + Qr);
            front.Execute("pay");
            Assert.Contains("card handled: True", _screen.ToString());
            Assert.Contains("cheque: print True, email guest@example.com", _screen.ToString());
        }

        [Fact]
        public void PaymentScreenAsksToPrintAndSetsTheQrEmail()
        {
            var front = Start("n");
            front.Execute("scan " + Qr);
            front.Execute("pay");
            Assert.Contains("Нужно ли печатать чек?", _screen.ToString());
            Assert.Contains("cheque: print False, email guest@example.com", _screen.ToString());
        }

        [Fact]
        public void PaymentScreenWithoutJsonQrLeavesTheCheque()
        {
            // One answer for each pay: with no QR and then with text that is not JSON, both
            // cheques must stay unset and the parse error must reach the screen.
            var front = Start("y\ny");
            front.Execute("pay");
            front.Execute("scan STARTQRnot jsonENDQR");
            front.Execute("pay");
            Assert.Equal(2, _screen.ToString().Split('\n').Count(line => line.StartsWith("cheque: no additional info")));
            Assert.Contains("JsonReaderException", _screen.ToString());
        }

        [Fact]
        public void ClosingAnOrderWithQrPutsItsProductsOnce()
        {
            var front = Start();
            front.Execute("add Tea 120");
            front.Execute("add Cake 250 2");
            // Code C6 is used by no other test, so Next and Pending match only this test's
            // requests.
            front.Execute("scan " + Qr.Replace("C1", "C6"));
            front.Execute("close");
            var put = JObject.Parse(Remote.Next("PUT", "/v1/scanner", "C6"));
            Assert.Equal(new[] { "Tea", "Cake" }, put["items"].Select(item => (string)item["Name"]));
            Assert.Equal("C6", (string)put["qrcode"]);
            // The receipt POST gives the order's id; after it is closed again no second PUT may be
            // queued.
            CloseAgain(front, (Guid)JObject.Parse(Remote.Next("POST", "/v1/iiko/receipt", "\"order\""))["id"]);
            Assert.False(Remote.Pending("C6"));
        }

        [Fact]
        public void ClosingAnOrderPostsItsReceiptOnce()
        {
            var front = Start();
            // Each front numbers its orders from 1, and close pays 120 x 2 = 240 in cash.
            front.Execute("add Tea 120 2");
            front.Execute("close");
            var receipt = JObject.Parse(Remote.Next("POST", "/v1/iiko/receipt", "\"order\""));
            var id = (Guid)receipt["id"];
            Assert.Equal(1, (int)receipt["order"]["number"]);
            Assert.Equal(front.GetHostRestaurant().DepartmentId, (Guid)receipt["organizationId"]);
            Assert.Equal(front.GetHostTerminalsGroup().Id, (Guid)receipt["terminalGroupId"]);
            Assert.Equal(front.GetHostTerminal().Id, (Guid)receipt["posId"]);
            Assert.Equal("Tea", (string)receipt["order"]["items"][0]["product"]["name"]);
            Assert.Equal(2m, (decimal)receipt["order"]["items"][0]["amount"]);
            Assert.Equal(240m, (decimal)receipt["order"]["payments"][0]["sum"]);
            CloseAgain(front, id);
            Assert.False(Remote.Pending(id.ToString()));
        }

        [Fact]
        public void UnloadedPluginHandlesNothing()
        {
            var front = Start();
            front.Execute("add Tea 120");
            // quit disposes the plug-in, so the next scan must go unhandled and the close must
            // print nothing containing recipt.
            front.Execute("quit");
            front.Execute("scan " + Qr);
            front.Execute("close");
            Assert.Contains("scan handled: False", _screen.ToString());
            Assert.DoesNotContain("recipt", _screen.ToString());
        }
    }
}
