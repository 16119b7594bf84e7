namespace MidaTo.Tests
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using MidaTo.Shared.Internals;
    using MidaTo.Shared.Models.DTO;
    using MidaTo.Shared.Models.Goods;
    using MidaTo.Shared.Models.Goods.Consumption;
    using MidaTo.Shared.Models.Projects;
    using MidaTo.Shared.Services;
    using MidaTo.Shared.ViewModels;
    using Xunit;

    /// <summary>
    /// The offline queue: what OfflineDataManager writes to the app's SQLite database while the
    /// app is offline, and what it reads back for the overview screens.
    /// </summary>
    [Collection("Device")]
    public class OfflineQueueTests
    {
        private readonly OfflineDataManager offline;

        public OfflineQueueTests()
        {
            TestDevice.Prepare();
            offline = new OfflineDataManager();
        }

        internal static GoodsItem Goods(int id, string name, double amount)
        {
            return new GoodsItem { Id = id, Name = name, Amount = amount, Category = new GoodsCategory { Id = 1, Name = "Masses" } };
        }

        internal static GoodsTransportation Transport()
        {
            return new GoodsTransportation
            {
                Date = DateTime.Today,
                Project = new ProjectInner { Id = 7, Name = "Bridge" },
                Product = Goods(4, "Gravel", 10),
                Amount = 10,
                AmountTrailer = 5,
            };
        }

        [Fact]
        public async Task ATransportSavedOfflineIsQueuedAndReadBackUntilDeleted()
        {
            var saved = await offline.SaveGoodsRegistrationAsync(Transport());

            int id = Assert.Single(saved.Items).Id;
            RegistrationItemDTOBase row = ViewModelBase.DBService.GetRegistrationItemsById(id);
            Assert.Equal(RegistrationItemTypeDescriptor.GoodsTransportation, row.TypeDescriptor);

            var read = await offline.GetTransportationsAsync(0, 100);
            GoodsTransportation back = Assert.Single(read.Items, x => x.Id == id);
            Assert.True(back.Offline);
            Assert.Equal(7, back.ProjectInner.Id);
            Assert.Equal(15, back.Amount); // the trailer's load is added
            Assert.Equal(DateTime.Today.AddHours(row.CreationTime.Hour).AddMinutes(row.CreationTime.Minute), back.Date);

            await offline.DeleteTransportationByIdAsync(id);

            Assert.Null(ViewModelBase.DBService.GetRegistrationItemsById(id));
        }

        [Fact]
        public async Task AConsumptionOfSeveralGoodsIsQueuedAsOneRowPerGoods()
        {
            var consumption = new GoodsConsumption { Date = DateTime.Today, Project = new ProjectInner { Id = 7, Name = "Bridge" } };
            consumption.Commodity.Add(Goods(4, "Gravel", 2));
            consumption.Commodity.Add(Goods(5, "Sand", 3));
            consumption.BackupGoods();

            var saved = await offline.SaveGoodsRegistrationAsync(consumption);

            int[] ids = saved.Items.Select(x => x.Id).ToArray();
            Assert.Equal(2, ids.Distinct().Count());
            var read = await offline.GetConsumptionsAsync(0, 100);
            var rows = read.Items.Where(x => ids.Contains(x.Id)).OrderBy(x => x.Id).ToList();
            Assert.Equal(new[] { 2d, 3d }, rows.Select(x => x.Amount));
            Assert.Equal(new[] { "Gravel", "Sand" }, rows.Select(x => Assert.Single(x.Commodity).Name));
        }

        /// <summary>
        /// The database's writers take its locker before the connection: a row written while another thread holds the
        /// locker (and waits for the connection) is not held up by its row hook (the freeze after a log-in from the server picker, a change of company or a super-user's switch).
        /// </summary>
        [Fact]
        public void AWriteIsNotHeldUpByAThreadHoldingTheDatabasesLocker()
        {
            var locker = typeof(DBServiceBase).GetField("locker", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            lock (locker)
            {
                var write = Task.Run(() => ViewModelBase.DBService.SaveSignatureDTO(new SignatureDTO()));
                Assert.True(write.Wait(TimeSpan.FromSeconds(5)));
                ViewModelBase.DBService.DeleteSignatureDTOById(write.Result);
            }
        }
    }
}
