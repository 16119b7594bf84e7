/*
 * Change callbacks with no parameters, plus one that reports a loading flag.
 */
namespace MidaTo.Shared
{
    public delegate void OnLoadingStateChanged(bool loading);
    public delegate void OnStoreLocationChanged();
    public delegate void OnTransactionsFilterChanged();
}
