using MidaTo.Shared.Services;
using SQLite;

namespace MidaTo.Android
{
    /// <summary>
    /// The app's SQLite database, MidaTo.db3 in the app's databases folder.
    /// </summary>
    public class DBService : DBServiceBase
    {
        public const string DatabaseName = "MidaTo.db3";

        private SQLiteConnection connection;

        protected override string DateTimeFormat
        {
            get
            {
                return "yyyy-MM-dd HH:mm:ss";
            }
        }

        /// <summary>
        /// Opened on first use, because the base constructor creates the tables through it before
        /// this class's constructor body runs. Dates are stored as ticks.
        /// </summary>
        public override SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    string path = global::Android.App.Application.Context.GetDatabasePath(DatabaseName).AbsolutePath;
                    connection = new SQLiteConnection(new SQLiteConnectionString(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true, dateTimeStringFormat: DateTimeFormat));
                }
                return connection;
            }
            set
            {
                connection = value;
            }
        }
    }
}
