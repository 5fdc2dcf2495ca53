/*
 * Runs the periodic health check. StartTimer reads the host restaurant's address and legal name
 * once and builds a CheckHealthRequest. It then starts a static timer that posts that request
 * through ApiClient.PostRequest, so ApiClient.Initialize must already have run. Disposing any
 * Helper instance stops the shared timer.
 */
using System;
using System.Threading;
using LormeDor.ObveNix.Dto;
using Newtonsoft.Json;
using Resto.Front.Api;

namespace LormeDor.ObveNix
{
    public class Helper : IDisposable
    {
        private static Timer _timer;

        public static void StartTimer()
        {
            try
            {
                
                // With no host restaurant the null-conditional gives null fields, and the check is
                // still sent with nulls.
                var deliveryAddress = PluginContext.Operations.GetHostRestaurant()?.Address;
                var jurName = PluginContext.Operations.GetHostRestaurant()?.LegalName;

                var request = new CheckHealthRequest()
                {
                    DeliveryAddress = deliveryAddress,
                    JurName = jurName
                };
                PluginContext.Log.Info($"Trying to start timer with interval " +
                                       $"{Properties.Settings.Default.CheckHealthInterval} for send health check {JsonConvert.SerializeObject(request)}");
                // Due time 0 fires the first post at once on a thread-pool thread; the period
                // comes from settings in milliseconds. The captured request is fixed, so later
                // address changes are not picked up.
                _timer = new Timer(state => ApiClient.PostRequest(request), null, 
                    0, 
                    Properties.Settings.Default.CheckHealthInterval);
                PluginContext.Log.Info($"Timer was started!");
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"Get exception in {nameof(StartTimer)}:\n{ex}");
                throw;
            }
        }
        public void Dispose()
        {
            // Stops the static timer, so no more health checks are posted after disposal.
            _timer.Dispose();
        }
    }
}
