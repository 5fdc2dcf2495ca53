/*
 * Maps either a guest client or a staff user to one JSON customer record with id, name, email and
 * phone. A client supplies its first email and never a phone; a user supplies its cell phone and
 * never an email.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Security;

namespace LormeDor.ObveNix.Dto
{
    /// <summary>
    /// Null properties are left out of the JSON, so a user record has no email key and a client
    /// record has no phone key.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class CustomerInfo
    {
        public CustomerInfo(IClient client)
        {
            this.Id = client.Id;
            this.Name = client.Name;
            // Yields "" rather than null when the client has no emails, so that record still
            // writes "email":"".
            this.Email = client.Emails == null || client.Emails.Count < 1 ? "" : client.Emails.First().Value;
            this.Phone = null;
        }
        public CustomerInfo(IUser user)
        {
            this.Id = user.Id;
            this.Name = user.Name;
            this.Email = null;
            this.Phone = user.CellPhone;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
