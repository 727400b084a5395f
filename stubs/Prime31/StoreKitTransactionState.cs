// Stand-in for Prime31's StoreKit plugin: StoreKitTransactionState (the state of an App Store transaction).
public enum StoreKitTransactionState
{
    Purchasing,
    Purchased,
    Failed,
    Restored,
    Deferred,
}
