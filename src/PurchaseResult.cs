/// <summary>
/// The result GARDETRAInAppPurchaser hands its callers: Success, or the store's failure reason.
/// </summary>
public enum PurchaseResult
{
    Success,
    Unknown,
    PurchasingUnavailable,
    ExistingPurchasePending,
    ProductUnavailable,
    SignatureInvalid,
    UserCancelled,
    PaymentDeclined,
    DuplicateTransaction,
}
