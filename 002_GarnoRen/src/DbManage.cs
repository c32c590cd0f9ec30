/*
 * Static helpers around one SQLite database file: creating the file and its six tables, checking
 * that tables and columns exist and adding missing columns, writing the settings row, finding the
 * highest id in a table, vacuuming, and converting images to and from BLOB bytes. Most of the
 * database methods share the static cnMainConnection. They open it through OpenMainConnection,
 * which does nothing if it is already open, and close it in a finally block, often also clearing
 * pools and forcing a garbage collection. GetIdentity uses cnLookupConnection instead, and
 * GetRowCount uses a temporary connection of its own. When a method is passed p_handleConnection
 * as false, the caller must already have the main connection open and must close it afterwards, so
 * that one caller can run several checks on one open connection. Many methods report errors
 * through InfoBox, Note or ErrorMessage and return false, -1, 0 or an error list instead of
 * throwing.
 */
using Microsoft.Win32;
using QuaneLio;
using System.Data;
using System.Data.SQLite;


namespace GarnoRen
{
    internal class DbManage
    {
        /// <summary>
        /// These static fields are filled once, in textual order, when the type is first used, so
        /// later changes to the Program paths do not reach them.
        /// </summary>
        public static string exeDir = Program.StartupFolder;

        public static string dbFile = Program.DatabaseFile;
        /// <summary>
        /// Gives "Data Source=&lt;database file&gt;;Version=3;", which names the file and the
        /// SQLite 3 format.
        /// </summary>
        public static string dbConnString = "Data Source=" + Program.DatabaseFile + ";Version=3;";

        /// <summary>
        /// Shared by most methods below; each operation opens it and closes it again rather than
        /// holding it open.
        /// </summary>
        public static SQLiteConnection cnMainConnection = new SQLiteConnection(dbConnString);
        /// <summary>
        /// Used only by GetIdentity, so its open and close do not change the main connection's
        /// state.
        /// </summary>
        public static SQLiteConnection cnLookupConnection = new SQLiteConnection(dbConnString);

        /// <summary>
        /// Assigned by AllTablesExist and replaced on every TableExists call, which also disposes
        /// it.
        /// </summary>
        private static SQLiteCommand lookupCommand;


        //---------------------------------------------------------------
        public static void DefineMainConnection()
        {
            // Swaps in a new, closed connection built from the same string; the previous object is
            // not closed here.
            cnMainConnection = new SQLiteConnection(dbConnString);
        }

        //---------------------------------------------------------------
        public static bool OpenMainConnection(string p_codePos)
        {
            // A null main connection is rebuilt from dbConnString, so this call also works after
            // the field has been cleared.
            if (cnMainConnection == null)
            {
                cnMainConnection = new SQLiteConnection(dbConnString);
            }

            // If the connection is already open, the method returns true without touching it, so
            // nested calls share one open connection and the outermost caller's close ends it.
            if (cnMainConnection.State != ConnectionState.Open)
            {
                try
                {
                    cnMainConnection.Open();

                    // The state is checked again after Open, and a failure is shown together with
                    // p_codePos, which identifies the call site in the message.
                    if (cnMainConnection.State != ConnectionState.Open)
                    {
                        InfoBox.Display("DB not opened at " + p_codePos);
                        return false;
                    }

                    return true;
                }
                catch (InvalidOperationException ex)
                {
                    InfoBox.Display("Not opened at " + p_codePos + "\n\n" + ex.Message);
                    return false;
                }
            }

            return true;
        }

        //---------------------------------------------------------------

        public static bool OpenConnection(SQLiteConnection p_connection, string p_codePos)
        {
            if (p_connection == null)
            {
                p_connection = new SQLiteConnection(dbConnString);
            }

            if (p_connection.State != ConnectionState.Open)
            {
                try
                {
                    p_connection.Open();

                    if (p_connection.State != ConnectionState.Open)
                    {
                        InfoBox.Display("Not open at" + p_codePos);
                        return false;
                    }

                    return true;
                }
                catch (InvalidOperationException ex)
                {
                    InfoBox.Display("Not opened at" + p_codePos + "\n\n" + ex.Message);
                    return false;
                }
            }

            return true;
        }

        //---------------------------------------------------------------
        public static void CloseMainConnection(bool p_cleanup, string p_codePos)
        {
            // Close is called only when the connection is not closed, and the state is read again
            // so that a connection still open afterwards is reported with p_codePos.
            if (cnMainConnection.State != ConnectionState.Closed)
            {
                cnMainConnection.Close();
            }

            if (cnMainConnection.State != ConnectionState.Closed)
            {
                InfoBox.Display("Not closed at " + p_codePos);
            }

            // With p_cleanup set, all pooled SQLite connections are released, and a forced
            // collection plus waiting for finalizers lets undisposed objects give up their hold on
            // the database file.
            if (p_cleanup == true)
            {
                SQLiteConnection.ClearAllPools();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

        }


        //---------------------------------------------------------------
        public static void CloseConnection(SQLiteConnection p_connection, bool p_cleanup, string p_codePos)
        {
            if (p_connection.State != ConnectionState.Closed)
            {
                p_connection.Close();
            }

            if (p_connection.State != ConnectionState.Closed)
            {
                InfoBox.Display("Connection not closed at " + p_codePos);
            }

            // This cleanup works the same way as in CloseMainConnection.
            if (p_cleanup == true)
            {
                SQLiteConnection.ClearAllPools();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }


        /// <summary>
        /// Find the new record id
        /// </summary>
        /// <param name="tableName">the table name</param>
        /// <param name="idColumn">the column name</param>
        /// <returns>new identity or -1 if error</returns>
        public static int GetIdentity(string tableName, string idColumn)
        {
            // An empty table returns 1 without any query. GetRowCount also reports a failed count
            // as 0, so a failure takes this path too.
            if (GetRowCount(tableName) <= 0)
            {
                return 1;
            }

            // The query returns the current maximum, unchanged: with ids 1, 2 and 7 the scalar is
            // 7, and 7 is returned.
            int result = -1;

            // The column and table names are joined into the SQL text, with the table name inside
            // single quotes, so both must be names taken from the code.
            string query = "SELECT MAX(" + idColumn + ") FROM '" + tableName + "';";

            SQLiteCommand cmd = new SQLiteCommand(query, cnLookupConnection);


            try
            {
                // The lookup connection is opened only if it is needed and is closed after a
                // successful read. On any exception the command is disposed, the connection
                // closed, a message shown and -1 returned.
                if (cnLookupConnection.State != ConnectionState.Open)
                {
                    cnLookupConnection.Open();
                }

                result = Convert.ToInt32(cmd.ExecuteScalar());

                cmd.Dispose();

                if (cnLookupConnection.State != ConnectionState.Closed)
                {
                    cnLookupConnection.Close();
                }

            }
            catch (Exception ex)
            {
                cmd.Dispose();
                cnLookupConnection.Close();
                InfoBox.Display(ex.Message, "Error while adding bookmark");
                result = -1;
            }

            return result;


        }
        public static int GetRowCount(string p_table)
        {


            // A separate temporary connection keeps this count from opening or closing the shared
            // main connection.
            SQLiteConnection tmpConnection = new SQLiteConnection(dbConnString);

            try
            {
                // The result of OpenConnection is not checked. If the open failed, ExecuteScalar
                // throws and the catch below reports it.
                OpenConnection(tmpConnection, "dbm90");

                int result = 0;

                SQLiteCommand cmd = new SQLiteCommand(tmpConnection)
                {
                    CommandText = "SELECT COUNT(*) FROM " + p_table
                };

                // SQLite returns COUNT(*) as a 64-bit integer, which is converted to int here.
                result = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Dispose();

                CloseConnection(tmpConnection, true, "dbm143");
                return result;
            }
            catch (Exception ex)
            {
                // On any error the method shows a red note and returns 0, so a caller cannot tell
                // an empty table from a failed count.
                Note.Display("Error dbm147 " + ex.Message, 3000, Note.ColorRed);
                return 0;
            }
            finally
            {
                // The finally block closes the temporary connection and clears the pools however
                // the method leaves.
                CloseConnection(tmpConnection, true, "dbm143");
            }
        }


        //---------------------------------------------------------------
        public static bool CreateDatabase()
        {

            // The folder is checked again after CreateDirectory, so a failure to create it gives a
            // message and false instead of a later file error.
            if (!Directory.Exists(Program.DataFolder))
            {
                Directory.CreateDirectory(Program.DataFolder);
            }


            if (!Directory.Exists(Program.DataFolder))
            {
                InfoBox.Display("Cannot create the database folder");
                return false;
            }



            // CreateFile makes an empty database file, and CreateAllTables adds the tables. An
            // existing file returns true with no check of its contents.
            if (!File.Exists(Program.DatabaseFile))
            {
                try
                {
                    SQLiteConnection.CreateFile(Program.DatabaseFile);
                    return true;

                }
                catch
                {
                    InfoBox.Display("Cannot create the database", "Error creating file");
                    return false;

                }
            }
            else
            {
                return true;
            }

        }



        /// <summary>
        /// Returns a list of error messages, and an empty list means the file exists and the table
        /// batch ran without error.
        /// </summary>
        public static List<string> CreateAllTables()
        {
            List<string> result = new List<string>();

            // The file is created only when it is missing; an existing database is reused as it
            // is.
            if (!File.Exists(Program.DatabaseFile))
            {
                if (CreateDatabase() == false)
                {
                    result.Add("The database file cannot be created");
                    InfoBox.Display("The database file cannot be created, Do you have the permission to create files?",
                        "Cannot create file (Error dbm89)");
                    return result;
                }
            }



            // Every statement is CREATE TABLE IF NOT EXISTS, so running the batch again leaves
            // existing tables and their data alone, and columns missing from an older table are
            // not added here. The UNIQUE ... ON CONFLICT IGNORE clauses make duplicate inserts
            // skip without error: a repeated link/tag pair in lynkzXtags, a repeated address in
            // lynkz (compared without case) and a repeated userId in settings. Tag names are
            // unique without regard to case.
            string sql =
@"CREATE TABLE IF NOT EXISTS [lynkzXtags] ([lynkId] INTEGER, [tagId] INTEGER, UNIQUE([lynkId], [tagId]) ON CONFLICT IGNORE);CREATE TABLE IF NOT EXISTS [tags] ([tagId] INTEGER PRIMARY KEY AUTOINCREMENT UNIQUE,[tagName] VARCHAR NOT NULL ON CONFLICT IGNORE UNIQUE COLLATE NOCASE, [selected] BOOLEAN DEFAULT 0);CREATE TABLE IF NOT EXISTS [browsers] (
  [browserId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT 1, 
  [browserName] VARCHAR NOT NULL DEFAULT '', 
  [filePath] VARCHAR NOT NULL DEFAULT '');CREATE TABLE IF NOT EXISTS [itemMetrics] ([name] VARCHAR NOT NULL UNIQUE DEFAULT '', [left] INT NOT NULL DEFAULT 20, [top] INT NOT NULL DEFAULT 200, [width] INT NOT NULL DEFAULT 100, [height] INT NOT NULL DEFAULT 100, [topmost] BOOL NOT NULL DEFAULT 0, [inTaskbar] BOOL NOT NULL DEFAULT 0, [gridProps] VARCHAR NOT NULL DEFAULT '');CREATE TABLE IF NOT EXISTS [lynkz] ( [lynkId] INTEGER CONSTRAINT [id] PRIMARY KEY ON CONFLICT IGNORE AUTOINCREMENT NOT NULL UNIQUE DEFAULT 0, [title] VARCHAR NOT NULL DEFAULT '' COLLATE NOCASE, [address] VARCHAR NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT '' COLLATE NOCASE, [textIconProps] VARCHAR  DEFAULT '', [lynkIcon] BLOB, [description] VARCHAR NOT NULL DEFAULT '' COLLATE NOCASE, [browserId] INT NOT NULL DEFAULT 0, [addDateTime] VARCHAR NOT NULL DEFAULT CURRENT_TIMESTAMP, [openCount] INT NOT NULL DEFAULT 0, [lastOpened] VARCHAR DEFAULT '2024-01-01 00:00:00', [favourite] BOOLEAN NOT NULL DEFAULT 0);CREATE TABLE IF NOT EXISTS [settings] ( [rowid] INT DEFAULT 0, 
  [userId] INTEGER NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT 0, 
  [firstStart] BOOLEAN DEFAULT 1, [currentBuild] VARCHAR NOT NULL DEFAULT '2000-01-01 00:00:00', [startAtLogin] BOOLEAN NOT NULL DEFAULT 0, 
  [topmost] BOOLEAN NOT NULL DEFAULT 0, [checkInternetState] BOOLEAN DEFAULT 1,  [showInternetState] BOOLEAN DEFAULT 0, [lynkListOrder] INT NOT NULL UNIQUE DEFAULT 0, [lynkListSortDirection] BOOLEAN DEFAULT 0, [showTips] BOOLEAN NOT NULL DEFAULT 1, 
  [basketSize] INT NOT NULL DEFAULT 64, 
  [ringsWidth] INT NOT NULL DEFAULT 2, [editAddedLink] BOOLEAN NOT NULL DEFAULT 1, 
  [lastIconDir] VARCHAR DEFAULT '', [lastImportDir] VARCHAR DEFAULT '', 
  [basketBackColor] CHAR(9) DEFAULT '#FF2997FF', [ringsColor] CHAR(9) NOT NULL DEFAULT '#FF1600FF', [ringsMouseOverColor] CHAR(9) NOT NULL DEFAULT '#FFF5F100', [dgvWidthTitle] INT DEFAULT 200, [dgvWidthDescription] INT DEFAULT 200, 
  [dgvWidthUrl] INT DEFAULT 200, 
  [dgvWidthOpenCount] INT DEFAULT 50, 
  [dgvWidthLastOpened] INT DEFAULT 120, [dgvWidthAddDateTime] INT DEFAULT 120, [sounds] BOOLEAN DEFAULT 1, [keepSearchOpen] BOOLEAN DEFAULT 0, [searchTagsAny] BOOLEAN DEFAULT 1, [favouritesFirst] BOOLEAN NOT NULL DEFAULT 0, [keepSearchFilter] INT DEFAULT 0, [searchFilter] VARCHAR DEFAULT '', [ringsAnimation] BOOLEAN DEFAULT 1, [simpleSearchList] BOOLEAN DEFAULT 0, [searchPageId] INT DEFAULT 0, [backupDir] VARCHAR DEFAULT '', [backupWarning] INT DEFAULT 0, [lastBackup] VARCHAR DEFAULT '', [tagRequired] BOOLEAN DEFAULT 0, [autoClearTextFilter] BOOLEAN DEFAULT 0);";


            // The main connection is opened before the command is built on it, and the open's
            // result is not checked.
            OpenMainConnection("dbm155");
            SQLiteCommand cmd = new SQLiteCommand(sql, cnMainConnection);
            // A failed CREATE TABLE is shown and returned in the list, as a failure to create the
            // file is.
            try
            {
                // All statements in the text run in order without a wrapping transaction, so the
                // tables created before a failing statement stay in place.
                cmd.ExecuteNonQuery();
                cmd.Dispose();

            }

            catch (Exception ex)
            {
                result.Add(ex.Message);
                InfoBox.Display(ex.Message, "Cannot create the tables (Error dbm166)");
            }
            finally
            {
                // The connection is closed with pool cleanup whether the batch succeeded or not.
                CloseMainConnection(true, "dbm166");
            }

            return result;
        }

        //---------------------------------------------------------------
        public static bool AllTablesExist()
        {

            lookupCommand = new SQLiteCommand(cnMainConnection);
            OpenMainConnection("dbm256");


            // TableExists is passed false because the connection was opened above and is reused
            // for every check; the finally closes it on every return.
            try
            {
                // The five tables are checked in order, and the method stops at the first missing
                // one; lynkzXtags is not among them.
                if (TableExists("settings", false) == false)
                {
                    return false;
                }

                if (TableExists("lynkz", false) == false)
                {
                    return false;
                }

                if (TableExists("tags", false) == false)
                {
                    return false;
                }

                if (TableExists("browsers", false) == false)
                {
                    return false;
                }

                if (TableExists("itemMetrics", false) == false)
                {
                    return false;
                }
            }
            finally
            {
                CloseMainConnection(false, "dbm269");
            }

            return true; // true if all exists.

        }


        //---------------------------------------------------------------
        public static bool MakeSettingsRecordIfNotExists(int p_userId)
        {
            bool result = false;
            try
            {
                // The parameter is bound before the connection is opened; the order does not
                // matter, because the command runs only after both steps.
                SQLiteCommand cmd = new(cnMainConnection);
                cmd.Parameters.AddWithValue("@userId", p_userId);

                OpenMainConnection("dbm251");

                // INSERT OR IGNORE with the UNIQUE userId column means a first call for userId 0
                // inserts a row with every other column at its default (firstStart 1, basketSize
                // 64), and a second call changes nothing.
                cmd.CommandText = "INSERT OR IGNORE INTO settings (userId) VALUES (@userId);";
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                result = true;
            }

            catch (ArgumentOutOfRangeException ex)
            {
                // An ArgumentOutOfRangeException gets its own message; any other failure falls to
                // the general catch, and result stays false.
                InfoBox.Display("Id not found", ex.Source + ": dbm217");
            }

            catch
            {
                InfoBox.Display("Error creating settings", "dbm220");
            }

            finally
            {
                CloseMainConnection(true, "dbm266");
            }

            // True when the row was inserted or already existed, false when the insert failed.
            return result;

        }


        //---------------------------------------------------------------
        public static bool UpdateSettingValue(string p_columnName, object p_value, int p_userId)
        {
            bool result = true;

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(cnMainConnection);
                // The value is stored as its string form, so true is stored as "True" and 64 as
                // "64", and null becomes an empty string.
                cmd.Parameters.AddWithValue("@value", p_value?.ToString() ?? "");

                cmd.Parameters.AddWithValue("@userId", p_userId);
                // Only the column name is joined into the SQL text, so it must match a real
                // settings column; the value and the user id are bound parameters.
                cmd.CommandText = "UPDATE settings SET " + p_columnName + " = @value WHERE userId = @userId;";

                OpenMainConnection("dbm285");

                cmd.ExecuteNonQuery();
                cmd.Dispose();

            }
            catch (Exception ex)
            {
                // A failure is shown with the full exception text and returns false. A userId with
                // no settings row updates nothing and still returns true.
                ErrorMessage.Show("Cannot update the program settings", ex.Message, "dbm248", ex.ToString());


                result = false;
            }
            finally
            {
                CloseMainConnection(true, "dbm298");
            }

            return result;


        }

        //---------------------------------------------------------------
        public static void UpdateSyncStatus(int p_userId, int p_status)
        {


            SQLiteCommand cmd = new SQLiteCommand(cnMainConnection);
            cmd.Parameters.AddWithValue("@syncStatus", p_status);

            // This method has no catch, so an exception from opening or executing reaches the
            // caller after the finally block disposes the command and closes the connection.
            cmd.CommandText = "UPDATE settings SET syncStatus = @syncStatus WHERE userId = " + p_userId + ";";

            try
            {
                OpenMainConnection("dbm310");

                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();

                CloseMainConnection(true, "dbm314");
            }

        }



        //---------------------------------------------------------------

        public static Bitmap? MakeBitmapFromBlob(object p_blob)
        {

            // The method returns null for null, for any value that is not a byte[], and for bytes
            // that do not decode as an image; SQLite BLOB columns are read as byte[].
            if (p_blob == null)
            {
                return null;
            }

            if (p_blob.GetType() != typeof(byte[]))
            {
                return null;
            }

            byte[]? woeb = p_blob as byte[];


            if (woeb == null)
            {
                return null;
            }


            if (woeb.GetType() != typeof(byte[]))
            {
                {
                    return null;
                }
            }

            try
            {


                // GDI+ keeps reading the stream of a Bitmap made from it, so a copy that needs no
                // stream is returned before the stream is disposed.
                using (var ms = new MemoryStream(woeb))
                using (var streamImage = new Bitmap(ms))
                {
                    // The copy has its own pixel data, so it stays valid after the using blocks
                    // dispose the stream and the bitmap made from it.
                    var image = new Bitmap(streamImage);

                    return image;
                }


            }
            catch
            {
                // Data that cannot be decoded gives null instead of an exception.
                return null;
            }

        }
        //---------------------------------------------------------------
        public static byte[] MakeBlobFromBitmap(Bitmap p_bitmap, System.Drawing.Imaging.ImageFormat p_format)
        {
            MemoryStream ms = new();
            // The bitmap is encoded in the given format, for example ImageFormat.Png, and the
            // bytes returned are the whole encoded stream.
            p_bitmap.Save(ms, p_format);
            byte[] imageData = new byte[ms.Length];
            // Read the memory stream.
            ms.Position = 0;
            ms.Read(imageData, 0, (int)ms.Length);

            // Return an array with the data.
            byte[] bytes = ms.ToArray();
            ms.Dispose();

            return bytes;

        }

        //---------------------------------------------------------------
        public static int getIdentity(string tableName, string idColumn)
        {
            // This overload uses the same MAX query as GetIdentity, but on the main connection and
            // without the empty-table check: an empty table gives NULL, which Convert.ToInt32
            // rejects, so the catch shows a message and -1 is returned.
            int result = -1;

            string query = "SELECT MAX(" + idColumn + ") FROM '" + tableName + "';";

            SQLiteCommand cmd = new SQLiteCommand(query, cnMainConnection);


            try
            {
                OpenMainConnection("dbm375");

                result = Convert.ToInt32(cmd.ExecuteScalar());

                cmd.Dispose();
            }
            catch
            {
                InfoBox.Display("Cannot find a new database record (" + tableName + ")");
            }
            finally
            {
                // The main connection is closed with pool cleanup on every path, including when
                // the query fails.
                CloseMainConnection(true, "dbm383");
            }

            return result;
        }


        //---------------------------------------------------------------
        public static (bool diskSizeReduced, string message) VacuumDb(bool p_notify)
        {
            string message = "";
            bool diskSizeReduced = false;

            string file = Program.DatabaseFile;
            // The file size is read before VACUUM so it can be compared with the size of the
            // rebuilt file.
            long initialSize = General.fileSize(file);
            long finalSize = 0;


            try
            {
                OpenMainConnection("dbm401");

                SQLiteCommand cmd = new SQLiteCommand("VACUUM", cnMainConnection);
                // VACUUM rebuilds the database file. diskSizeReduced is set whenever the size
                // changed; for example, 1048576 before and 524288 after gives a message with both
                // sizes in "{0:n0}" form, such as "1,048,576" in an English culture.
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                finalSize = General.fileSize(file);
                if (finalSize != initialSize)
                {
                    message = "Database is OK.\n\nDatabase file size from " + string.Format("{0:n0}", initialSize) + " to " + string.Format("{0:n0}", finalSize) + " B.";

                    diskSizeReduced = true;
                }
                else
                {
                    message = "Database is OK";
                    diskSizeReduced = false;

                }


            }
            catch (System.Data.Common.DbException ex)
            {
                // Only DbException is caught; after one, the message stays empty and
                // diskSizeReduced stays false.
                InfoBox.Display("database could not be checked: " + ex.Message);
            }
            finally
            {
                CloseMainConnection(true, "dbm425");
            }

            // With p_notify set, the message box is shown even when an error left the message
            // empty.
            if (p_notify)
            {
                InfoBox.Display(message, "");
            }


            return (diskSizeReduced, message);
        }

        //------------------------------------------------------
        public static Image ByteArrayToImage(byte[] bytesArr)
        {
            // Image.FromStream needs its stream for the whole life of the image, so a copy that
            // needs no stream is returned before this using block disposes the stream.
            using (MemoryStream memstr = new MemoryStream(bytesArr))
            using (Image streamImage = Image.FromStream(memstr))
            {
                // Invalid image data makes Image.FromStream throw, and nothing here catches it.
                Image img = new Bitmap(streamImage);
                return img;
            }
        }


        //------------------------------------------------------

        public static bool ColumnExists(string tableName, string columnName, bool p_handleConnection)
        {
            bool columnExists = false;

            // With p_handleConnection, TableExists opens and closes the main connection itself;
            // without it, the caller holds the connection open.
            if (TableExists(tableName, p_handleConnection) == false)
            {
                return false;
            }

            string query = "PRAGMA table_info(" + tableName + ")";

            SQLiteCommand cmd = new SQLiteCommand(query, cnMainConnection);

            if (p_handleConnection)
            {
                OpenMainConnection("dbm478");
            }

            // When p_handleConnection is false, the main connection must already be open, or
            // ExecuteReader throws.
            SQLiteDataReader reader = cmd.ExecuteReader();


            while (reader.Read())
            {
                object colValue = reader.GetValue(1);

                // string.Equals(object) matches only a string with the same characters and the
                // same case, so "Title" does not match a column named "title".
                if (columnName.Equals(colValue))
                {
                    columnExists = true;
                    break;
                }
            }


            reader.Close();
            if (p_handleConnection)
            {
                CloseMainConnection(false, "dbm492");
            }

            return columnExists;
        }



        //------------------------------------------------------
        public static bool TableExists(string p_tableName, bool p_handleConnection)
        {


            // The table name is a bound parameter compared with SQLite's default case-sensitive
            // equality against sqlite_master.
            string commandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @tableName;";

            if (p_handleConnection)
            {
                OpenMainConnection("dbm233");
            }

            lookupCommand = new SQLiteCommand(cnMainConnection);
            lookupCommand.CommandText = commandText;
            lookupCommand.Parameters.AddWithValue("@tableName", p_tableName);

            // System.Data.SQLite returns count(*) as a long, which is why the cast is to long.
            bool result = ((long)lookupCommand.ExecuteScalar()) > 0;
            lookupCommand.Dispose();

            if (p_handleConnection)
            {
                CloseMainConnection(false, "dbm240");
            }

            return result;
        }


        //--------------------------------------------------------------
        public static void CheckColumnExistsOrAdd(DbColumn p_column, bool p_addColumn, bool p_handleConnection)
        {
            // This overload unpacks the DbColumn into its table name, column name and DDL string.
            CheckColumnExistsOrAdd(p_column.TableName, p_column.ColumnName, p_column.DdlString, p_addColumn, p_handleConnection);
        }


        //-------------------------------------------------------------
        public static void CheckColumnExistsOrAdd(string p_tableName, string p_columnName, string p_columnDefinitionString, bool p_addColumn, bool p_handleConnection)
        {

            int result = 0;

            // With p_handleConnection set, the connection is opened once for the whole check, and
            // TableExists below is passed false so that it reuses it.
            if (p_handleConnection)
            {
                OpenMainConnection("dbm503");
            }

            // A missing table ends the method quietly, with no column added, and the connection is
            // closed first if this method opened it.
            if (TableExists(p_tableName, false) == false)
            {
                if (p_handleConnection)
                {
                    CloseMainConnection(false, "dbm508");
                }

                return;
            }

            string query = "SELECT COUNT(*) AS CNTREC FROM pragma_table_info(@tableName) WHERE name = @columnName;";
            SQLiteCommand cmd = new SQLiteCommand(query, cnMainConnection);
            cmd.Parameters.AddWithValue("@tableName", p_tableName);
            cmd.Parameters.AddWithValue("@columnName", p_columnName);
            result = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();

            // The non-short-circuit & gives the same result as && here: the column is added only
            // when it is missing and p_addColumn is true.
            if ((result == 0) & p_addColumn)
            {
                try
                {
                    // For example, ("settings", "tagRequired", "BOOLEAN DEFAULT 0") runs "ALTER
                    // TABLE settings ADD COLUMN tagRequired BOOLEAN DEFAULT 0;", and SQLite gives
                    // existing rows the default value.
                    SQLiteCommand command = new SQLiteCommand("ALTER TABLE " + p_tableName.Trim() + " ADD COLUMN " + p_columnName.Trim() + " " + p_columnDefinitionString.Trim() + ";", cnMainConnection);

                    // If the connection is already open, this call leaves it unchanged.
                    OpenMainConnection("dbm553");
                    command.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // UpdateTableColumns shows the error and rolls the table's columns back.
                    throw;
                }
            }
            if (p_handleConnection)
            {
                CloseMainConnection(false, "dbm529");
            }
        }


    }
}
