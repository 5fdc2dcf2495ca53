/*
 * Copies a payment type's id and name so that payments serialize with a small type reference.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Payments;

namespace LormeDor.ObveNix.Dto;

public class PaymentTypeInfo
{
    public PaymentTypeInfo(IPaymentType paymentType)
    {
        Id = paymentType.Id;
        Name = paymentType.Name;
    }

    [JsonProperty("id")] public Guid Id { get; set; }

    [JsonProperty("name")] public string Name { get; set; }
}
