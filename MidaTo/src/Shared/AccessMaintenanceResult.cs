/*
 * Callback types that receive the BaseResult of loading transactions or a depot balance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared
{
    public delegate void OnTransactionsLoaded(BaseResult result);
    public delegate void OnDepotBalanceLoaded(BaseResult result);
}
