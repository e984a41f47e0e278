/// <summary>
/// Kinds of server request; values run 0 to 11 in declared order.
/// </summary>
public enum DOFRPCType{
	DestoryCard,
	Fortification,
	Auth,
	PhotonAuth,
	PurchaseItem,
	UnpackedCards,
	DuelData,
	UserInfo,
	ReportAndReceiveReward,
	WebviewProxy,
    PutUserWallet,
    RefundItem
}
