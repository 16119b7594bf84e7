namespace MidaTo.Tests
{
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using MidaTo.Shared;
    using MidaTo.Shared.Internals;
    using MidaTo.Shared.Models.DTO;
    using MidaTo.Shared.ViewModels;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// Going back online: SyncViewModel sends what was queued offline through the online data
    /// manager, removes what the server took, and keeps what it refused for a retry.
    /// </summary>
    [Collection("Device")]
    public class SyncTests
    {
        public SyncTests()
        {
            TestDevice.Prepare();
            ViewModelBase.DBService.ClearTable<RegistrationItemDTOBase>();
            ViewModelBase.DBService.ClearTable<FormRegistrationItemDTO>();
            ViewModelBase.DBService.ClearTable<StatusDTO>();
        }

        [Theory]
        [InlineData(500, 200, HttpStatusCode.MultipleChoices, 1)] // refused: kept, a retry is offered
        [InlineData(200, 503, HttpStatusCode.GatewayTimeout, 0)]   // taken, but the connection check fails: stays offline
        public async Task AQueuedTransportIsSentAndRemovedOnlyWhenTheServerTakesIt(int saveStatus, int connectionStatus, HttpStatusCode expected, int rowsLeft)
        {
            await new OfflineDataManager().SaveGoodsRegistrationAsync(OfflineQueueTests.Transport());
            using var server = new TestServer((method, path) => path == "/Transportations"
                ? (saveStatus, saveStatus == 200 ? "{\"Id\":1000,\"Result\":[{\"Id\":55}]}" : "{\"Message\":\"Refused\"}")
                : (connectionStatus, string.Empty));
            Settings.Instance.MainUrl = server.Url;
            var sync = SyncViewModel.Instance;

            await sync.GetInitializeAsync();
            var result = await sync.StartSyncing();

            Assert.Equal(expected, result.StatusCode);
            Assert.Equal(rowsLeft, ViewModelBase.DBService.GetAllRegistrationItems().Count());
            var sent = JObject.Parse(Assert.Single(server.Requests, r => r.Path == "/Transportations").Body);
            Assert.Equal(0, (int)sent["Id"]);
            Assert.True((bool)sent["Offline"]);
            Assert.Equal(7, (int)sent["Project"]);
        }
    }
}
