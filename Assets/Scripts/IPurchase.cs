/// <summary>
/// A store's purchase flow as DOFPurchaseManager drives it: Purchase(tier) starts it and one of
/// the two events tells how it ended.
/// </summary>
public interface IPurchase{
	event System.Action<string> PurchaseSuccessful;
	event System.Action PurchaseFailure;
	void Purchase(int tier);
}
