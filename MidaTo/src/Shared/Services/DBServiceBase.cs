using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using SQLite;
using SQLitePCL;
using GoodsFlow = MidaTo.Shared.Models.GoodsFlow;
using GoodsItem = MidaTo.Shared.Models.Goods.GoodsItem;
using ImageDTO = MidaTo.Shared.Models.DTO.ImageDTO;
using SignatureDTO = MidaTo.Shared.Models.DTO.SignatureDTO;
using StatusDTO = MidaTo.Shared.Models.DTO.StatusDTO;

namespace MidaTo.Shared.Services
{
    /// <summary>
    /// Object for accessing mechanisms in SQLite
    /// </summary>
    public abstract class DBServiceBase
    {
        /// <summary>
        /// The lock object is static, so all instances of every derived class share it. C# locks
        /// are re-entrant, so a thread that holds it can enter another locked method without
        /// blocking. SetItems and FullTextSearch rely on this: they hold the locker while
        /// IndexNotedHandbookRows calls UpdateHandbookFTS, which locks again.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Rowids of handbook articles inserted or updated since the index was last brought up to date.
        /// </summary>
        private readonly HashSet<long> handbookRowsToIndex = new HashSet<long>();
        /// <summary>
        /// Matches one HTML tag: an opening or closing tag name, optional attributes whose values
        /// are double-quoted, single-quoted or bare, and an optional self-closing slash.
        /// UpdateHandbookFTS replaces every match with nothing, so "&lt;p class='a'&gt;Pump
        /// &lt;b&gt;oil&lt;/b&gt;&lt;/p&gt;" becomes "Pump oil" before it is lowercased to "pump
        /// oil".
        /// </summary>
        private const string HTML_STRIP_REGEX = @"</?\w+((\s+\w+(\s*=\s*(?:"".*?""|'.*?'|[^'"">\s]+))?)+\s*|\s*)/?>";

        protected abstract string DateTimeFormat { get; }
        /// <summary>
        /// Virtual, so a derived class can supply the connection. Every table, trigger, hook and
        /// query in this class goes through it. The base constructor already uses it through
        /// CreateDB, so an override has to return an open connection before the derived constructor
        /// body has run.
        /// </summary>
        public virtual SQLiteConnection Connection { get; set; }

        public DBServiceBase()
        {
            // Runs on every construction. Tables and triggers are created with IF NOT EXISTS, so
            // an existing database keeps its tables and rows and only gains what is missing. The
            // update hook is registered again on the connection each time.
            CreateDB();
        }

        /// <summary>
        /// Called to create the tables required for the database (but will not destroy existing tables or data).
        /// Create tables using `CreateTable`
        /// </summary>
        public void CreateDB()
        {
            // Each CreateTable call stands alone. CreateTable writes an SQLiteException to the
            // console and drops it, so a table that fails to create does not stop the ones after
            // it.
            CreateTable<LocationPoint>();
            CreateTable<TransactionLPoint>();
            CreateTable<UGCompletionSource>();
            CreateTable<WRGuideSource>();

            CreateTable<StatisticItem>();

            CreateTable<InstanceDTO>();
            CreateTable<ProjectDTO>();
            CreateTable<SubProjectDTO>();
            CreateTable<OrderDTO>();
            CreateTable<GoodsUnitDTO>();
            CreateTable<GoodsCategoryDTO>();
            CreateTable<GoodsItemDTO>();
            CreateTable<GoodsFlowDTO>();
            CreateTable<GoodsLocationDTO>();
            CreateTable<MachineCategoryDTO>();
            CreateTable<MachineDTO>();
            CreateTable<WorkHourTypeDTO>();
            CreateTable<LocationDTO>();
            CreateTable<BaseINamedDTO>();
            CreateTable<FormCategoryDTO>();
            CreateTable<FormDefinitionDTO>();
            CreateTable<RegistrationItemDTOBase>();
            CreateTable<FormRegistrationItemDTO>();
            CreateTable<ImageDTO>();
            CreateTable<SignatureDTO>();
            CreateTable<ShortcutDTO>();
            CreateTable<StatusDTO>();
            CreateTable<UserIndexDTO>();
            CreateTable<UserPermissionDTO>();
            CreateTable<GeofenceSettings>();

            // HandbookArticle holds the articles. The FTS4 table beside it gets its rows only from
            // UpdateHandbookFTS, and the triggers registered next are what remove them.
            CreateTable<HandbookArticle>();
            CreateTable<HandbookArticleFTS>(CreateFlags.FullTextSearch4);

            // Adds the two triggers that delete an article's index row, the one whose docid equals
            // the article's rowid, before that article is updated or deleted. After an update, the
            // hook and IndexNotedHandbookRows write the fresh index row.
            TrackVirtualTable<HandbookArticleFTS, HandbookArticle>();

            // Registers UpdateHook for every row change on this connection. The hook notes
            // HandbookArticle inserts and updates for the FTS table, so it has to be in place
            // before any handbook rows are written.
            raw.sqlite3_update_hook(Connection.Handle, UpdateHook, null);
        }

        /// <summary>
        /// Execute SQL queries to create tables for a new database.
        /// </summary>
        /// <typeparam name="T">Type to create a table for.</typeparam>
        public void CreateTable<T>(CreateFlags flags = CreateFlags.None)
        {
            // The locker is taken before the connection is used. This is the order the comment in
            // UpdateHook requires of every writer.
            lock (locker)
            {
                try
                {
                    // With FullTextSearch4, the sqlite-net attribute mapping is bypassed. The
                    // virtual table's columns are the names of all public properties of T, in
                    // reflection order and with no declared types. For example, a type with
                    // properties Id and Title gives "CREATE VIRTUAL TABLE IF NOT EXISTS T USING
                    // FTS4(Id,Title);".
                    if (flags.HasFlag(CreateFlags.FullTextSearch4))
                    {
                        var properties = typeof(T).GetProperties().Select(p => p.Name);
                        string select = string.Join(',', properties);
                        // ExecuteScalar is used here only to run the DDL statement, and its result
                        // is ignored.
                        Connection.CreateCommand(
                            "CREATE VIRTUAL TABLE IF NOT EXISTS " + typeof(T).Name +
                            $" USING FTS4({select});").ExecuteScalar<string>();
                    }
                    else
                    {
                        // Every other table is built by sqlite-net from T's mapped properties and
                        // attributes, with the given flags passed through.
                        Connection.CreateTable<T>(flags);
                    }
                }
                catch (SQLiteException e)
                {
                    // A failure is only printed, so the caller goes on as though the table
                    // existed.
                    System.Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// SQL queries to create triggers (for deleting or updating the main table)
        /// to keep in sync the virtual table  (used for search - in our case "FullTextSearch4")
        /// </summary>
        /// <typeparam name="TableFTS">The virtual table (named using the pattern: $"{TableName}FTS"), example: ImageDTOFTS</typeparam>
        /// <typeparam name="Table">The main table (the table the FTS is created from), example: ImageDTO</typeparam>
        private void TrackVirtualTable<TableFTS, Table>()
        {
            try
            {
                lock (locker)
                {
                    // Both names come from the type names, just as CreateTable names its tables
                    // after typeof(T).Name, so the triggers refer to the same tables.
                    string virtualTableName = typeof(TableFTS).Name;
                    string tableName = typeof(Table).Name;

                    // BEFORE UPDATE on the main table deletes the index row whose docid is the
                    // article's old rowid. The hook then notes the rowid, and
                    // IndexNotedHandbookRows writes the new text, so the index never holds both
                    // the old and the new version of an article.
                    string beforeUpdateQuery = $@"CREATE TRIGGER IF NOT EXISTS {virtualTableName}_before_update BEFORE UPDATE ON {tableName} BEGIN
                                    DELETE FROM {virtualTableName} WHERE docid=old.rowid; END;";

                    // BEFORE DELETE removes a deleted article's index row. The hook ignores
                    // deletes, so nothing adds that row back.
                    string beforeDeleteQuery = $@"CREATE TRIGGER IF NOT EXISTS {virtualTableName}_before_delete BEFORE DELETE ON {tableName} BEGIN
                                    DELETE FROM {virtualTableName} WHERE docid=old.rowid; END;";


                    // IF NOT EXISTS lets this run on every construction without failing on
                    // triggers that are already in place.
                    foreach (string trigger in new string[] { beforeUpdateQuery, beforeDeleteQuery })
                    {
                        Connection.CreateCommand(
                            string.Format(trigger, virtualTableName, tableName)).ExecuteScalar<string>();
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The hook that will execute on change of row or deletion
        /// </summary>
        /// <param name="user_data"></param>
        /// <param name="type">int code depending on the sql action</param>
        /// <param name="database"></param>
        /// <param name="table">table name</param>
        /// <param name="rowid"></param>
        private void UpdateHook(object user_data, int type, string database, string table, long rowid)
        {
            try
            {
                // No locker here: the hook runs while its writer holds the connection, and a writer under
                // the locker waits for the connection, so every writer takes the locker before the connection.
                switch (type)
                {
                    // Only inserts and updates are handled here. Any other action, including a
                    // delete, leaves the switch untouched, because the BEFORE DELETE trigger has
                    // already removed the article's index row.
                    case 18: //SQLiteAction.SQLITE_INSERT:
                    case 23: //SQLiteAction.SQLITE_UPDATE:
                        {
                            // The hook fires for writes to every table on the connection,
                            // including the index's own storage. Only the main HandbookArticle
                            // table passes this name check. The HashSet keeps one entry per rowid,
                            // so an article written twice before indexing is mirrored once.
                            if (table != null && table == "HandbookArticle")
                            {
                                // SQLite forbids using the connection while the statement that
                                // fired the hook runs, so the row is only noted here and is
                                // mirrored by IndexNotedHandbookRows after the write.
                                handbookRowsToIndex.Add(rowid);
                            }
                            break;
                        }
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// General method - valid for all tables.
        /// Inserts or replaces all records.
        /// </summary>
        /// <typeparam name="T">Table type</typeparam>
        /// <param name="items">collection of items to insert or replace</param>
        public void SetItems<T>(IList<T> items)
        {
            try
            {
                lock (locker)
                {
                    // In sqlite-net, the true argument of InsertAll runs all the inserts in one
                    // transaction. Each inserted HandbookArticle fires the hook, so its rowid is
                    // noted by the time InsertAll returns.
                    Connection.InsertAll(items, true);
                    // Mirrors the noted handbook rows while the locker is still held. The set
                    // holds rowids from this call and from any earlier handbook write that has not
                    // been mirrored yet, and for other item types it may simply be empty.
                    IndexNotedHandbookRows();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Create table with custom name 
        /// </summary>
        /// <param name="name">Custom table name</param>
        /// <param name="type">Table type name from models</param>
        public void CreateTableWithName(string name, string type)
        {
            try
            {
                lock (locker)
                {
                    // CREATE TABLE ... AS SELECT with a condition that is never true copies only
                    // the column layout of the table named by type into a new table called name,
                    // with no rows. Keys and constraints are not carried over. For example,
                    // ("PointsCopy", "LocationPoint") creates an empty PointsCopy with
                    // LocationPoint's columns.
                    string query = "CREATE TABLE IF NOT EXISTS " + name +
                                   " AS SELECT * FROM " + type + " WHERE 1=0";
                    Connection.CreateCommand(query).ExecuteNonQuery();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs any query and maps each result row to a new T by matching column names. Properties
        /// with no column in the result keep T's defaults. sqlite-net's ExecuteQuery reads every
        /// row into a list while the locker is held, so callers can enumerate the result after the
        /// lock is released.
        /// </summary>
        public IEnumerable<T> Select<T>(string statement) where T : new()
        {
            lock (locker)
            {
                return Connection.CreateCommand(statement).ExecuteQuery<T>();
            }
        }

        /// <summary>
        /// Executes a database
        /// </summary>
        /// <param name="statement"></param>
        public void Delete(string statement)
        {
            try
            {
                lock (locker)
                {
                    Connection.CreateCommand(statement).ExecuteNonQuery();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        #region Deprecated

        public void ClearTable<T>()
        {
            // Removes every row from the table named after T and keeps the table itself.
            Delete("DELETE FROM " + typeof(T).Name);
        }

        /// <summary>
        /// Gets information if the user accepted the information presented in the user guide 
        /// (Used for determining if the help messages have to be shown)
        /// </summary>
        /// <param name="userId">Unique user identifier</param>
        /// <returns>Returns information if user has seen the user guide</returns>
        public void GetUGState(ref string userId, out bool completed)
        {
            // completed starts false, so a user with no stored row is reported as not having
            // finished the guide.
            completed = false;

            // Single quotes in the id are doubled so the id stays one SQL string literal; for
            // example, a'b becomes 'a''b'.
            string selectQ = $"SELECT Id,Completed FROM UGCompletionSource where Id = '{userId?.Replace("'", "''")}'";
            var rows = Select<UGCompletionSource>(selectQ).ToList();
            // The first read for an unknown user creates that user's row with Completed 0.
            // SetUGState then finds the row and runs an UPDATE instead of inserting a second one.
            if (rows.Count == 0)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Id", userId);
                parameters.Add("Completed", 0);
                Insert("UGCompletionSource", parameters);
            }
            else
            {
                UGCompletionSource source = rows[0];
                // Convert.ToBoolean turns the stored value into the flag; for a numeric value,
                // anything non-zero means true.
                completed = Convert.ToBoolean(source.Completed);
            }
        }


        /// <summary>
        /// Gets information if the user accepted the information presented in the user guide 
        /// (Used for determining if the help messages have to be shown)
        /// </summary>
        /// <param name="userId">Unique user identifier</param>
        /// <returns>Returns information if user has seen the user guide</returns>
        public bool GetWRGuideState(string userId)
        {
            bool state = false;
            // Unlike the other settings reads, this one queries the table through LINQ without the
            // locker and does not create a row. A user with no row gets false.
            var source = Connection.Table<WRGuideSource>().FirstOrDefault(wr => wr.UserId == userId);
            if (source != null)
            {
                state = Convert.ToBoolean(source.State);
            }

            return state;
        }


        /// <summary>
        /// Gets current geofence enbled state for specific user
        /// </summary>
        /// <param name="userId">Unique user identifier</param>
        /// <param name="enabled">Determines if user has set geofence </param>
        public void GetUserGeofenceSettings(string userId, ref bool enabled)
        {
            // The value the caller passed in by ref is discarded; it ends as false unless a stored
            // row says otherwise.
            enabled = false;

            // Same lookup as in GetUGState: the id has its quotes doubled, and a missing row is
            // created with Enabled 0 so later writes can update it.
            string selectQ = $"SELECT Id,Enabled FROM GeofenceSettings where Id = '{userId?.Replace("'", "''")}'";
            var rows = Select<GeofenceSettings>(selectQ).ToList();
            if (rows.Count == 0)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Id", userId);
                parameters.Add("Enabled", 0);
                Insert("GeofenceSettings", parameters);
            }
            else
            {
                GeofenceSettings settings = rows[0];
                enabled = Convert.ToBoolean(settings.Enabled);
            }
        }

        public void GetUserIndex(ref string userId, out UserIndexDTO userIndex)
        {
            // userIndex stays null when no row has the id. When rows are found, only the first is
            // used.
            userIndex = null;

            string selectQ = $"SELECT * FROM UserIndexDTO where Id = '{userId?.Replace("'", "''")}'";
            var rows = Select<UserIndexDTO>(selectQ).ToList();
            if (rows.Count > 0)
            {
                userIndex = rows[0];
            }
        }

        public void SetUserIndex(ref UserIndexDTO userIndex)
        {
            // InsertOrReplace matches by primary key: a stored row with the same key is replaced,
            // and otherwise a new row is added.
            Connection.InsertOrReplace(userIndex);
        }

        #endregion

        #region ShowUserSetup.cs

        /// <summary>
        /// Set information if the user accepted the information presented in the user guide 
        /// (Used for determining if the help messages have to be shown)
        /// </summary>
        /// <param name="userId">Unique user identifier</param>
        /// <returns>Returns information if user has seen the user guide</returns>
        public void SetUGState(ref string userId, ref bool completed)
        {
            // Convert.ToInt32 stores the flag as 1 for true and 0 for false.
            int _completed = Convert.ToInt32(completed);

            string selectQ = $"SELECT Id,Completed FROM UGCompletionSource where Id = '{userId?.Replace("'", "''")}'";
            var rows = Select<UGCompletionSource>(selectQ).ToList();
            // The existing row decides between insert and update, so each user ends up with one
            // row whichever of GetUGState and SetUGState runs first.
            if (rows.Count == 0)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Id", userId);
                parameters.Add("Completed", _completed);
                Insert("UGCompletionSource", parameters);
            }
            else
            {
                // The UPDATE embeds the 1 or 0 directly and the id with its quotes doubled.
                // ExecuteScalar runs it, and its result is ignored.
                selectQ = $"UPDATE UGCompletionSource SET Completed = {_completed} where Id = '{userId?.Replace("'", "''")}'";
                Connection.CreateCommand(selectQ).ExecuteScalar<string>();
            }
        }

        #endregion

        #region WRGuide.cs
        public void SetWRGuide(WRGuideSource wrGuide)
        {
            try
            {
                lock (locker)
                {
                    // The stored row is looked up by UserId. sqlite-net's Update, however, writes
                    // by the primary key of wrGuide, so the row that changes is the one whose key
                    // equals wrGuide's.
                    var state = Connection.Table<WRGuideSource>()
                        .Where(g => g.UserId == wrGuide.UserId).FirstOrDefault();
                    if (state != null)
                    {
                        Connection.Update(wrGuide);
                    }
                    else
                    {
                        Connection.Insert(wrGuide);
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }
        #endregion

        /// <summary>
        /// Set information if the user wants active or not geofence
        /// </summary>
        /// <param name="userId">Unique user identifier</param>
        /// <param name="enabled">Determines if user wants to set geofence </param>
        public void SetUserGeofenceSettings(string userId, bool enabled)
        {
            // Same insert-or-update shape as SetUGState, storing the flag as 1 or 0 in Enabled.
            int _enabled = Convert.ToInt32(enabled);

            string selectQ = $"SELECT Id,Enabled FROM GeofenceSettings where Id = '{userId?.Replace("'", "''")}'";
            var rows = Select<GeofenceSettings>(selectQ).ToList();
            if (rows.Count == 0)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Id", userId);
                parameters.Add("Enabled", _enabled);
                Insert("GeofenceSettings", parameters);
            }
            else
            {
                selectQ = $"UPDATE GeofenceSettings SET Enabled = {_enabled} where Id = '{userId?.Replace("'", "''")}'";
                Connection.CreateCommand(selectQ).ExecuteScalar<string>();
            }
        }


        public void GetUsers()
        {

        }

        /// <summary>
        /// Inserts records in a table.
        /// </summary>
        public void InsertOrReplaceAll(IEnumerable collection, string tableName)
        {
            // Each item is written by its own Insert call, which takes the locker and runs one
            // statement. No transaction wraps the loop, so rows inserted before a failure stay
            // stored.
            foreach (var item in collection)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Only a LocationPoint has fields copied into the column map. The seven keys are
                // used as column names, so they have to exist in tableName.
                if (item is LocationPoint)
                {
                    LocationPoint lp = item as LocationPoint;
                    parameters.Add("PositionDate", lp.PositionDate);
                    parameters.Add("Lat", lp.Lat);
                    parameters.Add("Lon", lp.Lon);
                    parameters.Add("Height", lp.Height);
                    parameters.Add("Accuracy", lp.Accuracy);
                    parameters.Add("Speed", lp.Speed);
                    parameters.Add("BatteryStatus", lp.BatteryStatus);
                }

                Insert(tableName, parameters);
            }
        }

        /// <summary>
        /// Adding instructions to database.
        /// </summary>
        /// <param name="tablename">Table name</param>
        /// <param name="fields">Fields for a record</param>
        public void Insert(string tablename, Dictionary<string, object> fields)
        {
            try
            {
                lock (locker)
                {
                    // Builds the statement from the dictionary keys. For example, {Id, Completed}
                    // on UGCompletionSource gives "INSERT INTO UGCompletionSource (Id,Completed)
                    // VALUES  (@Id,@Completed) ".
                    string query = "INSERT INTO " + tablename;
                    string fieldsList = " (";
                    string valuesList = " (";
                    foreach (KeyValuePair<string, Object> pair in fields)
                    {
                        fieldsList = fieldsList + pair.Key + ",";
                        valuesList = valuesList + "@" + pair.Key + ",";
                    }

                    // Substring removes the trailing comma left by the loop before each list is
                    // closed with a parenthesis.
                    fieldsList = fieldsList.Substring(0, fieldsList.Length - 1) + ") ";
                    valuesList = valuesList.Substring(0, valuesList.Length - 1) + ") ";

                    query = query + fieldsList + " VALUES " + valuesList;
                    var cmd = Connection.CreateCommand(query);
                    foreach (KeyValuePair<string, Object> pair in fields)
                    {
                        // Values are bound as parameters rather than spliced into the text, so
                        // quotes inside values need no escaping. Only the table and column names
                        // are concatenated into the SQL.
                        cmd.Bind("@" + pair.Key, pair.Value);
                    }

                    // Runs the insert; the scalar result is not used.
                    cmd.ExecuteScalar<string>();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Mirrors the handbook articles noted by UpdateHook into the FTS table, once the statement
        /// that wrote them has ended. The rows are read back as HandbookArticleFTS so they can be
        /// handed straight to UpdateHandbookFTS, which only acts on that subtype. Nothing is
        /// mirrored for a row that is already gone. Called under the locker.
        /// </summary>
        private void IndexNotedHandbookRows()
        {
            // Each noted rowid is read back from the main table with a bound parameter. If the row
            // was deleted in the meantime, the query returns nothing and that rowid is skipped.
            foreach (long rowid in handbookRowsToIndex)
            {
                // The HandbookArticle row is mapped onto HandbookArticleFTS, so it passes the
                // subtype check in UpdateHandbookFTS.
                var item = Connection.Query<HandbookArticleFTS>("SELECT * FROM " + typeof(HandbookArticle).Name + " WHERE rowid = ?", rowid);
                if (item.Count > 0)
                {
                    UpdateHandbookFTS(item[0], rowid);
                }
            }
            // The set is cleared only after the loop, so every noted row gets one indexing pass,
            // and rowids noted by later writes start a fresh set.
            handbookRowsToIndex.Clear();
        }

        /// <summary>
        /// Merges all data from handbook in one array of strings - optimized for search.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="rowid">The article's rowid, which its index row takes as docid</param>
        private void UpdateHandbookFTS(HandbookArticle item, long rowid)
        {
            try
            {
                lock (locker)
                {
                    // A plain HandbookArticle fails this check and is not indexed; only objects
                    // created as HandbookArticleFTS are written.
                    if (item != null &&
                        item is HandbookArticleFTS)
                    {
                        if (!string.IsNullOrEmpty(item.Content))
                        {
                            // Content is stripped of tags and lowercased on the object passed in,
                            // so it matches the lowercased terms FullTextSearch builds. Empty or
                            // null content is stored as it is.
                            item.Content = Regex.Replace(item.Content, HTML_STRIP_REGEX, string.Empty).ToLowerInvariant();
                        }

                        // The index row takes the article's rowid as its docid, the row that the
                        // triggers delete (docid=old.rowid) when the article is updated or deleted.
                        var row = item as HandbookArticleFTS;
                        // docid takes the article's rowid, so the triggers can find and delete
                        // this row later. The other seven values are the ones read back from the
                        // article.
                        Connection.Execute("INSERT INTO " + typeof(HandbookArticleFTS).Name +
                                           "(docid, Id, ParentId, ArticleOrder, Title, Content, Level, Cipher) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                                           rowid, row.Id, row.ParentId, row.ArticleOrder, row.Title, row.Content, row.Level, row.Cipher);
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets all the articles from the non Virtual (non FTS) table
        /// </summary>
        /// <param name="includeContent">Includes or not the content (for the optimized for search)</param>
        /// <returns></returns>
        public IEnumerable<HandbookArticle> GetHandbookArticles(bool includeContent = true)
        {
            // With includeContent false, only the outline columns are read, so Content and any
            // other unlisted property keep their defaults. Either way the rows come back in
            // ArticleOrder.
            string CONTENT = includeContent ? "*" : "Id, ParentId, Cipher, ArticleOrder, Level, Title";
            string query = "SELECT " + CONTENT + " FROM " +
                           typeof(HandbookArticle).Name + " ORDER BY ArticleOrder";

            return Select<HandbookArticle>(query);
        }

        public IEnumerable<HandbookArticle> GetHandbookArticles(string chapterId)
        {
            // Returns the chapter row itself plus its direct children (ParentId equal to
            // chapterId), not deeper descendants. The id has its quotes doubled in both places.
            string query = "SELECT * FROM " + typeof(HandbookArticle).Name + $" WHERE Id='{chapterId?.Replace("'", "''")}'\n" +
                $"                                    OR ParentId = '{chapterId?.Replace("'", "''")}' ORDER BY ArticleOrder";

            return Select<HandbookArticle>(query);
        }

        public IEnumerable<Table> FullTextSearch<TableFTS, Table>(
            string searchTerm,
            bool isContentSelected = false)
            where TableFTS : Table
        {
            try
            {
                lock (locker)
                {
                    // Pending handbook rows are indexed first, so articles written by any earlier
                    // call are searchable, including calls that never run IndexNotedHandbookRows
                    // themselves.
                    IndexNotedHandbookRows();

                    const string SELECT_COLUMN = "*";
                    // Without isContentSelected, only the outline columns are read, and the
                    // returned items have no Content.
                    string CONTENT = isContentSelected ? SELECT_COLUMN : "Id, ParentId, Cipher, ArticleOrder, Level, Title";

                    // The term is lowercased to match the stored content, and its single quotes
                    // are doubled because it is placed inside a single-quoted MATCH string.
                    searchTerm = Regex.Escape(searchTerm.ToLowerInvariant().Replace("'", "''"));
                    // For the term "Pump", the condition becomes MATCH '(Content: "pump*" OR
                    // Title: "pump*")'. The trailing star makes each side a prefix query, so
                    // "pumps" and "pumping" also match. Results are ordered by ArticleOrder, not
                    // by relevance.
                    string query = "SELECT " + CONTENT + " FROM " +
                                   typeof(TableFTS).Name +
                                   " WHERE " + typeof(TableFTS).Name + $"\n" +
                                   $"                                       MATCH \'(Content: \"{searchTerm}*\" OR Title: \"{searchTerm}*\")\' ORDER BY ArticleOrder";
                    // The FTS rows are mapped onto the base type Table. The rows are read while
                    // the locker is still held.
                    return Connection.CreateCommand(query).ExecuteQuery<Table>();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        #region LocationPoint

        public IEnumerable<LocationPoint> GetLocationPoints()
        {
            // Returns every stored point, in the order SQLite yields them.
            string query = "SELECT * FROM LocationPoint";

            return Select<LocationPoint>(query);
        }

        public void SetLocationPoints(IList<LocationPoint> locationPoints)
        {
            // A null or empty list returns before the locker or a transaction is taken.
            if (locationPoints == null || locationPoints.Count == 0)
            {
                return;
            }

            try
            {
                lock (locker)
                {
                    // The explicit transaction makes the whole list a single commit.
                    // InsertOrReplace lets a point whose primary key is already stored replace
                    // that row.
                    Connection.BeginTransaction();
                    foreach (LocationPoint lp in locationPoints)
                    {
                        Connection.InsertOrReplace(lp);
                    }

                    Connection.Commit();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes every row in LocationPoint.
        /// </summary>
        public void ClearLocationPoints()
        {
            // Removes every stored point and keeps the table.
            Delete("DELETE FROM LocationPoint");
        }

        #endregion

        #region Pulse*DTO

        /// <summary>
        /// Deletes redundant items from the database if the user decides to use offline mode.
        /// This stops the log file from putting the app in a hard loop when loading all
        /// unsent form instances.
        /// </summary>
        public void DeleteLeftOvers()
        {
            // Each Delete is a separate locked statement, so the five tables are emptied one after
            // another with no transaction around them.
            string query = $"DELETE FROM SignatureDTO";
            Delete(query);

            query = $"DELETE FROM ImageDTO";
            Delete(query);

            query = $"DELETE FROM RegistrationItemDTOBase";
            Delete(query);

            query = $"DELETE FROM FormRegistrationItemDTO";
            Delete(query);

            query = $"DELETE FROM StatusDTO";
            Delete(query);
        }
        #endregion

        #region TransactionLPoint

        public IEnumerable<TransactionLPoint> GetTransactionLPoints()
        {
            // Returns every stored transaction point with no ordering.
            string query = "SELECT * FROM TransactionLPoint";

            return Select<TransactionLPoint>(query);
        }

        public void SetTransactionLPoints(IList<TransactionLPoint> locationPoints)
        {
            // Same flow as SetLocationPoints: a null or empty list writes nothing, and otherwise
            // every point is inserted or replaced in one transaction.
            if (locationPoints == null || locationPoints.Count == 0)
            {
                return;
            }

            try
            {
                lock (locker)
                {
                    Connection.BeginTransaction();
                    foreach (TransactionLPoint lp in locationPoints)
                    {
                        Connection.InsertOrReplace(lp);
                    }

                    Connection.Commit();
                }
            }
            catch (SQLiteException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes every row in TransactionLPoint.
        /// </summary>
        public void ClearTransactionLPoints()
        {
            // Removes every stored transaction point.
            Delete("DELETE FROM TransactionLPoint");
        }

        #endregion

        #region StatisticItem

        public IEnumerable<StatisticItem> GetUsageStatistics()
        {
            // Returns every stored statistic with no ordering.
            string query = "SELECT * FROM StatisticItem";

            return Select<StatisticItem>(query);
        }

        /// <summary>
        /// Stores a statistic item.
        /// </summary>
        /// <param name="statisticItem">StatisticItem object</param>
        public void SetUsageStatistics(IList<StatisticItem> statisticItems)
        {
            for (int i = 0; i < statisticItems.Count; i++)
            {
                StatisticItem item = statisticItems[i];
                // Looks up the Id before each insert. An item whose Id is already stored is
                // skipped, and stored rows are never updated. A repeated Id inside the list is
                // skipped too, because its first copy was inserted before the lookup runs again.
                string selectQ = $"SELECT Id FROM StatisticItem where Id = '{item.Id}'";

                var rows = Select<StatisticItem>(selectQ).ToList();
                if (rows.Count == 0)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // The Id is stored as its string form; the other three fields are bound as
                    // they are.
                    parameters.Add("Id", item.Id.ToString());
                    parameters.Add("Date", item.Date);
                    parameters.Add("ItemId", item.ItemId);
                    parameters.Add("Type", item.Type);
                    Insert("StatisticItem", parameters);
                }
            }
        }

        /// <summary>
        /// Deletes every row in StatisticItem.
        /// </summary>
        public void ClearUsageStatistics()
        {
            // Removes every stored statistic.
            Delete("DELETE FROM StatisticItem");
        }

        #endregion

        #region Menu

        public List<Instance> GetMenuItems()
        {
            List<Instance> instances = new List<Instance>();
            // Builds a two-level menu from flat rows: rows with ParentId -1 become top-level
            // Instances, and the rest become SubInstances of the instance whose Id equals their
            // ParentId.
            TableQuery<InstanceDTO> instanceDTO = Connection.Table<InstanceDTO>();
            if (instanceDTO == null)
            {
                return instances;
            }

            // Groups are handled in ascending ParentId order, so the -1 group comes before groups
            // with larger parent ids. Whether a parent Instance exists when its children are
            // reached depends on this order.
            var group = instanceDTO.GroupBy(x => x.ParentId).OrderBy(x => x.Key);
            foreach (var item in group)
            {
                // In the -1 group, instance is null and every row becomes a top-level Instance.
                // For any other key, the parent is looked up among the instances built so far; if
                // none has that Id, instance is null again and those rows are added at the top
                // level.
                Instance instance = item.Key == -1 ? null : instances.FirstOrDefault(x => x.Id == item.Key);
                if (instance != null && instance.SubInstances == null)
                {
                    // The SubInstances list is created when the first child group for that
                    // instance is reached.
                    instance.SubInstances = new List<SubInstance>();
                }

                foreach (var inst in item)
                {
                    if (instance == null)
                    {
                        instances.Add(new Instance(inst));
                    }
                    else
                    {
                        instance.SubInstances.Add(new SubInstance(inst));
                    }
                }
            }

            for (int i = 0; i < instances.Count; i++)
            {
                // Sub-instances are sorted by Order, the index SetMenuItems gave each one within
                // its parent; lists with a single item are left as they are.
                if (instances[i].SubInstances != null && instances[i].SubInstances.Count > 1)
                {
                    instances[i].SubInstances.Sort((x, y) => x.Order.CompareTo(y.Order));
                }
            }

            return instances;
        }

        public void SetMenuItems(IEnumerable<Instance> menuItems)
        {
            // The whole table is emptied first, so afterwards it holds only the given menu.
            Connection.DeleteAll<InstanceDTO>();
            int index = 0;
            List<InstanceDTO> instances = new List<InstanceDTO>();
            foreach (var mi in menuItems)
            {
                // The index restarts at 0 for each top-level item, so it counts positions within
                // one parent. For A with subs x and y, the rows are A, x (parent A.Id, 0) and y
                // (parent A.Id, 1).
                index = 0;
                instances.Add(new InstanceDTO(mi));
                if (mi.SubInstances != null && mi.SubInstances.Count > 0)
                {
                    foreach (var subinstance in mi.SubInstances)
                    {
                        instances.Add(new InstanceDTO(subinstance, mi.Id, index++));
                    }
                }
            }

            // Distinct keeps the first of any rows that InstanceDTOComparer judges equal before
            // the list is written with InsertAll.
            instances = instances.Distinct(new InstanceDTOComparer()).ToList();
            Connection.InsertAll(instances);
        }

        #endregion

        #region Shortcuts

        /// <summary>
        /// Caches shorstcut items.
        /// </summary>
        public void SetShortCutItems(IEnumerable<Shortcut> shortcutItems)
        {
            // Replaces the whole shortcut cache: the table is emptied, then each item is written.
            // Under the locker, as the other writers.
            lock (locker)
            {
                Connection.DeleteAll<ShortcutDTO>();
                foreach (var si in shortcutItems)
                {
                    // InsertOrReplace matches by primary key, so two shortcuts with the same key
                    // leave one row, the one written later.
                    Connection.InsertOrReplace(new ShortcutDTO(si));
                }
            }
        }

        /// <summary>
        /// Gets all stored shortcut items.
        /// </summary>
        /// <returns>List of shortcuts or an empty list if none are stored</returns>
        public List<Shortcut> GetShortcutItems()
        {
            List<Shortcut> shortcuts = new List<Shortcut>();
            TableQuery<ShortcutDTO> shortcutDTO = Connection.Table<ShortcutDTO>();
            if (shortcutDTO == null)
            {
                return shortcuts;
            }

            // Shortcuts come back in the order the table yields them; no sort is applied.
            foreach (ShortcutDTO si in shortcutDTO)
            {
                shortcuts.Add(new Shortcut(si));
            }

            return shortcuts;
        }

        #endregion

        #region Order
        public void SetOrders(IEnumerable<Order> orders)
        {
            // While Settings.Instance.IsImpersonated is set, nothing is written and the stored
            // orders stay as they are. Every Set method for a cached collection below starts with
            // this same check.
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            // The stopwatch only feeds the timing line printed at the end.
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // All stored orders are removed before the new list is inserted, so any order missing
            // from the list is gone afterwards.
            Delete("DELETE FROM OrderDTO");

            List<OrderDTO> orderDTOs = new List<OrderDTO>();
            int index = 0;
            for (index = 0; index < orders.Count(); index++)
            {
                orderDTOs.Add(new OrderDTO(orders.ElementAt(index)));
                // SortIndex records each order's position in the input. For [A, B, C] the values
                // are 0, 1 and 2, and GetOrders sorts by them to restore the sequence.
                orderDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(orderDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            // Formats the elapsed time as hours:minutes:seconds.milliseconds; for example, 1
            // second and 234 ms prints as "00:00:01.234".
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillOrdersTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }
        public List<Order> GetOrders()
        {
            List<Order> projectItems = new List<Order>();
            TableQuery<OrderDTO> orderDTO = Connection.Table<OrderDTO>();
            if (orderDTO != null)
            {
                var sortedOrders = orderDTO.ToList();
                // Sorts by ascending SortIndex, restoring the order the list had when SetOrders
                // stored it.
                sortedOrders.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
                for (int i = 0; i < orderDTO.Count(); i++)
                {
                    projectItems.Add(new Order(sortedOrders.ElementAt(i)));
                }
            }

            return projectItems;
        }

        #endregion
        #region Projects

        public void SetProjects(IEnumerable<Project> projects)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Delete("DELETE FROM ProjectDTO");

            List<ProjectDTO> projectDTOs = new List<ProjectDTO>();
            int index = 0;
            for (index = 0; index < projects.Count(); index++)
            {
                projectDTOs.Add(new ProjectDTO(projects.ElementAt(index)));
                projectDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(projectDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillProjectsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }


        [Obsolete("UpdateProjects is deprecated, please use SetProjects instead.")]
        public void UpdateProjects(IEnumerable<Project> projects)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            List<ProjectDTO> oldProjects = Connection.Table<ProjectDTO>().ToList();
            // Compares the sets of ids. With stored ids {1, 2} and new ids {2, 3}, id 3 is
            // inserted, id 1 is deleted, and id 2 is checked for changes in the loop below.
            var newItems = projects.Select(x => x.Id).Except(oldProjects.Select(x => x.Id));
            var deleteItems = oldProjects.Select(x => x.Id).Except(projects.Select(x => x.Id));
            foreach (var id in newItems)
            {
                Connection.Insert(new ProjectDTO(projects.FirstOrDefault(x => x.Id == id)));
            }

            foreach (var id in deleteItems)
            {
                Delete($"DELETE FROM ProjectDTO WHERE Id = '{id}'");
            }

            for (int i = 0; i < oldProjects.Count(); i++)
            {
                var newProject = projects.FirstOrDefault(x => x.Id == oldProjects[i].Id);
                // Only a project whose stored row differs from the new one, as judged by
                // ProjectDTO.Equals, is rewritten. Update matches the row by primary key.
                if (newProject != null && !oldProjects[i].Equals(newProject))
                {
                    Connection.Update(new ProjectDTO(newProject));
                }
            }

            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!UpdateProjectsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public List<Project> GetProjects()
        {
            List<Project> projectItems = new List<Project>();
            TableQuery<ProjectDTO> projectDTO = Connection.Table<ProjectDTO>();
            if (projectDTO == null)
            {
                return projectItems;
            }

            var sortedProjects = projectDTO.ToList();
            // Restores the order SetProjects stored, using SortIndex as in GetOrders.
            sortedProjects.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < projectDTO.Count(); i++)
            {
                projectItems.Add(new Project(sortedProjects.ElementAt(i)));
            }

            return projectItems;
        }

        public Project GetProjectById(int Id)
        {
            Project project = null;
            // The id is an int, so it is embedded directly without quoting.
            string query = $"SELECT * FROM ProjectDTO WHERE Id=={Id}";
            var projectDTO = Select<ProjectDTO>(query);
            // This check only guards the list that Select returns, which exists even when no row
            // matches. For a missing Id, FirstOrDefault's null is what the Project constructor
            // receives.
            if (projectDTO != null)
            {
                project = new Project(projectDTO.FirstOrDefault());
            }

            return project;
        }

        #endregion

        #region Subprojects

        public List<SubProject> GetSubprojects()
        {
            List<SubProject> projectItems = new List<SubProject>();
            TableQuery<SubProjectDTO> subProjectDTO = Connection.Table<SubProjectDTO>();
            if (subProjectDTO == null)
            {
                return projectItems;
            }

            var sortedSubProjects = subProjectDTO.ToList();
            sortedSubProjects.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < subProjectDTO.Count(); i++)
            {
                projectItems.Add(new SubProject(sortedSubProjects.ElementAt(i)));
            }

            return projectItems;
        }

        public List<SubProject> GetSubprojectsForProjectId(int projectId)
        {
            List<SubProject> subProjects = new List<SubProject>();

            // Returns the project's subprojects in the order SQLite yields them, without sorting
            // by SortIndex.
            string query = $"SELECT * FROM SubProjectDTO WHERE ProjectId=={projectId}";
            var subProjectsDTO = Select<SubProjectDTO>(query);
            for (int i = 0; i < subProjectsDTO.Count(); i++)
            {
                subProjects.Add(new SubProject(subProjectsDTO.ElementAt(i)));
            }

            return subProjects;
        }

        public SubProject GetSubprojectById(int Id)
        {
            SubProject project = null;
            string query = $"SELECT * FROM SubProjectDTO WHERE Id=={Id}";
            var subProjectDTO = Select<SubProjectDTO>(query);
            // Unlike GetProjectById, this also checks the row count, so a missing Id returns null.
            if (subProjectDTO != null && subProjectDTO.Count() > 0)
            {
                project = new SubProject(subProjectDTO.FirstOrDefault());
            }

            return project;
        }

        public void SetSubprojects(IEnumerable<SubProject> subprojects)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Same replace-all flow as SetOrders: the table is emptied, then the list is inserted
            // with SortIndex equal to each position.
            Delete("DELETE FROM SubProjectDTO");

            List<SubProjectDTO> subProjectDTOs = new List<SubProjectDTO>();
            int index = 0;
            for (index = 0; index < subprojects.Count(); index++)
            {
                subProjectDTOs.Add(new SubProjectDTO(subprojects.ElementAt(index)));
                subProjectDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(subProjectDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillSubprojectsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region Goods

        public List<GoodsCategory> GetGoodsCategories()
        {
            List<GoodsCategory> categoryItems = new List<GoodsCategory>();
            TableQuery<GoodsCategoryDTO> categoriesDTO = Connection.Table<GoodsCategoryDTO>();
            if (categoriesDTO == null)
            {
                return categoryItems;
            }

            var sortedGoodsCategories = categoriesDTO.ToList();
            // Categories come back in the order SetGoodsCategories stored them.
            sortedGoodsCategories.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < categoriesDTO.Count(); i++)
            {
                categoryItems.Add(new GoodsCategory(sortedGoodsCategories.ElementAt(i)));
            }

            return categoryItems;
        }

        public GoodsCategory GetGoodsCategoryById(int id)
        {
            GoodsCategory category = null;
            // Looked up by integer id. GetGoods calls this once for every goods row.
            string query = $"SELECT * FROM GoodsCategoryDTO WHERE Id=={id}";

            var goodsDTO = Select<GoodsCategoryDTO>(query);
            if (goodsDTO != null)
            {
                category = new GoodsCategory(goodsDTO.FirstOrDefault());
            }

            return category;
        }

        public List<GoodsUnit> GetGoodsUnits()
        {
            List<GoodsUnit> unitItems = new List<GoodsUnit>();
            TableQuery<GoodsUnitDTO> unitsDTO = Connection.Table<GoodsUnitDTO>();
            if (unitsDTO == null)
            {
                return unitItems;
            }

            var sortedGoodsUnits = unitsDTO.ToList();
            sortedGoodsUnits.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < unitsDTO.Count(); i++)
            {
                unitItems.Add(new GoodsUnit(sortedGoodsUnits.ElementAt(i)));
            }

            return unitItems;
        }

        public void SetGoodsUnits(IEnumerable<GoodsUnit> units)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all units and stores each position as its SortIndex.
            Delete("DELETE FROM GoodsUnitDTO");

            List<GoodsUnitDTO> goodsUnitDTOs = new List<GoodsUnitDTO>();
            int index = 0;
            for (index = 0; index < units.Count(); index++)
            {
                goodsUnitDTOs.Add(new GoodsUnitDTO(units.ElementAt(index)));
                goodsUnitDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(goodsUnitDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillGoodsUnitTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public void SetGoodsCategories(IEnumerable<GoodsCategory> categories)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Delete("DELETE FROM GoodsCategoryDTO");

            List<GoodsCategoryDTO> goodsCategoryDTOs = new List<GoodsCategoryDTO>();
            int index = 0;
            for (index = 0; index < categories.Count(); index++)
            {
                goodsCategoryDTOs.Add(new GoodsCategoryDTO(categories.ElementAt(index)));
                goodsCategoryDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(goodsCategoryDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillGoodsCategoryTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public List<GoodsItem> GetGoods()
        {
            List<GoodsItem> categoryItems = new List<GoodsItem>();
            TableQuery<GoodsItemDTO> goodsDTO = Connection.Table<GoodsItemDTO>();
            if (goodsDTO == null)
            {
                return categoryItems;
            }

            for (int i = 0; i < goodsDTO.Count(); i++)
            {
                // Each goods row is paired with its category through GetGoodsCategoryById, which
                // runs one extra query per row.
                categoryItems.Add(new GoodsItem(goodsDTO.ElementAt(i), GetGoodsCategoryById(goodsDTO.ElementAt(i).CategoryId)));
            }

            // Sorting happens after the conversion, on the SortIndex of the built items.
            categoryItems.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);

            return categoryItems;
        }

        public void SetGoods(IEnumerable<GoodsItem> goods)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all goods and stores each position as its SortIndex, which GetGoods sorts
            // on.
            Delete("DELETE FROM GoodsItemDTO");

            List<GoodsItemDTO> goodsItemDTOs = new List<GoodsItemDTO>();
            int index = 0;
            for (index = 0; index < goods.Count(); index++)
            {
                goodsItemDTOs.Add(new GoodsItemDTO(goods.ElementAt(index)));
                goodsItemDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(goodsItemDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillGoodsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public List<GoodsFlow> GetGoodsFlows()
        {
            List<GoodsFlow> goodsFlows = new List<GoodsFlow>();
            TableQuery<GoodsFlowDTO> goodsFlowDTO = Connection.Table<GoodsFlowDTO>();
            if (goodsFlowDTO == null)
            {
                return goodsFlows;
            }

            var sortedGoodsFlows = goodsFlowDTO.ToList();
            // Flows come back in the order SetGoodsFlows stored them.
            sortedGoodsFlows.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < goodsFlowDTO.Count(); i++)
            {
                goodsFlows.Add(new GoodsFlow(sortedGoodsFlows.ElementAt(i)));
            }

            return goodsFlows;
        }

        public GoodsFlow GetGoodsFlowById(int id)
        {
            GoodsFlow goodsFlow = null;
            string query = $"SELECT * FROM GoodsFlowDTO WHERE Id=={id}";
            var goodsFlowDTO = Select<GoodsFlowDTO>(query);
            if (goodsFlowDTO != null)
            {
                goodsFlow = new GoodsFlow(goodsFlowDTO.FirstOrDefault());
            }

            return goodsFlow;
        }

        public void SetGoodsFlows(IEnumerable<GoodsFlow> flows)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all flows and stores each position as its SortIndex.
            Delete("DELETE FROM GoodsFlowDTO");

            List<GoodsFlowDTO> goodsFlowDTOs = new List<GoodsFlowDTO>();
            int index = 0;
            for (index = 0; index < flows.Count(); index++)
            {
                goodsFlowDTOs.Add(new GoodsFlowDTO(flows.ElementAt(index)));
                goodsFlowDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(goodsFlowDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillGoodsFlowsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public List<GoodsLocation> GetGoodsStorageLocations()
        {
            List<GoodsLocation> goodsLocations = new List<GoodsLocation>();
            TableQuery<GoodsLocationDTO> goodsLocationDTO = Connection.Table<GoodsLocationDTO>();
            if (goodsLocationDTO == null)
            {
                return goodsLocations;
            }

            var sortedLocations = goodsLocationDTO.ToList();
            // Storage locations come back in the order SetGoodsStorageLocations stored them.
            sortedLocations.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < goodsLocationDTO.Count(); i++)
            {
                goodsLocations.Add(new GoodsLocation(sortedLocations.ElementAt(i)));
            }

            return goodsLocations;
        }

        public GoodsLocation GetGoodsStorageLocationById(int id)
        {
            GoodsLocation goodsLocation = null;

            string query = $"SELECT * FROM GoodsLocationDTO WHERE Id=={id}";
            var goodsLocationDTO = Select<GoodsLocationDTO>(query);
            if (goodsLocationDTO != null)
            {
                goodsLocation = new GoodsLocation(goodsLocationDTO.FirstOrDefault());
            }

            return goodsLocation;
        }

        public void SetGoodsStorageLocations(IEnumerable<GoodsLocation> locations)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all storage locations and stores each position as its SortIndex.
            Delete("DELETE FROM GoodsLocationDTO");

            List<GoodsLocationDTO> goodsLocationDTOs = new List<GoodsLocationDTO>();
            int index = 0;
            for (index = 0; index < locations.Count(); index++)
            {
                goodsLocationDTOs.Add(new GoodsLocationDTO(locations.ElementAt(index)));
                goodsLocationDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(goodsLocationDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillGoodsStorageLocationsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region StatusDTO
        public List<MachineCategory> GetMachineCategories()
        {
            List<MachineCategory> categoryItems = new List<MachineCategory>();
            TableQuery<MachineCategoryDTO> machineCatDTO = Connection.Table<MachineCategoryDTO>();
            if (machineCatDTO == null)
            {
                return categoryItems;
            }

            var sortedMachineCategories = machineCatDTO.ToList();
            // Machine categories come back in the order SetMachineCategories stored them.
            sortedMachineCategories.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < machineCatDTO.Count(); i++)
            {
                categoryItems.Add(new MachineCategory(sortedMachineCategories.ElementAt(i)));
            }

            return categoryItems;
        }

        public void SaveStatusDTO(StatusDTO item)
        {
            // The explicit type maps the item as a StatusDTO row. OnlineId is then printed to the
            // console.
            Connection.Insert(item, typeof(StatusDTO));
            System.Console.WriteLine("----------------!!!!!!!!StatusDTO Added Item Id!!!!!!!!!!!!!------------- " + item.OnlineId);
        }

        public IEnumerable<StatusDTO> GetFails()
        {
            // Returns every stored StatusDTO row with no ordering.
            string query = $"SELECT * FROM StatusDTO";

            return Select<StatusDTO>(query);
        }

        public void DeleteStatusDTO()
        {
            string query = $"DELETE FROM StatusDTO";
            Delete(query);
        }

        public void DeleteStatusDTOById(int id)
        {
            // Deletes only the status row with that integer Id.
            string query = $"DELETE FROM StatusDTO WHERE Id=={id}";
            Delete(query);
        }

        #endregion

        #region Machines

        public void SetMachineCategories(IEnumerable<INamed> categories)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Delete("DELETE FROM MachineCategoryDTO");

            List<MachineCategoryDTO> machineCatDTOs = new List<MachineCategoryDTO>();
            int index = 0;
            for (index = 0; index < categories.Count(); index++)
            {
                // Each INamed is cast with as to MachineCategory before it is converted; the index
                // is then stored as SortIndex.
                machineCatDTOs.Add(new MachineCategoryDTO(categories.ElementAt(index) as MachineCategory));
                machineCatDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(machineCatDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillMachineCategoriesTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public List<Machine> GetMachines()
        {
            List<Machine> machineItems = new List<Machine>();
            TableQuery<MachineDTO> machinesDTO = Connection.Table<MachineDTO>();
            if (machinesDTO == null)
            {
                return machineItems;
            }

            var sortedMachines = machinesDTO.ToList();
            // Machines come back in the order SetMachines stored them.
            sortedMachines.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < machinesDTO.Count(); i++)
            {
                machineItems.Add(new Machine(sortedMachines.ElementAt(i)));
            }

            return machineItems;
        }

        public void SetMachines(IEnumerable<Machine> categories)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all machines and stores each position as its SortIndex.
            Delete("DELETE FROM MachineDTO");

            List<MachineDTO> machineDTOs = new List<MachineDTO>();
            int index = 0;
            for (index = 0; index < categories.Count(); index++)
            {
                machineDTOs.Add(new MachineDTO(categories.ElementAt(index)));
                machineDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(machineDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillMachinesTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region UserPermissionDTO
        public List<UserPermission> GetUserPermission()
        {
            var permissions = new List<UserPermission>();
            var userDTO = Connection.Table<UserPermissionDTO>();
            if (userDTO == null)
            {
                return permissions;
            }

            // Permissions come back in the order the table yields them; SetUserPermissions stores
            // no SortIndex.
            for (int i = 0; i < userDTO.Count(); i++)
            {
                permissions.Add(new UserPermission(userDTO.ElementAt(i)));
            }

            return permissions;
        }

        public void SetUserPermissions(IEnumerable<INamed> users)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Delete("DELETE FROM UserPermissionDTO");

            List<UserPermissionDTO> machineDTOs = new List<UserPermissionDTO>();
            int index = 0;
            for (index = 0; index < users.Count(); index++)
            {
                // Each INamed is cast with as to UserPermission. Unlike the other Set methods, no
                // SortIndex is assigned.
                machineDTOs.Add(new UserPermissionDTO(users.ElementAt(index) as UserPermission));
            }
            Connection.InsertAll(machineDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillUserPermissionsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region WorkHourType
        public List<WorkHourType> GetWorkHourTypes()
        {
            List<WorkHourType> hourItems = new List<WorkHourType>();
            TableQuery<WorkHourTypeDTO> workHourDTO = Connection.Table<WorkHourTypeDTO>();
            if (workHourDTO == null)
            {
                return hourItems;
            }

            var sortedHourItems = workHourDTO.ToList();
            // Work-hour types come back in the order SetWorkHourTypes stored them.
            sortedHourItems.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < workHourDTO.Count(); i++)
            {
                hourItems.Add(new WorkHourType(sortedHourItems.ElementAt(i)));
            }

            return hourItems;
        }

        public void SetWorkHourTypes(IEnumerable<INamed> list)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Replaces all work-hour types and stores each position as its SortIndex.
            Delete("DELETE FROM WorkHourTypeDTO");

            List<WorkHourTypeDTO> workHourDTOs = new List<WorkHourTypeDTO>();
            int index = 0;
            for (index = 0; index < list.Count(); index++)
            {
                workHourDTOs.Add(new WorkHourTypeDTO(list.ElementAt(index) as WorkHourType));
                workHourDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(workHourDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillWorkHourTypesTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region LocationDTO

        public List<Location> GetLocations(LocationType type)
        {
            List<Location> locationItems = new List<Location>();
            TableQuery<LocationDTO> locationDTO = Connection.Table<LocationDTO>();
            if (locationDTO == null)
            {
                return locationItems;
            }

            var sortedMachines = locationDTO.ToList();
            sortedMachines.Sort((x, y) => x.SortIndex <= y.SortIndex ? -1 : 1);
            for (int i = 0; i < locationDTO.Count(); i++)
            {
                locationItems.Add(new Location(sortedMachines.ElementAt(i)));
            }

            return locationItems;
        }

        public void SetLocations(IEnumerable<Location> locations, LocationType type)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Only rows of the given type are deleted, so each LocationType keeps its own set. The
            // type is compared as its integer value.
            Delete($"DELETE FROM LocationDTO WHERE Type = '{(int)type}'");

            List<LocationDTO> locationDTOs = new List<LocationDTO>();
            int index = 0;
            for (index = 0; index < locations.Count(); index++)
            {
                locationDTOs.Add(new LocationDTO(locations.ElementAt(index), type));
                // SortIndex counts from 0 within this type's list.
                locationDTOs[index].SortIndex = index;
            }
            Connection.InsertAll(locationDTOs);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillLocationsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        public int GetLocationsCountByType(LocationType type)
        {
            // Only the ID column is read, and the rows are counted in memory. HasType uses this
            // count.
            var locations = Select<LocationDTO>($"SELECT ID FROM LocationDTO WHERE Type = '{(int)type}'");
            return locations.Count();
        }

        #endregion  

        #region BaseINamedDTO

        public List<BaseINamed> GetBaseINamedItems(int type)
        {
            List<BaseINamed> baseItems = new List<BaseINamed>();
            // sqlite-net turns this Where into an SQL condition on Type, so only rows of that type
            // are read.
            TableQuery<BaseINamedDTO> baseDTO = Connection.Table<BaseINamedDTO>().Where(x => x.Type == type);
            if (baseDTO == null)
            {
                return baseItems;
            }

            for (int i = 0; i < baseDTO.Count(); i++)
            {
                baseItems.Add(new BaseINamed(baseDTO.ElementAt(i)));
            }

            return baseItems;
        }

        public void SetBaseINamedItems(IEnumerable<INamed> baseitems, int type)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Deletes only the rows of this type, so lists of other types stored in the same table
            // stay. No SortIndex is assigned, and GetBaseINamedItems returns table order.
            Delete($"DELETE FROM BaseINamedDTO where Type = '{type}'");

            List<BaseINamedDTO> baseINamedDTO = new List<BaseINamedDTO>();
            int index = 0;
            for (index = 0; index < baseitems.Count(); index++)
            {
                baseINamedDTO.Add(new BaseINamedDTO(baseitems.ElementAt(index), type));
            }
            Connection.InsertAll(baseINamedDTO);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine($"----------------!!!!!!!!FillBaseINamedTableByType{type}!!!!!!!!!!!!!------------- {elapsedTime}");
        }

        public int GetBaseINamedCountByType(int type)
        {
            var baseINamedItems = Select<BaseINamedDTO>($"SELECT ID FROM BaseINamedDTO WHERE Type = '{type}'");
            return baseINamedItems.Count();
        }

        #endregion

        #region FormCategoryDTO

        public List<FormCategory> GetFormCategories(int type)
        {
            List<FormCategory> formCategories = new List<FormCategory>();
            // Rebuilds one type's category tree from flat rows, where ParentId -1 marks a root and
            // any other value is the Id of the parent category.
            TableQuery<FormCategoryDTO> categoriesDTO = Connection.Table<FormCategoryDTO>().Where(x => x.Type == type);
            if (categoriesDTO == null)
            {
                return formCategories;
            }

            // Groups are handled in ascending ParentId order, so the roots in group -1 are placed
            // first. A row's parent has to be in the tree already when the row's group is reached.
            var groups = categoriesDTO.GroupBy(x => x.ParentId).OrderBy(x => x.Key);
            foreach (var group in groups)
            {
                foreach (var formCategory in group)
                {
                    if (formCategory.ParentId == -1)
                    {
                        formCategories.Add(new FormCategory(formCategory));
                    }
                    else
                    {
                        // FindParent searches the whole tree built so far. If no category with
                        // that Id has been placed yet, the row is left out of the result.
                        FormCategory parent = FindParent(formCategories, formCategory.ParentId);
                        if (parent != null)
                        {
                            // For the Project type, children are added to SubProjects; for every
                            // other type, they go to ChildFormCategories.
                            if (type == (int)RegistrationItemTypeDescriptor.Project)
                            {
                                parent.SubProjects.Add(new FormCategory(formCategory));
                            }
                            else
                            {
                                parent.ChildFormCategories.Add(new FormCategory(formCategory));
                            }
                        }
                    }
                }
            }

            return formCategories;
        }

        private FormCategory FindParent(List<FormCategory> list, int parentId)
        {
            // Searches depth-first through each category and then its ChildCollection, returning
            // the first category with a matching Id, or null if none has it.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Id == parentId)
                {
                    return list[i];
                }

                if (list[i].ChildCollection.Count > 0)
                {
                    FormCategory found = FindParent(list[i].ChildCollection, parentId);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        public void SetFormCategories(IEnumerable<FormCategory> categies, int type)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Deletes only this type's rows, so category trees of the other types stay stored.
            Delete($"DELETE FROM FormCategoryDTO where Type = '{type}'");

            int index = 0;
            List<FormCategoryDTO> formCategoryDTO = new List<FormCategoryDTO>();
            for (index = 0; index < categies.Count(); index++)
            {
                // Each top-level category is flattened with parent -1, which GetFormCategories
                // reads back as a root.
                DecomposeFormCategory(categies.ElementAt(index), formCategoryDTO, -1, type);
            }
            Connection.InsertAll(formCategoryDTO);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillFormCategoriesTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        private void DecomposeFormCategory(FormCategory category, List<FormCategoryDTO> list, int parentId, int type)
        {
            // Flattens the tree in pre-order, each category followed by its descendants. For A(1)
            // containing B(2), which contains C(3), the rows are (A, -1), (B, 1) and (C, 2).
            list.Add(new FormCategoryDTO(category, parentId, type));
            if (category.ChildCollection != null && category.ChildCollection.Count > 0)
            {
                for (int i = 0; i < category.ChildCollection.Count; i++)
                {
                    DecomposeFormCategory(category.ChildCollection[i], list, category.Id, type);
                }
            }
        }

        public int GetFormCategoryCountByType(int type)
        {
            // Counts this type's categories by reading only the ID column; HasType uses the
            // result.
            var categoryItems = Select<FormCategoryDTO>($"SELECT ID FROM FormCategoryDTO WHERE Type = '{type}'");
            return categoryItems.Count();
        }

        #endregion

        #region FormDefinitionDTO

        public List<FormDefinition> GetFormDefinitions()
        {
            List<FormDefinition> definitionItems = new List<FormDefinition>();
            TableQuery<FormDefinitionDTO> definitionDTO = Connection.Table<FormDefinitionDTO>();
            if (definitionDTO == null)
            {
                return definitionItems;
            }

            // Definitions come back in the order the table yields them, without sorting.
            for (int i = 0; i < definitionDTO.Count(); i++)
            {
                definitionItems.Add(new FormDefinition(definitionDTO.ElementAt(i)));
            }

            return definitionItems;
        }

        public FormDefinition GetFormDefinitionById(int id)
        {
            FormDefinition definition = null;
            string query = $"SELECT * FROM FormDefinitionDTO WHERE Id=={id}";

            var definitionDTO = Select<FormDefinitionDTO>(query);
            // Returns null when no definition has the Id.
            if (definitionDTO != null && definitionDTO.Count() > 0)
            {
                definition = new FormDefinition(definitionDTO.FirstOrDefault());
            }

            return definition;
        }

        public void SetFormDefinitions(IEnumerable<FormDefinition> definitions)
        {
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            List<FormDefinitionDTO> formCategoryDTO = new List<FormDefinitionDTO>();
            int index = 0;
            for (index = 0; index < definitions.Count(); index++)
            {
                // The DTOs are built before anything is deleted, so an exception during conversion
                // leaves the stored definitions untouched.
                formCategoryDTO.Add(new FormDefinitionDTO(definitions.ElementAt(index)));
            }

            Delete("DELETE FROM FormDefinitionDTO");
            Connection.InsertAll(formCategoryDTO);
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:00}";
            System.Console.WriteLine("----------------!!!!!!!!FillFormDefinitionsTable!!!!!!!!!!!!!------------- " + elapsedTime);
        }

        #endregion

        #region RegistrationItemDTOBase

        public RegistrationItemDTOBase GetRegistrationItemsById(int id)
        {
            string query = $"SELECT * FROM RegistrationItemDTOBase WHERE Id=={id}";

            var definitionDTO = Select<RegistrationItemDTOBase>(query);
            if (definitionDTO != null)
            {
                // Returns the first matching row, or null from FirstOrDefault when none matches.
                return definitionDTO.FirstOrDefault();
            }

            return null;
        }

        public IEnumerable<RegistrationItemDTOBase> GetRegistrationItemsByType(RegistrationItemTypeDescriptor type, int offset = -1, int limit = -1)
        {
            string query = $"SELECT * FROM RegistrationItemDTOBase WHERE TypeDescriptor=={(int)type}";
            // Paging applies only when both values are given. With limit 20 and offset 40, rows 41
            // to 60 are returned, in the order SQLite yields them, since there is no ORDER BY.
            if (limit != -1 && offset != -1)
            {
                query += $" LIMIT {limit} OFFSET {offset}";
            }

            return Select<RegistrationItemDTOBase>(query);
        }

        public int SaveRegistrationItem(RegistrationItemDTOBase item)
        {
            try
            {
                // An Id of 0 or less means a new row is inserted, otherwise the row with that Id
                // is replaced or created. A failed save returns 0, the id callers take for a row
                // that was not stored.
                if (item.Id <= 0)
                {
                    Connection.Insert(item, typeof(RegistrationItemDTOBase));
                }
                else
                {
                    Connection.InsertOrReplace(item, typeof(RegistrationItemDTOBase));
                }
            }
            catch (Exception)
            {
                return 0;
            }

            return item.Id;
        }

        public IEnumerable<RegistrationItemDTOBase> GetAllRegistrationItems()
        {
            return Select<RegistrationItemDTOBase>("SELECT * FROM RegistrationItemDTOBase");
        }

        public void DeleteRegistrationItem(int id)
        {
            string query = $"DELETE FROM RegistrationItemDTOBase WHERE Id=={id}";
            Delete(query);
        }

        #endregion

        #region FormRegistrationItemDTO

        /// <summary>
        /// Every stored form of the type, with no date, instance, category or paging filter.
        /// </summary>
        public IEnumerable<FormRegistrationItemDTO> GetFormRegistrationItemsByType(RegistrationItemTypeDescriptor type)
        {
            // Passing null dates and -1 for every id and paging argument turns each filter off.
            return GetFormRegistrationItemsByType(type, null, null, -1, -1, -1, -1);
        }

        public IEnumerable<FormRegistrationItemDTO> GetFormRegistrationItemsByType(RegistrationItemTypeDescriptor type, DateTime? startDate, DateTime? endDate, int offset, int limit, int moduleInstanceId, int categoryId, int moduleSubInstanceId = -1, string searchTerm = null)
        {
            string query = $"SELECT * FROM FormRegistrationItemDTO WHERE TypeDescriptor=={(int)type}";
            if (startDate != null && endDate != null)
            {
                // The end date is moved forward 23 hours 59 minutes, so an end date at midnight
                // covers that whole day up to 23:59. CreationTime is compared with DateTime ticks.
                endDate = endDate.Value.AddHours(23);
                endDate = endDate.Value.AddMinutes(59);
                query += $" AND CreationTime BETWEEN '{startDate.Value.Ticks}' AND '{endDate.Value.Ticks}'";
            }

            if (moduleInstanceId != -1)
            {
                // Each filter set to something other than -1 adds one more AND condition.
                query += $" AND ModuleInstanceId == {moduleInstanceId}";
            }

            if (moduleSubInstanceId != -1)
            {
                query += $" AND ModuleSubInstanceId == {moduleSubInstanceId}";
            }

            if (categoryId != -1)
            {
                query += $" AND FormDefinitionCategoryId == {categoryId}";
            }

            if (!string.IsNullOrEmpty(searchTerm))
            {
                // The subject has to match the term exactly, with quotes doubled; this is an
                // equality test, not a substring search.
                query += $" AND Subject == '{searchTerm.Replace("'", "''")}'";
            }

            // LIMIT and OFFSET are applied in SQL before any sorting, so the page is taken in
            // SQLite's row order.
            if (limit != -1 && offset != -1)
            {
                query += $" LIMIT {limit} OFFSET {offset}";
            }

            var result = Select<FormRegistrationItemDTO>(query);
            // Only the rows of the returned page are then sorted newest first by CreationTime, in
            // memory.
            return result.OrderByDescending(x => x.CreationTime);
        }

        public FormRegistrationItemDTO GetFormRegistrationItemsById(int id)
        {
            FormRegistrationItemDTO item = null;
            string query = $"SELECT * FROM FormRegistrationItemDTO WHERE Id=={id}";

            var definitionDTO = Select<FormRegistrationItemDTO>(query);
            if (definitionDTO != null)
            {
                item = definitionDTO.FirstOrDefault();
            }

            return item;
        }

        public int SaveFormRegistrationItem(FormRegistrationItemDTO item)
        {
            // A non-zero Id is first looked up. A stored row with that Id is updated, and
            // otherwise the item is inserted with its Id. An Id of 0 is always inserted.
            if (item.Id != 0)
            {
                string query = $"SELECT * FROM FormRegistrationItemDTO WHERE Id=={item.Id}";
                if (Select<FormRegistrationItemDTO>(query).Count() > 0)
                {
                    Connection.Update(item, typeof(FormRegistrationItemDTO));
                }
                else
                {
                    Connection.Insert(item, typeof(FormRegistrationItemDTO));
                }
            }
            else
            {
                Connection.Insert(item, typeof(FormRegistrationItemDTO));
            }

            // Returns the Id as it stands on the item after the write.
            return item.Id;
        }

        public IEnumerable<FormRegistrationItemDTO> GetAllFormsRegistrationItems()
        {
            return Select<FormRegistrationItemDTO>("SELECT * FROM FormRegistrationItemDTO");
        }

        public void DeleteFormRegistrationItem(int id)
        {
            string query = $"DELETE FROM FormRegistrationItemDTO WHERE Id=={id}";
            Delete(query);
        }

        #endregion

        #region ImageDTO

        public int SaveImageDTO(ImageDTO image)
        {
            Connection.Insert(image);
            // Returns the Id as it stands on the image after the insert.
            return image.Id;
        }

        public List<ImageDTO> GetImagesByPrimaryId(int id, int type = -1)
        {
            // Returns only images with no secondary reference. A type of -1 means any PictureType.
            string query = $"SELECT * FROM ImageDTO WHERE PrimaryRefDtoId=={id} AND SecondaryRefDtoId IS NULL";
            if (type != -1)
            {
                query += $" AND PictureType=={type}";
            }

            return Select<ImageDTO>(query).ToList();
        }

        public List<ImageDTO> GetImagesByPrimaryAndSecondaryId(int pId, int cId, int type = -1)
        {
            // Returns images attached to both records; a type of -1 again means any PictureType.
            string query = $"SELECT * FROM ImageDTO WHERE PrimaryRefDtoId=={pId} AND SecondaryRefDtoId=={cId}";
            if (type != -1)
            {
                query += $" AND PictureType=={type}";
            }

            return Select<ImageDTO>(query).ToList();
        }

        public IEnumerable<ImageDTO> GetSubmittedImagesByFilter(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms)
        {
            // Only images of the Project and SubProject picture types are selected.
            string query = $"SELECT * FROM ImageDTO WHERE ( PictureType=={(int)PictureType.Project} OR " +
                           $" PictureType=={(int)PictureType.SubProject} )";
            if (fromDate != null && toDate != null)
            {
                // toDate is extended to 23:59 here, and that extended value is also what
                // GetSubmittedImagesFromForms receives.
                toDate = toDate.Value.AddHours(23);
                toDate = toDate.Value.AddMinutes(59);
                query += $" AND CreationTime BETWEEN '{fromDate.Value.Ticks}' AND '{toDate.Value.Ticks}'";
            }

            if (projectId != -1)
            {
                query += $" AND ProjectId == {projectId}";
            }

            if (subProjectId != -1)
            {
                query += $" AND SubProjectId == {subProjectId}";
            }

            var result = Select<ImageDTO>(query).ToList();
            if (includeForms)
            {
                // When includeForms is set, images found in project forms are appended after the
                // stored project images.
                var resultLinq = GetSubmittedImagesFromForms(fromDate, toDate, projectId, subProjectId);
                result.AddRange(resultLinq);
            }

            return result;
        }

        public IEnumerable<ImageDTO> GetSubmittedImagesFromForms(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId)
        {
            List<ImageDTO> images = new List<ImageDTO>();
            // Selects forms of the two project form types; their ModuleInstanceId and
            // ModuleSubInstanceId are compared with the project and subproject ids.
            string query = $"SELECT * FROM FormRegistrationItemDTO WHERE ( TypeDescriptor=={(int)RegistrationItemTypeDescriptor.ProjectForm} OR TypeDescriptor=={(int)RegistrationItemTypeDescriptor.ProjectTemporaryForm} )";
            if (fromDate != null && toDate != null)
            {
                // The dates are used as given. When the call comes from
                // GetSubmittedImagesByFilter, toDate has already been moved to 23:59.
                query += $" AND CreationTime BETWEEN '{fromDate.Value.Ticks}' AND '{toDate.Value.Ticks}'";
            }

            if (projectId != -1)
            {
                query += $" AND ModuleInstanceId == {projectId}";
            }

            if (subProjectId != -1)
            {
                query += $" AND ModuleSubInstanceId == {subProjectId}";
            }

            var formItems = Select<FormRegistrationItemDTO>(query);
            for (int i = 0; i < formItems.Count(); i++)
            {
                // Each form's Json is deserialized into a Form. Images from its controls are built
                // as new ImageDTO objects and are not read from the ImageDTO table.
                Form form = JsonConvert.DeserializeObject<Form>(formItems.ElementAt(i).Json);
                for (int j = 0; j < form.Controls.Count(); j++)
                {
                    var imageControl = form.Controls.ElementAt(j) as DefinitionWithImages;
                    if (imageControl != null)
                    {
                        // Each image of a control that is a DefinitionWithImages becomes an
                        // ImageDTO with the control's PictureType, the form's project and
                        // subproject ids, and the image's position, url, road reference and date
                        // string. None of these objects is saved.
                        images.AddRange(imageControl.Images.Select(x => new ImageDTO(imageControl.PictureType,
                                                                                     null,
                                                                                     null,
                                                                                     form.ModuleInstanceId,
                                                                                     form.ModuleSubInstanceId,
                                                                                     x.Latitude,
                                                                                     x.Longitude,
                                                                                     x.Altitude,
                                                                                     x.Accuracy,
                                                                                     x.Url,
                                                                                     string.Empty,
                                                                                     null,
                                                                                     x.RoadReference,
                                                                                     x.DateTimeStr)));
                    }
                }

                // Stored images of type Form that belong to this form row are added as well. Their
                // ProjectId and SubProjectId are set from the form row in memory only; nothing is
                // written back.
                var embeded = GetImagesByPrimaryId(formItems.ElementAt(i).Id, (int)PictureType.Form);
                for (int j = 0; j < embeded.Count(); j++)
                {
                    embeded.ElementAt(j).ProjectId = formItems.ElementAt(i).ModuleInstanceId;
                    embeded.ElementAt(j).SubProjectId = formItems.ElementAt(i).ModuleSubInstanceId;
                }

                images.AddRange(embeded);
            }

            return images;
        }

        public void DeleteImagesByPrimaryId(int id, int type)
        {
            // Deletes only images of the given PictureType that belong to the record.
            string query = $"DELETE FROM ImageDTO WHERE PrimaryRefDtoId=={id} AND PictureType=={type} ";
            Delete(query);
        }

        public void DeleteImagesById(int id)
        {
            string query = $"DELETE FROM ImageDTO WHERE Id=={id}";
            Delete(query);
        }

        public int GetImageCountByUrl(string url)
        {
            // Counts images with exactly this url, with quotes doubled. ExecuteScalar reads the
            // COUNT while the locker is held.
            string query = $"SELECT COUNT(*) FROM ImageDTO WHERE Url=='{url?.Replace("'", "''")}' ";
            lock (locker)
            {
                return Connection.CreateCommand(query).ExecuteScalar<int>();
            }
        }

        public List<ImageDTO> GetAllImages()
        {
            string query = $"SELECT * FROM ImageDTO";
            return Select<ImageDTO>(query).ToList();
        }

        #endregion

        #region SignatureDTO

        public int SaveSignatureDTO(SignatureDTO sign)
        {
            // Returns the Id as it stands on the signature after the insert.
            Connection.Insert(sign);
            return sign.Id;
        }

        public List<SignatureDTO> GetSignatureByPrimaryId(int id, int type = -1)
        {
            // Unlike the image lookup, this has no SecondaryRefDtoId condition. A type of -1 means
            // any PictureType.
            string query = $"SELECT * FROM SignatureDTO WHERE PrimaryRefDtoId=={id} ";
            if (type != -1)
            {
                query += $"AND PictureType=={type}";
            }

            return Select<SignatureDTO>(query).ToList();
        }

        public void DeleteSignatureDTOByPrimaryId(int id, int type)
        {
            string query = $"DELETE FROM SignatureDTO WHERE PrimaryRefDtoId=={id} AND PictureType=={type} ";
            Delete(query);
        }

        public void DeleteSignatureDTOById(int id)
        {
            string query = $"DELETE FROM SignatureDTO WHERE Id=={id} ";
            Delete(query);
        }

        public int GetSignatureCountByUrl(string url)
        {
            // Counts signatures with exactly this url, read under the locker like
            // GetImageCountByUrl.
            string query = $"SELECT COUNT(*) FROM SignatureDTO WHERE Url=='{url?.Replace("'", "''")}' ";
            lock (locker)
            {
                return Connection.CreateCommand(query).ExecuteScalar<int>();
            }
        }

        #endregion

        #region PrefillTables

        /// <summary>
        /// Clears the tables bafore prefilling them in the preload activity while generating the user setup
        /// </summary>
        public void ClearOfflineTables()
        {
            // Empties nineteen tables, each with its own statement and no transaction.
            // GoodsFlowDTO, GoodsLocationDTO, GoodsUnitDTO and OrderDTO are not among them.
            Delete("DELETE FROM ShortcutDTO");
            Delete("DELETE FROM InstanceDTO");
            Delete("DELETE FROM SignatureDTO");
            Delete("DELETE FROM ImageDTO");
            Delete("DELETE FROM FormRegistrationItemDTO");
            Delete("DELETE FROM RegistrationItemDTOBase");
            Delete("DELETE FROM FormDefinitionDTO");
            Delete("DELETE FROM FormCategoryDTO");
            Delete("DELETE FROM BaseINamedDTO");
            Delete("DELETE FROM WorkHourTypeDTO");
            Delete("DELETE FROM MachineDTO");
            Delete("DELETE FROM LocationDTO");
            Delete("DELETE FROM MachineCategoryDTO");
            Delete("DELETE FROM GoodsItemDTO");
            Delete("DELETE FROM GoodsCategoryDTO");
            Delete("DELETE FROM SubProjectDTO");
            Delete("DELETE FROM ProjectDTO");
            Delete("DELETE FROM StatusDTO");
            Delete("DELETE FROM UserPermissionDTO");
        }

        /// <summary>
        /// Writes the specified collections in the database - used when generating the user setup in the preload activity.
        /// </summary>
        /// <param name="collections">collections to be written</param>
        public void PrefillOfflineTables(List<CollectionType> collections)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // One transaction wraps all the writes, so the deletes and inserts of every Set method
            // called below are committed together.
            Connection.BeginTransaction();

            if (collections.Contains(CollectionType.Projects))
            {
                // Each block writes the matching list from ViewModelBase.Cache when its type is in
                // collections. While the session is impersonated, every Set method returns without
                // writing.
                SetProjects(ViewModelBase.Cache.Projects);
            }

            if (collections.Contains(CollectionType.SubProjects))
            {
                SetSubprojects(ViewModelBase.Cache.SubProjects);
            }

            if (collections.Contains(CollectionType.MachineCategories))
            {
                SetMachineCategories(ViewModelBase.Cache.MachineCategories);
            }

            if (collections.Contains(CollectionType.Machines))
            {
                SetMachines(ViewModelBase.Cache.Machines);
            }

            if (collections.Contains(CollectionType.GoodsCategories))
            {
                SetGoodsCategories(ViewModelBase.Cache.GoodsCategories);
            }

            if (collections.Contains(CollectionType.GoodsFlows))
            {
                SetGoodsFlows(ViewModelBase.Cache.GoodsFlows);
            }

            if (collections.Contains(CollectionType.GoodsLocations))
            {
                SetGoodsStorageLocations(ViewModelBase.Cache.GoodsLocations);
            }

            if (collections.Contains(CollectionType.Goods))
            {
                SetGoods(ViewModelBase.Cache.Goods);
            }

            if (collections.Contains(CollectionType.TransportationLocations))
            {
                SetLocations(ViewModelBase.Cache.TransportationLocations, LocationType.Transportations);
            }

            if (collections.Contains(CollectionType.WorkhourTypes))
            {
                SetWorkHourTypes(ViewModelBase.Cache.WorkHourTypes);
            }

            if (collections.Contains(CollectionType.DeviationsReasons))
            {
                SetBaseINamedItems(ViewModelBase.Cache.DeviationsReasons, (int)RegistrationItemTypeDescriptor.DeviationReason);
            }

            if (collections.Contains(CollectionType.DeviationsRelations))
            {
                SetBaseINamedItems(ViewModelBase.Cache.DeviationsRelations, (int)RegistrationItemTypeDescriptor.DeviationRelation);
            }

            if (collections.Contains(CollectionType.DeviationsSeverities))

            {
                SetBaseINamedItems(ViewModelBase.Cache.DeviationsSeverities, (int)RegistrationItemTypeDescriptor.DeviationSeverity);
            }

            if (collections.Contains(CollectionType.FormsProjectCategories))
            {
                SetFormCategories(ViewModelBase.Cache.FormsProjectCategories, (int)RegistrationItemTypeDescriptor.GeneralCategories);
            }

            if (collections.Contains(CollectionType.FormsMachineCategories))
            {
                SetFormCategories(ViewModelBase.Cache.FormsMachineCategories, (int)RegistrationItemTypeDescriptor.MachinesCategories);
            }

            if (collections.Contains(CollectionType.FormsProjects))
            {
                SetFormCategories(ViewModelBase.Cache.FormsProjects, (int)RegistrationItemTypeDescriptor.Project);
            }

            if (collections.Contains(CollectionType.FormsDefinition))
            {
                SetFormDefinitions(ViewModelBase.Cache.FormsDefinitions);
            }

            // Orders depend on RegistrationRules.Instance.UseOrdersModule, not on collections, so
            // they are rewritten whenever that rule is on.
            if (RegistrationRules.Instance.UseOrdersModule)
            {
                SetOrders(ViewModelBase.Cache.AllOrders);
            }

            if (collections.Contains(CollectionType.Permissions))
            {
                SetUserPermissions(ViewModelBase.Cache.Permissions);
            }

            // Commits every write made since BeginTransaction.
            Connection.Commit();

            // Prints the seconds measured since the start of the method, covering all the Set
            // calls and the commit.
            Console.WriteLine("----------------!!!!!!!!{0} seconds with one transaction.", stopWatch.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Checks if the data has been collected for all specified collections types
        /// </summary>
        /// <param name="types">the collections to check</param>
        /// <returns>true if all collections has data, otherwise false</returns>
        public bool HasTypes(ref List<CollectionType> types)
        {
            // Returns false at the first type whose table is empty. An empty list returns true.
            for (int i = 0; i < types.Count; i++)
            {
                if (!HasType(types[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the data has been collected for specific collection type
        /// </summary>
        /// <param name="type">collection type to check</param>
        /// <returns>true if the collection has data, otherwise false</returns>
        public bool HasType(CollectionType type)
        {
            // Each case checks whether the matching table has rows. The location, form category
            // and deviation cases count only rows of the type their Set method writes, so each
            // check matches one Prefill block. A type without a case returns false.
            switch (type)
            {
                case CollectionType.Projects:
                    return Connection.Table<ProjectDTO>().Count() > 0;
                case CollectionType.SubProjects:
                    return Connection.Table<SubProjectDTO>().Count() > 0;
                case CollectionType.GoodsCategories:
                    return Connection.Table<GoodsCategoryDTO>().Count() > 0;
                case CollectionType.Goods:
                    return Connection.Table<GoodsItemDTO>().Count() > 0;
                case CollectionType.GoodsFlows:
                    return Connection.Table<GoodsFlowDTO>().Count() > 0;
                case CollectionType.GoodsLocations:
                    return Connection.Table<GoodsLocationDTO>().Count() > 0;
                case CollectionType.MachineCategories:
                    return Connection.Table<MachineCategoryDTO>().Count() > 0;
                case CollectionType.Machines:
                    return Connection.Table<MachineDTO>().Count() > 0;
                case CollectionType.WorkhourTypes:
                    return Connection.Table<WorkHourTypeDTO>().Count() > 0;
                case CollectionType.TransportationLocations:
                    return GetLocationsCountByType(LocationType.Transportations) > 0;
                case CollectionType.FormsProjectCategories:
                    return GetFormCategoryCountByType((int)RegistrationItemTypeDescriptor.GeneralCategories) > 0;
                case CollectionType.FormsMachineCategories:
                    return GetFormCategoryCountByType((int)RegistrationItemTypeDescriptor.MachinesCategories) > 0;
                case CollectionType.FormsProjects:
                    return GetFormCategoryCountByType((int)RegistrationItemTypeDescriptor.Project) > 0;
                case CollectionType.FormsDefinition:
                    return Connection.Table<FormDefinitionDTO>().Count() > 0;
                case CollectionType.DeviationsReasons:
                    return GetBaseINamedCountByType((int)RegistrationItemTypeDescriptor.DeviationReason) > 0;
                case CollectionType.DeviationsRelations:
                    return GetBaseINamedCountByType((int)RegistrationItemTypeDescriptor.DeviationRelation) > 0;
                case CollectionType.DeviationsSeverities:
                    return GetBaseINamedCountByType((int)RegistrationItemTypeDescriptor.DeviationSeverity) > 0;
                case CollectionType.Permissions:
                    return Connection.Table<UserPermissionDTO>().Count() > 0;
                default:
                    return false;
            }
        }
        #endregion
    }
}
