/*
 * Checks that setting the static ViewModelBase.AppState chooses the data manager and writes the
 * "AppState" setting, that the collection cache reads projects from the SQLite tables while
 * offline, and that the handbook's full-text search follows updates and table clears. AppState is
 * shared by every test in the "Device" collection, so each test that changes it sets it back to
 * Online in a finally block.
 */
namespace MidaTo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MidaTo.Shared;
    using MidaTo.Shared.Internals;
    using MidaTo.Shared.LocalCache;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.DTO;
    using MidaTo.Shared.Models.Projects;
    using MidaTo.Shared.ViewModels;
    using Xunit;

    /// <summary>
    /// The app's state picks the data manager: offline and overdue read and write SQLite, online
    /// and syncing go to the server; lookups then come from the tables the last prefill wrote, and
    /// the handbook's search from the index of its stored articles.
    /// </summary>
    [Collection("Device")]
    public class OfflineModeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the device is prepared again before every
        /// test.
        /// </summary>
        public OfflineModeTests()
        {
            TestDevice.Prepare();
            // A view model's first construction gives ViewModelBase its cache, as at start-up.
            _ = SyncViewModel.Instance;
        }

        [Theory]
        [InlineData(ApplicationState.Online, typeof(OnlineDataManager), 1)]
        [InlineData(ApplicationState.Offline, typeof(OfflineDataManager), 2)]
        [InlineData(ApplicationState.Overdue, typeof(OfflineDataManager), 3)]
        [InlineData(ApplicationState.Syncing, typeof(OnlineDataManager), 1)] // not stored: a restart resumes the last stable state
        public void TheAppStatePicksTheDataManagerAndIsRemembered(ApplicationState state, Type manager, int stored)
        {
            // Starting from Online writes 1 to the setting first, so for Syncing, which is not
            // written, the read value stays 1.
            ViewModelBase.AppState = ApplicationState.Online;
            try
            {
                ViewModelBase.AppState = state;

                Assert.IsType(manager, ViewModelBase.DataManager);
                // The -1 default shows up only if nothing was ever written; Offline reads 2 and
                // Overdue reads 3.
                Assert.Equal(stored, Settings.Instance.GetValue("AppState", -1));
            }
            finally
            {
                ViewModelBase.AppState = ApplicationState.Online;
            }
        }

        [Fact]
        public async Task OfflineTheCacheReadsProjectsFromTheTablesInTheirOrder()
        {
            // The ids are given out of order (9, then 3), so the assertions prove that the table
            // order is kept, with no sorting by id or by name.
            ViewModelBase.DBService.SetProjects(new[]
            {
                new Project { Id = 9, Name = "Tunnel" },
                new Project { Id = 3, Name = "Bridge" },
            });
            ViewModelBase.AppState = ApplicationState.Offline;
            try
            {
                var result = await CollectionCache.Instance.GetProjectsAsync();

                Assert.Equal(new[] { 9, 3 }, result.Projects.Select(p => p.Id));
                // The same call also fills the cache's Projects list.
                Assert.Equal(new[] { "Tunnel", "Bridge" }, CollectionCache.Instance.Projects.Select(p => p.Name));
            }
            finally
            {
                ViewModelBase.AppState = ApplicationState.Online;
            }
        }

        [Fact]
        public void AHandbookArticleUpdatedAndThenDeletedIsNoLongerFound()
        {
            var db = ViewModelBase.DBService;
            db.ClearTable<HandbookArticle>();
            db.SetItems(new List<HandbookArticle>
            {
                new HandbookArticle { Id = "2.1", Title = "Crane lifts", Content = "<p>Check the slings</p>" },
                new HandbookArticle { Id = "2.2", Title = "Lifting operations" },
            });
            // The row is changed through the connection itself; finding "hooks" shows that the
            // search index follows the new content.
            db.Connection.Update(new HandbookArticle { Id = "2.1", Title = "Crane lifts", Content = "<p>Check the hooks</p>" });

            Assert.Equal("2.1", Assert.Single(db.FullTextSearch<HandbookArticleFTS, HandbookArticle>("hooks")).Id);

            db.ClearTable<HandbookArticle>();

            // "Crane" matched the first article's title before the clear, so an empty result shows
            // that the index was emptied along with the table.
            Assert.Empty(db.FullTextSearch<HandbookArticleFTS, HandbookArticle>("crane"));
        }
    }
}
