using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MidaTo.Geopositioning.Services
{
    /// <summary>
    /// Every instance shares one static lock, so calls through separate instances that share a
    /// database file are serialized too.
    /// </summary>
    public class GeoDBService
    {
        private static Object locker = new object();
        private SQLiteConnection _connection;
        private string _fullPath;
        private string _path;
        private string _fileName;
        /// <summary>
        /// Use this constructor if you want to have the database created on the device.
        /// </summary>
        public GeoDBService(SQLiteConnection connection = null)
        {
            // A null connection is left null so the Connection getter opens the default file on
            // first use.
            _connection = connection;
            // The table is created in the constructor so later queries find it. A failure here is
            // only logged, and the first query then throws instead.
            CreateTable<GeofenceDTO>();
        }

        /// <summary>
        /// Database connection property
        /// </summary>
        public SQLiteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    // FullMutex lets SQLite serialize access across threads. storeDateTimeAsTicks
                    // stores DateTime columns as ticks, so rows written with another setting would
                    // not read back the same.
                    _connection = new SQLiteConnection(FullPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: true);
                }
                return _connection;
            }
        }

        /// <summary>
        /// Get the full path of database
        /// </summary>
        public string FullPath
        {
            get
            {
                if (string.IsNullOrEmpty(_fullPath))
                {
                    // The path is built once and cached. Changing Path or FileName after first use
                    // has no effect on the connection that is already open.
                    _fullPath = System.IO.Path.Combine(this.Path, this.FileName);
                }
                return _fullPath;
            }
        }
        /// <summary>
        /// Get the MidaTo directory path
        /// </summary>
        public string Path
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    _path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
                return _path;
            }
        }
        /// <summary>
        /// Database file name.
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(_fileName))
                {
                    _fileName = "MidaTo.db3";
                }
                return _fileName;
            }
        }

        /// <summary>
        /// Date time format
        /// </summary>
        string DateTimeFormat
        {
            get
            {
                return "s";
            }
        }

        /// <summary>
        /// Create database table if not exist
        /// </summary>
        void CreateTable<T>()
        {
            lock (locker)
            {
                try
                {
                    Connection.CreateTable<T>();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Insert or replace a geofence
        /// </summary>
        /// <param name="storedGeofence">Geofence to insert or to replace if exist</param>
        public void InsertOrReplace(GeofenceDTO storedGeofence)
        {
            try
            {
                lock (locker)
                {
                    // This replaces by primary key. The ParentId and GeofenceId match that
                    // InsertOrUpdate uses is not applied here, so the same fence can be stored
                    // twice under different local Ids.
                    Connection.InsertOrReplace(storedGeofence);
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Insert a geofence
        /// </summary>
        public void Insert(GeofenceDTO fence)
        {
            try
            {
                lock (locker)
                {
                    Connection.Insert(fence);
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Insert or update a geofence based on identifiers (Id, GeofenceId)
        /// </summary>
        public void InsertOrUpdate(GeofenceDTO fence)
        {
            try
            {
                lock (locker)
                {
                    // check if exists
                    var storedGeofence = this.Connection.Table<GeofenceDTO>()
                                                    .Where(g => g.ParentId == fence.ParentId && g.GeofenceId == fence.GeofenceId)?.FirstOrDefault();
                    // if exist update the record to DB
                    if (storedGeofence != null)
                    {
                        // Copying the stored primary key onto the incoming object is what makes
                        // Update hit the existing row. Without it Update matches no row and
                        // changes nothing. It also modifies the caller's object.
                        fence.Id = storedGeofence.Id;
                        Connection.Update(fence);
                    }
                    // if not exist, insert it new record to DB
                    else
                    {
                        Connection.Insert(fence);
                    }

                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Get geofences
        /// </summary>
        public IEnumerable<GeofenceDTO> GetGeofences()
        {
            string query = "SELECT * FROM " + nameof(GeofenceDTO);
            // This takes the lock and releases it before the loop below enumerates the result.
            var geofences = this.Select<GeofenceDTO>(query);
            foreach (var item in geofences)
            {
                Console.WriteLine($" GeofenceId: {item.GeofenceId}, parentId: {item.ParentId}, lat: {item.Lat}, lon: {item.Lon}");
            }
            return geofences;
        }
        /// <summary>
        /// Find a geofence based on predicate
        /// </summary>
        public GeofenceDTO FindGeofence(Expression<Func<GeofenceDTO, bool>> predicate)
        {
            try
            {
                lock (locker)
                {
                    // Find returns null when nothing matches, unlike GetGeofence below.
                    var geofence = Connection.Find<GeofenceDTO>(predicate);
                    if (geofence != null)
                    {
                        Console.WriteLine($"GeofenceId: {geofence.GeofenceId}");
                    }
                    return geofence;
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Get geofences based on predicate
        /// </summary>
        public IEnumerable<GeofenceDTO> GetGeofences(Expression<Func<GeofenceDTO, bool>> predicate)
        {
            try
            {
                lock (locker)
                {
                    // The query is lazy. Count() runs it once inside the lock, but the caller runs
                    // it again when enumerating, outside the lock.
                    var all = Connection.Table<GeofenceDTO>().Where(predicate);
                    if (all != null)
                    {
                        Console.WriteLine($"Count elements: {all.Count()}");
                    }
                    return all;
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Get geofence based on geofenceId
        /// </summary>
        public GeofenceDTO GetGeofence(int geofenceId)
        {
            try
            {
                lock (locker)
                {
                    // Get throws when no row matches instead of returning null. That exception is
                    // not a SQLiteException, so it passes straight out of the catch below.
                    return Connection.Get<GeofenceDTO>(g => g.GeofenceId == geofenceId);
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Delete a geofence based on their local id
        /// </summary>
        public void Delete(int fenceId)
        {
            try
            {
                lock (locker)
                {
                    // This deletes by primary key, which is the local Id and not GeofenceId.
                    Connection.Delete<GeofenceDTO>(fenceId);
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Delete a geofence
        /// </summary>
        public void Delete(GeofenceDTO geofence)
        {
            try
            {
                lock (locker)
                {
                    Connection.Delete(geofence);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete item(s) that follow a specific condition
        /// </summary>
        /// <param name="predicate">Condition of geofences to be deleted</param>
        public void Delete(Expression<Func<GeofenceDTO, bool>> predicate)
        {
            try
            {
                lock (locker)
                {
                    Connection.Table<GeofenceDTO>()
                                .Delete(predicate);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Clear all geofences from Geofence Table
        /// </summary>
        public void ClearAllGeofences()
        {
            // This removes every row but keeps the table, so later inserts need no CreateTable.
            DeleteQuery("DELETE FROM " + nameof(GeofenceDTO));
        }
        /// <summary>
        /// Insert data to database whith a specific table, with their fields and their values
        /// </summary>
        public void Insert(string tablename, Dictionary<string, object> fields)
        {
            try
            {
                lock (locker)
                {
                    // The table name and the field keys are concatenated into the SQL text, and
                    // only the values are bound. Keys must be valid column names.
                    string query = "INSERT INTO " + tablename;
                    var keysFields = " (";
                    var bindFields = " (";
                    SQLiteCommand cmd;

                    foreach (var field in fields)
                    {
                        //create keysdField with all the keys
                        keysFields += $"{field.Key},";
                        //create bindFields with all the keys with @ as prefix
                        bindFields += $"@{field.Key},";
                    }

                    // This drops the trailing comma. With an empty dictionary it drops the opening
                    // parenthesis instead, giving "INSERT INTO t) VALUES )", which SQLite rejects.
                    // Example: keys A and B give " (A,B) " and " (@A,@B) ".
                    keysFields = keysFields.Substring(0, keysFields.Length - 1) + ") ";
                    bindFields = bindFields.Substring(0, bindFields.Length - 1) + ") ";

                    //create final query
                    query = $"{query}{keysFields} VALUES {bindFields}";

                    cmd = Connection.CreateCommand(query);

                    //bind value to command with a prefix @
                    foreach (var field in fields)
                    {
                        // Each parameter name has to match its placeholder exactly, so the same
                        // "@" prefix is used in both places.
                        cmd.Bind("@" + field.Key, field.Value);
                    }

                    cmd.ExecuteScalar<string>();

                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns list of specific T elements
        /// </summary>
        public IEnumerable<T> Select<T>(string statement) where T : new()
        {
            lock (locker)
            {
                SQLiteCommand cmd = Connection.CreateCommand(statement);
                // The statement is run as given, with no parameters, so callers must build it
                // fully themselves.
                return cmd.ExecuteQuery<T>();
            }
        }
        /// <summary>
        /// Returns first T element
        /// </summary>
        public T SelectScalar<T>(string statement) where T : new()
        {
            lock (locker)
            {
                SQLiteCommand cmd = Connection.CreateCommand(statement);
                return cmd.ExecuteScalar<T>();
            }
        }
        /// <summary>
        /// Perform a delete statement operation
        /// </summary>
        public void DeleteQuery(String statement)
        {
            try
            {
                lock (locker)
                {
                    SQLiteCommand cmd = Connection.CreateCommand(statement);
                    cmd.ExecuteNonQuery();

                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
        }
    }
}
