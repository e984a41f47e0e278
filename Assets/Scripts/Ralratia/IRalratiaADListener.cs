/*
 * Declares nineteen callbacks, each taking one string, for item queries and purchases, errors,
 * cancellations, gifts, loading dialogs, events and background music.
 */
namespace Ralratia{
public interface IRalratiaADListener{
    void onItemQueryComplete(string args);
    void onItemPurchaseComplete(string args);
    void onError(string args);
    void onDlgError(string args);
    void onDlgPurchaseCancel(string args);
    /// <summary>
    /// LGU- and KT-prefixed callbacks repeat the query, purchase, error and cancel pattern under
    /// their own names.
    /// </summary>
    void onLGUQueryComplete(string args);
    void onLGUPurchaseComplete(string args);
    void onLGUPurchaseError(string args);
    void onLGUPurchaseCancel(string args);
    void onPurchaseChange(string args);
    void onRequestPurchaseCallback(string args);
    void OnKTResultPurchase(string args);
    void OnKTError(string args);
    void onGetGiftFailed(string arg);
    void onGetGift(string arg);
    void RalratiaLiveShowLoadingDialog(string args);
    void RalratiaLiveHideLoadingDialog(string args);
    void RalratiaLiveOnEvent(string args);
    void BGMContinue(string arg);
}
}
