/*
 * Brings an existing SQLite database up to the column layout the program needs, and reads the
 * build it was last upgraded to. GetOldAppBuild reads settings.currentBuild. UpdateDbStructure
 * walks five tables, handing each its required column list to UpdateTableColumns, which passes the
 * columns one by one to DbManage.CheckColumnExistsOrAdd inside a transaction. These methods share
 * DbManage.cnMainConnection: UpdateDbStructure opens it once and passes false so the per-table
 * calls leave it open, then closes it and vacuums before recording the new build. AddDbColumn runs
 * a single ALTER TABLE ... ADD COLUMN and counts a column that already exists as success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

using QuaneLio;

namespace GarnoRen
{
  class DbStructure
  {
    /// <summary>
    /// Static initializers run once, before DbStructure is first used, so Program.StartupFolder and
    /// Program.DatabaseFile must already be set by then; later changes to them are not picked up
    /// here.
    /// </summary>
    public static string exeDir = GarnoRen.Program.StartupFolder;
    public static string dbFile = GarnoRen.Program.DatabaseFile;
    /// <summary>
    /// For example, a DatabaseFile of "data.db" gives "Data Source=data.db;Version=3;".
    /// </summary>
    public static string dbConnString = "Data Source=" + GarnoRen.Program.DatabaseFile + ";Version=3;";

    /// <summary>
    /// Returns true only when all five tables were updated and the build setting was written. Any
    /// exception is shown to the user and makes it return false with the old build left in place.
    /// p_newApBuild is stored exactly as given.
    /// </summary>
    internal static bool UpdateDbStructure(string p_newApBuild)
    {
      bool success = false;

      try
      {
        GarnoRen.DbManage.OpenMainConnection("dbs28");

        success = UpdateTableColumns("settings", GetRequiredSettingsColumnsDefinitions("settings"), false);
        // &= does not short-circuit, so every table is still attempted after one fails. For
        // example, if tags fails, success stays false but browsers and itemMetrics are still
        // updated.
        success &= UpdateTableColumns("lynkz", GetRequiredLynkzColumnsDefinitions("lynkz"), false);
        success &= UpdateTableColumns("tags", GetRequiredTagsColumnsDefinitions("tags"), false);
        success &= UpdateTableColumns("browsers", GetRequiredBrowsersColumnsDefinitions("browsers"), false);
        success &= UpdateTableColumns("itemMetrics", GetRequiredItemMetricsColumnsDefinitions("itemMetrics"), false);

        GarnoRen.DbManage.CloseMainConnection(true, "dbs29");

        DbManage.VacuumDb(false);

        // The build is recorded only when every table was updated; a failed table leaves the old
        // build, so the upgrade runs again on the next start.
        success = success && GarnoRen.DbManage.UpdateSettingValue("currentBuild", p_newApBuild, 0);

      }
      catch (Exception ex)
      {
        InfoBox.Display(ex.ToString(), "dbs38");

        GarnoRen.DbManage.CloseMainConnection(true, "dbs40");
        return false;
      }
      finally
      {
        GarnoRen.DbManage.CloseMainConnection(true, "dbs43");
      }

      return success;
    }

    /// <summary>
    /// Pass p_handleConnection as false when the caller already holds the main connection open;
    /// true makes this method open it and close it in finally. p_table is not read; each DbColumn
    /// carries its own table. Returns true when the loop finishes and the transaction commits.
    /// </summary>
    public static bool UpdateTableColumns(string p_table, List<DbColumn> p_columnList, bool p_handleConnection)
    {
      bool success = true;

      SQLiteCommand localCmd = new SQLiteCommand(GarnoRen.DbManage.cnMainConnection);

      if (p_handleConnection) { DbManage.OpenMainConnection("dbs53"); } // open connection

      try
      {
        // The transaction lives on the shared main connection, so the columns added for one table
        // are committed together or rolled back together.
        SQLiteTransaction columnsTransaction = DbManage.cnMainConnection.BeginTransaction();

        foreach (DbColumn dbc in p_columnList)
        {
          try
          {
            GarnoRen.DbManage.CheckColumnExistsOrAdd(dbc, true, p_handleConnection);
          }
          catch (Exception ex)
          {
            InfoBox.Display(ex.ToString());
            // SQLite reports an ADD COLUMN for an existing column with a message containing
            // "duplicate column name". That column is treated as already in place and the loop
            // moves on. Any other error rolls back and ends the loop.
            if (ex.Message.Contains("duplicate column name"))
            {
              success = true;
              continue;
            }
            else
            {
              columnsTransaction.Rollback();
              success = false;
              break;
            }
          }

        }
        columnsTransaction.Commit();
      }
      catch (Exception)
      {
        success = false;
      }
      finally
      {
        if (p_handleConnection) { GarnoRen.DbManage.CloseMainConnection(false, "dbs87"); }
      }

      return success;
    }

    /// <summary>
    /// The statement is built by plain concatenation, so p_columnDef must be a complete column
    /// definition that starts with the column name. For example, "tags" and "selected BOOLEAN
    /// DEFAULT 0" give "ALTER TABLE tags ADD COLUMN selected BOOLEAN DEFAULT 0". Errors are
    /// swallowed: only a duplicate-column error still returns true.
    /// </summary>
    public static bool AddDbColumn(string p_table, string p_columnDef, SQLiteConnection p_connection, bool p_handleConnection)
    {
      try
      {
        SQLiteCommand localCmd = new SQLiteCommand("ALTER TABLE " + p_table + " ADD COLUMN " + p_columnDef, p_connection);
        // With p_handleConnection set, the main connection is opened here if needed and closed
        // again in finally.
        if (p_handleConnection && DbManage.cnMainConnection.State != ConnectionState.Open) { DbManage.cnMainConnection.Open(); }
        localCmd.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        return (ex.Message.Contains("duplicate column name")) ? true : false;
      }
      finally
      {
        if (p_handleConnection && DbManage.cnMainConnection.State != ConnectionState.Closed) { DbManage.cnMainConnection.Close(); }
      }


    }

    // COLUMN DEFS
    public static List<DbColumn> GetRequiredSettingsColumnsDefinitions(string p_tableName)
    {
      // Each entry pairs a column name with its type and constraint text; the table name passed in
      // is stamped on every entry. A new list is built on each call. The currentBuild default
      // matches the fallback value used by GetOldAppBuild.
      List<DbColumn> dbColumns = new List<DbColumn>()
      {
        new DbColumn( p_tableName, "userId", "INTEGER NOT NULL UNIQUE ON CONFLICT FAIL DEFAULT 0" ),
        new DbColumn( p_tableName, "firstStart", "BOOLEAN DEFAULT 1" ),
        new DbColumn( p_tableName, "startAtLogin", "BOOLEAN NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "topmost", "BOOLEAN NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "checkInternetState", "BOOLEAN DEFAULT 1" ),
        new DbColumn( p_tableName, "showInternetState", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "lynkListOrder", "INT NOT NULL UNIQUE DEFAULT 0" ),
        new DbColumn( p_tableName, "lynkListSortDirection", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "showTips", "BOOLEAN NOT NULL DEFAULT 1" ),
        new DbColumn( p_tableName, "basketSize", "INT NOT NULL DEFAULT 64" ),
        new DbColumn( p_tableName, "ringsWidth", "INT NOT NULL DEFAULT 2" ),
        new DbColumn( p_tableName, "editAddedLink", "BOOLEAN NOT NULL DEFAULT 1" ),
        new DbColumn( p_tableName, "lastIconDir", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "lastImportDir", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "textIconProps", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "basketBackColor", "CHAR( 9 ) NOT NULL DEFAULT '#FF2997FF'" ),
        new DbColumn( p_tableName, "ringsColor", "CHAR( 9 ) NOT NULL DEFAULT '#FF1600FF'" ),
        new DbColumn( p_tableName, "ringsMouseOverColor", "CHAR( 9 ) NOT NULL DEFAULT '#FFF5F100'" ),
        new DbColumn( p_tableName, "currentBuild", "varchar NOT NULL DEFAULT '2000-01-01 00:00:00'" ),
        new DbColumn( p_tableName, "dgvWidthTitle", "INT DEFAULT 200" ),
        new DbColumn( p_tableName, "dgvWidthDescription", "INT DEFAULT 200" ),
        new DbColumn( p_tableName, "dgvWidthUrl", "INT DEFAULT 200" ),
        new DbColumn( p_tableName, "dgvWidthOpenCount", "INT DEFAULT 50" ),
        new DbColumn( p_tableName, "dgvWidthLastOpened", "INT DEFAULT 120" ),
        new DbColumn( p_tableName, "dgvWidthAddDateTime", "INT DEFAULT 120" ),
        new DbColumn( p_tableName, "sounds", "BOOLEAN DEFAULT 1" ),
        new DbColumn( p_tableName, "ringsAnimation", "BOOLEAN DEFAULT 1" ),
        new DbColumn( p_tableName, "simpleSearchList", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "keepSearchOpen", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "favouritesFirst", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "keepSearchFilter", "INT DEFAULT 0" ),
        new DbColumn( p_tableName, "searchTagsAny", "BOOLEAN DEFAULT 1" ),
        new DbColumn( p_tableName, "searchFilter", " VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "searchPageId", "INT DEFAULT 0" ),
        new DbColumn( p_tableName, "backupDir", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "backupWarning", "INT DEFAULT 0" ),
        new DbColumn( p_tableName, "lastBackup", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "tagRequired", "BOOLEAN DEFAULT 0" ),
        new DbColumn( p_tableName, "autoClearTextFilter", "BOOLEAN DEFAULT 0" ),
      };

      return dbColumns;
    }

    /// <summary>
    /// Required columns of the lynkz table, in the same name-plus-definition form as the settings
    /// list.
    /// </summary>
    public static List<DbColumn> GetRequiredLynkzColumnsDefinitions(string p_tableName)
    {
      List<DbColumn> dbColumns = new List<DbColumn>()
      {
        new DbColumn( p_tableName, "lynkId", "INTEGER CONSTRAINTid PRIMARY KEY ON CONFLICT IGNORE AUTOINCREMENT NOT NULL UNIQUE DEFAULT 0" ),
        new DbColumn( p_tableName, "title", "VARCHAR NOT NULL DEFAULT '' COLLATE NOCASE" ),
        new DbColumn( p_tableName, "address", "VARCHAR NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT '' COLLATE NOCASE" ),
        new DbColumn( p_tableName, "textIconProps", "VARCHAR DEFAULT ''" ),
        new DbColumn( p_tableName, "lynkIcon", "BLOB" ),
        new DbColumn( p_tableName, "description", "VARCHAR NOT NULL DEFAULT '' COLLATE NOCASE" ),
        new DbColumn( p_tableName, "browserId", "INT NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "addDateTime", "VARCHAR NOT NULL DEFAULT CURRENT_TIMESTAMP" ),
        new DbColumn( p_tableName, "openCount", "INT NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "lastOpened", "VARCHAR DEFAULT '2024-01-01 00:00:00'" ),
        new DbColumn( p_tableName, "favourite", "BOOLEAN NOT NULL DEFAULT 0" )
      };

      return dbColumns;
    }

    /// <summary>
    /// Required columns of the browsers table.
    /// </summary>
    public static List<DbColumn> GetRequiredBrowsersColumnsDefinitions(string p_tableName)
    {
      List<DbColumn> dbColumns = new List<DbColumn>()
      {
        new DbColumn( p_tableName, "browserId", "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT 1" ),
        new DbColumn( p_tableName, "browserName", "VARCHAR NOT NULL DEFAULT ''" ),
        new DbColumn( p_tableName, "filePath", "VARCHAR NOT NULL UNIQUE ON CONFLICT IGNORE DEFAULT ''" )
      };

      return dbColumns;
    }

    /// <summary>
    /// Required columns of the tags table.
    /// </summary>
    public static List<DbColumn> GetRequiredTagsColumnsDefinitions(string p_tableName)
    {
      List<DbColumn> dbColumns = new List<DbColumn>()
      {
        new DbColumn( p_tableName, "tagId", "INTEGER PRIMARY KEY AUTOINCREMENT UNIQUE" ),
        new DbColumn( p_tableName, "tagName", "VARCHAR NOT NULL ON CONFLICT IGNORE UNIQUE COLLATE NOCASE" ),
        new DbColumn( p_tableName, "selected", "BOOLEAN DEFAULT 0" )
      };

      return dbColumns;
    }

    /// <summary>
    /// Required columns of the itemMetrics table, one row per named item with its position, size
    /// and flags.
    /// </summary>
    public static List<DbColumn> GetRequiredItemMetricsColumnsDefinitions(string p_tableName)
    {
      List<DbColumn> dbColumns = new List<DbColumn>()
      {
        new DbColumn( p_tableName, "name", "VARCHAR NOT NULL UNIQUE DEFAULT ''" ),
        new DbColumn( p_tableName, "left", "INT NOT NULL DEFAULT 20"),
        new DbColumn( p_tableName, "top", "INT NOT NULL DEFAULT 200" ),
        new DbColumn( p_tableName, "width", "INT NOT NULL DEFAULT 100" ),
        new DbColumn( p_tableName, "height", "INT NOT NULL DEFAULT 100" ),
        new DbColumn( p_tableName, "topmost", "BOOL NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "inTaskbar", "BOOL NOT NULL DEFAULT 0" ),
        new DbColumn( p_tableName, "gridProps", "VARCHAR NOT NULL DEFAULT ''" )
      };

      return dbColumns;
    }

    /// <summary>
    /// Returns the currentBuild stored for userId 0, or "2000-01-01 00:00:00" whenever no usable
    /// value can be read. The connection is always closed in finally, whether or not it was opened.
    /// </summary>
    internal static string GetOldAppBuild()
    {
      string oldAppBuild = "";
      try
      {
        SQLiteCommand cmd = new SQLiteCommand(GarnoRen.DbManage.cnMainConnection);

        cmd.CommandText = "SELECT currentBuild FROM settings WHERE userId = 0;";
        if (DbManage.OpenMainConnection("dbs123"))
        {
          // If no row matches, ExecuteScalar returns null and the cast gives null, which the check
          // below replaces. A NULL column value comes back as DBNull, so the cast throws and the
          // catch supplies the fallback.
          oldAppBuild = (string)cmd.ExecuteScalar();
        }
        cmd.Dispose();

        // This also covers the case where the connection failed to open and oldAppBuild kept its
        // initial empty string.
        if (string.IsNullOrEmpty(oldAppBuild))
        {
          oldAppBuild = "2000-01-01 00:00:00"; // oldest application build
        }

      }
      catch (Exception ex)
      {
        ErrorMessage.Show("Cannot read program build", ex.Message, "dbs132", ex.ToString());
        oldAppBuild = "2000-01-01 00:00:00";
      }
      finally
      {
        GarnoRen.DbManage.CloseMainConnection(true, "dbs139");
      }

      return oldAppBuild;
    }
  }

  /// <summary>
  /// A plain data holder. DdlString holds only the type and constraints, not the column name.
  /// </summary>
  public class DbColumn
  {
    public string TableName { get; set; } 
    public string ColumnName { get; set; }
    public string DdlString { get; set; }

    public DbColumn(string p_tableName, string p_columnName, string p_DdlString)
    {
      this.TableName = p_tableName;
      this.ColumnName = p_columnName;
      this.DdlString = p_DdlString;
    }

  }
}
