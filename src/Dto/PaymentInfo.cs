/*
 * Records one payment item: its type is wrapped as a PaymentTypeInfo holding id and name, and its
 * sum is copied along with the two flags that say whether the payment was processed and fiscalized
 * externally.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Payments;

namespace LormeDor.ObveNix.Dto;

public class PaymentInfo
{
    public PaymentInfo(IPaymentItem payment)
    {
        PaymentType = new PaymentTypeInfo(payment.Type);
        Sum = payment.Sum;
        IsFiscalizedExternally = payment.IsFiscalizedExternally;
        IsProcessedExternally = payment.IsProcessedExternally;
    }

    [JsonProperty("paymentType")] public PaymentTypeInfo PaymentType { get; set; }

    [JsonProperty("sum")] public decimal Sum { get; set; }

    [JsonProperty("isProcessedExternally")]
    public bool IsProcessedExternally { get; set; }

    [JsonProperty("isFiscalizedExternally")]
    public bool IsFiscalizedExternally { get; set; }
}
