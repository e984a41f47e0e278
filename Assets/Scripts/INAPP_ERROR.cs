/// <summary>
/// Purchase error codes numbered 0 to 4; MAX equals 5, the count of real codes.
/// </summary>
public enum INAPP_ERROR
{
    SKErrorUnknown,
    SKErrorClientInvalid,
    SKErrorPaymentCancelled,
    SKErrorPaymentInvalid,
    SKErrorPaymentNotAllowed,
    MAX,
}
