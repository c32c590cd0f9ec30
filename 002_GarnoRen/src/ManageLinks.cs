/*
 * Stores bookmark records, tags and the bookmark–tag link table in a SQLite database, and opens,
 * imports and exports those bookmarks. Nearly every database method builds a command on the shared
 * static DbManage.cnMainConnection, opens it just before executing and closes it afterwards, so
 * the methods depend on one another not leaving that connection open. Adding a bookmark runs
 * AddLynkAndReport, then AddLynkToDb, which first calls LynkUrlExists, then inserts, then calls
 * ReadLynkFromDb to return the stored row. Opening a bookmark starts the shell or a configured
 * browser, then RegisterLastUse updates the usage counters. The HTML exports write records already
 * in memory, and the folder export joins them with tag pairs read from the lookup connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaneLio;

namespace GarnoRen;

/// <summary>
/// Static holder for bookmark database operations, shared bookmark state and the favicon HTTP
/// clients; it has no instance members.
/// </summary>
public class ManageLinks
{
  // INIT SERVICE CLIENTS
  // ===============================================================
  public static void InitFaviconServices()
  {
    // Each base address comes from the application settings and falls back to a built-in default
    // when the key is missing. An HttpClient rejects changes to BaseAddress or Timeout once it has
    // sent its first request, so this must run before any request goes through these clients.
    FaviconServiceClient1.BaseAddress = new Uri(ConfigurationManager.AppSettings["FaviconService1"] ?? "https://favicon.twenty.com/");
    FaviconServiceClient2.BaseAddress = new Uri(ConfigurationManager.AppSettings["FaviconService2"] ?? "https://icon.horse/icon/");
    FaviconServiceClient3.BaseAddress = new Uri(ConfigurationManager.AppSettings["FaviconService3"] ?? "https://api.statvoo.com/favicon/?url=");
    // A slow favicon service then fails after six seconds instead of the default 100-second
    // HttpClient timeout.
    FaviconServiceClient1.Timeout = TimeSpan.FromSeconds(6);
    FaviconServiceClient2.Timeout = TimeSpan.FromSeconds(6);
    FaviconServiceClient3.Timeout = TimeSpan.FromSeconds(6);
  }
  
  /// <summary>
  /// Cached bookmark list shared with other code; GetIconsInList counts over it.
  /// </summary>
  internal static List<Lynk> LynkList { get; set; } = new();
  public static Lynk? CurrentLink { get; set; }

  /// <summary>
  /// Both values are copied from Program when this class is first initialized, so later changes to
  /// Program's values are not seen here.
  /// </summary>
  public static string exeDir = Program.StartupFolder;
  public static string dbFile = Program.DatabaseFile;

  /// <summary>
  /// The three clients are shared for the whole run and only get their settings through
  /// InitFaviconServices.
  /// </summary>
  public static HttpClient FaviconServiceClient1 = new HttpClient();
  public static HttpClient FaviconServiceClient2 = new HttpClient();
  public static HttpClient FaviconServiceClient3 = new HttpClient();
  /// <summary>
  /// Reused by both OpenLynk overloads, which reset and rebuild it before every launch.
  /// </summary>
  private static ProcessStartInfo? processStartInfoWebPage = null;

  // OPEN FILE OR FOLDER
  // =================================================================================
  public static void OpenWithDefaultProgram(string p_arguments)
  {
    using Process fileopener = new Process();
    // Passing the argument to explorer makes the shell open a file in its associated program, or
    // show a folder.
    fileopener.StartInfo.FileName = "explorer";
    fileopener.StartInfo.Arguments = p_arguments;

    fileopener.Start();
  }
  // Add link in database
  // =============================================================================
  // Returns a bookmark with id -2 if link already existed; -3 if empty.
  //
  public static Lynk AddLynkToDb(Lynk p_lynk)
  {
    // The result carries its status in LynkId: -3 for a null input, -2 for an address that already
    // exists or a UNIQUE violation, -1 for any other SQLite error, otherwise the id of the new
    // row.
    Lynk r_newLynk = new Lynk();

    if (p_lynk == null)
    {
      r_newLynk.LynkId = -3;
      return r_newLynk;
    }

    //Check if the link is already in the bookmarks list
    if (LynkUrlExists(p_lynk.Address, true))
    {
      r_newLynk.LynkId = -2;
      return r_newLynk; //Already added
    }

    if(string.IsNullOrEmpty(p_lynk.Title))
    {
      // The passed-in object itself is changed, so the caller sees these defaults too.
      p_lynk.Title = "No webpage title found";
    }

    if(string.IsNullOrEmpty(p_lynk.Description))
    {
      p_lynk.Description = "";
    }

    // Write favurl to new record in database
    byte[] photobuff;

    SQLiteCommand cmd = new SQLiteCommand();
    cmd.Connection = DbManage.cnMainConnection;
    cmd.Parameters.AddWithValue("@title", p_lynk.Title); 
    cmd.Parameters.AddWithValue("@address", p_lynk.Address); 
    cmd.Parameters.AddWithValue("@description", p_lynk.Description);
    if (p_lynk.LynkIcon != null)
    {
      // The icon is stored as a PNG blob built by BitmapTools; the 64 is passed through to it
      // unchanged.
      photobuff = BitmapTools.MakeBlobFromBitmap(p_lynk.LynkIcon, ImageFormat.Png, 64);
      cmd.Parameters.AddWithValue("@lynkIcon", photobuff);
    }
    else
    {
      // The parameter is still added when there is no icon, so the @lynkIcon placeholder in the
      // INSERT always has a binding.
      cmd.Parameters.AddWithValue("@lynkIcon", null);
    }

    string sql = "INSERT INTO lynkz (title, address, lynkIcon, description ) "
                              + "VALUES (@title, @address, @lynkIcon, @description);";

    try
    {
      DbManage.OpenMainConnection("mal81");
      cmd.CommandText = sql;
      cmd.ExecuteNonQuery();
      // Reading the row back by the id from GetIdentity gives the caller the new id and any column
      // values the database filled in, such as the open count and dates.
      r_newLynk = ReadLynkFromDb(DbManage.GetIdentity("lynkz", "lynkId"));
      DbManage.CloseMainConnection(false, "mal91");
    }
    catch(NullReferenceException nr_e)
    {
      InfoBox.Display("Error mal250 " + nr_e.Message);
    }
    catch(SQLiteException sql_e)
    {
      // A UNIQUE constraint error counts as a duplicate and gets the same -2 code as the
      // pre-check, so callers handle both cases in one branch.
      if (sql_e.Message.Contains("UNIQUE"))
      {
          InfoBox.Display("This page is already bookmarked ", "No bookmark added", 2000);
          r_newLynk.LynkId = -2;
      }
      else
      {
          InfoBox.Display("Error mal250 " + sql_e.Message);
          r_newLynk.LynkId = -1;
      }
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal91");
    }

    return r_newLynk;
  }

  /// <summary>
  /// Returns the ids of every bookmark linked to the tag. It opens and closes the connection
  /// directly instead of through DbManage, and after an error it shows the error and returns the
  /// ids collected up to that point.
  /// </summary>
  internal static List<int> ReadLynkIdsWithTag(int p_tagId)
  {
    var lynkIds = new List<int>();
    try
    {
        if (DbManage.cnMainConnection.State != ConnectionState.Open)
        {
            DbManage.cnMainConnection.Open();
        }

        SQLiteCommand cmd = new SQLiteCommand();
        cmd.Connection = DbManage.cnMainConnection;
        // The id is an int, so the text added to the SQL can only be an optionally signed run of
        // digits.
        cmd.CommandText = "SELECT lynkId FROM lynkzXtags WHERE tagId == " + p_tagId.ToString() + ";";

        DataTable dt = new DataTable("");
        SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
        da.Fill(dt);

        foreach (DataRow row in dt.Rows)
        {
            int data = Convert.ToInt32(row["lynkId"]);
            lynkIds.Add(data);
        }
    }
    catch(Exception e)
    {
        InfoBox.Display(e.ToString());
    }

    if (DbManage.cnMainConnection.State != ConnectionState.Closed)
    {
        DbManage.cnMainConnection.Close();
    }

    return lynkIds;
  }

  /// <summary>
  /// Yields every start position of pattern in input, lazily, one at a time. The idx++ after each
  /// hit restarts the search one character later, so overlapping hits are found: for input "aaa"
  /// and pattern "aa", it finds 0, restarts at 1 and finds 1, restarts at 2, gets -1 and stops.
  /// string.IndexOf(string, int) compares using the current culture.
  /// </summary>
  public static IEnumerable<int> IndexOfAll(string input, string pattern)
  {
      int idx = 0;
      while (idx >= 0)
      {
          idx = input.IndexOf(pattern, idx);
          if (idx >= 0)
            yield return idx;
          else
            yield break;
          idx++;
      }
  }

  /// <summary>
  /// Returns the new tag's id, or -1 when anything fails. Exceptions from the open, the insert or
  /// the identity lookup are swallowed with no message.
  /// </summary>
  internal static int AddTagToDb(string p_tag)
  {
    int r_tagId=-1;

    try
    {
      // The connection is closed again after the try, whether or not the insert worked.
      if (DbManage.cnMainConnection.State != ConnectionState.Open)  DbManage.cnMainConnection.Open();

      SQLiteCommand cmd = new SQLiteCommand();
      cmd.Connection = DbManage.cnMainConnection;
      cmd.Parameters.AddWithValue("@tagName", p_tag);

      string sql = "INSERT INTO tags (tagName ) "
                                + "VALUES (@tagName);";

      cmd.CommandText = sql;
      cmd.ExecuteNonQuery();
      r_tagId = DbManage.GetIdentity("tags", "tagId");
    }
    catch {}

    if (DbManage.cnMainConnection.State != ConnectionState.Closed) DbManage.cnMainConnection.Close();
    return r_tagId;
  }

  /// <summary>
  /// Adds one bookmark–tag link row. Failures are swallowed, so the caller gets no sign that the
  /// link was not created.
  /// </summary>
  internal static void AddTagToLynk(int p_lynkId, int p_tagId)
  {
    try
    {
      DbManage.OpenMainConnection("mal193"); 
      SQLiteCommand cmd = new SQLiteCommand();
      cmd.Connection = DbManage.cnMainConnection;
      cmd.CommandText = "INSERT INTO lynkzXtags (lynkId, tagId ) VALUES (" 
                          + p_lynkId.ToString() + "," + p_tagId.ToString() + ");";
      cmd.ExecuteNonQuery();
    }
    catch 
    {
    }    
    DbManage.CloseMainConnection(true, "mal204");
  }

  /// <summary>
  /// Parameterized delete of one link row. Deleting a pair that does not exist affects zero rows
  /// and is not reported.
  /// </summary>
  internal static void RemoveTagFromLynk(int p_lynkId, int p_tagId)
  {
    try
    {
      DbManage.OpenMainConnection("mal207");
      SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
      cmd.Parameters.AddWithValue("@lynkId", p_lynkId);
      cmd.Parameters.AddWithValue("@tagId", p_tagId);
      cmd.CommandText = "DELETE FROM lynkzXtags WHERE lynkId = @lynkId AND tagId = @tagId;";
      cmd.ExecuteNonQuery();
    }
    catch
    {
    }
    DbManage.CloseMainConnection(true, "mal219");
  }

  // =============================================================================
  internal static bool UpdateTagInDb(int p_tagId, string p_TagName)
  {
    bool r_success = true;

    try
    {
      DbManage.OpenMainConnection("mal213");
      SQLiteCommand cmd = new SQLiteCommand();
      cmd.Connection = DbManage.cnMainConnection;
      cmd.Parameters.AddWithValue("@tagName", p_TagName);

      if (p_tagId > 0)
      {
        cmd.CommandText = "UPDATE tags SET tagName = @tagName WHERE tagId = " + p_tagId.ToString() + ";";
        if (cmd.ExecuteNonQuery() == 0)
        {
          Note.Display("Tag not updated", 2000, General.CursorPos(10), Note.ColorYellow);
        }
      }
      else
      {   
        cmd.CommandText = "INSERT INTO tags (tagName) VALUES (@tagName);";
        if (cmd.ExecuteNonQuery() == 0)
        {
          Note.Display("Tag not added", 2000, General.CursorPos(10), Note.ColorYellow);
        }
      }
      DbManage.CloseMainConnection(false, "mal226");
    }
    catch (Exception e)
    {
      InfoBox.Display(e.Message, "Tag not saved (mal226)");
      r_success = false;
      DbManage.CloseMainConnection(false, "mal226");
    }
    return r_success;
  }

  // ==============================================================
  internal static int AssignTagsToLynkzInDb(int p_tagId, List<int> p_lynkIds)
  {
    if (p_tagId <= 0 || p_lynkIds.Count == 0)
    {
      return 0;
    }

      int assignedLynks = 0;

      try
      {
        DbManage.OpenMainConnection("mal240");
        SQLiteCommand cmd = new SQLiteCommand();
        // One command is prepared once and reused; only the @lynkId value changes on each pass.
        cmd.Parameters.AddWithValue("@lynkId", 0);
        cmd.Parameters.AddWithValue("@tagId", p_tagId);
        cmd.Connection = DbManage.cnMainConnection;
        cmd.CommandText = "INSERT INTO lynkzXtags (lynkId, tagId) VALUES(@lynkId, @tagId);";

        foreach (var lynk in p_lynkIds)
        {
          cmd.Parameters["@lynkId"].Value = lynk;
          // Each successful insert adds its affected-row count (1) to the total. An exception ends
          // the loop early, so for ids [4, 7, 9] where the insert for 7 fails, the result is 1.
          int delta = cmd.ExecuteNonQuery();
          assignedLynks = assignedLynks + delta;
        }
        DbManage.CloseMainConnection(false, "mal255");
      }
      catch (Exception e)
      {
        InfoBox.Display(e.ToString());
      }

    return assignedLynks;
  }

  // =============================================================================
  internal static bool RemoveTagFromAllBookmarksInDb(int p_tagId)
  {
    bool r_success = true;

    try
    {
      DbManage.OpenMainConnection("mal268");
      DbCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
      cmd.CommandText = "DELETE FROM lynkzXtags WHERE tagId == " + p_tagId.ToString() + ";";
      cmd.ExecuteNonQuery();
    }
    catch 
    {
      Note.Display("Cannot remove this tag from all bookmarks", 3000, Note.ColorOrange);
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal280");
    }
    return r_success;
  }

  // ============================================================
  internal static bool DeleteTagInDb(int p_tagId)
  {
    bool r_success = true;

    try
    {
      DbManage.OpenMainConnection("mal291");
      SQLiteCommand cmd = new SQLiteCommand() { Connection = DbManage.cnMainConnection, Transaction = DbManage.cnMainConnection.BeginTransaction(),
        CommandText = "DELETE FROM lynkzXtags WHERE tagId = " + p_tagId.ToString() + ";" };
      cmd.ExecuteNonQuery();
      cmd.CommandText = "DELETE FROM tags WHERE tagId = " + p_tagId.ToString() + ";";
      cmd.ExecuteNonQuery();
      if (cmd.Transaction != null) 
      {
        cmd.Transaction.Commit();
      }
    }
    catch (Exception e)
    {
      InfoBox.Display(e.ToString(), "Cannot delete this tag");
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal307");
    }

    return r_success;
  }

  // ============================================================
  internal static bool SaveLynk(Lynk p_lynk, bool p_updateLastUse)
  {
    try
    {
      byte[]? photobuff = null;
      if (p_lynk.LynkIcon != null)
      {
        photobuff = BitmapTools.MakeBlobFromBitmap(p_lynk.LynkIcon, ImageFormat.Png, 64);
        if (photobuff == null)
        {
          return false;
        }
      }

      string date = General.MakeDateStringYMDHHMMSS(DateTime.Now, false);

      SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
      cmd.Parameters.AddWithValue("@id", p_lynk.LynkId);
      cmd.Parameters.AddWithValue("@browserId", p_lynk.BrowserId);
      cmd.Parameters.AddWithValue("@title", p_lynk.Title);
      cmd.Parameters.AddWithValue("@description", p_lynk.Description);
      cmd.Parameters.AddWithValue("@address", p_lynk.Address);
      cmd.Parameters.AddWithValue("@textIconProps", p_lynk.TextIconProps);
      // photobuff stays null when the bookmark has no icon, so the saved row's icon is set to that
      // null value.
      cmd.Parameters.AddWithValue("@lynkIcon", photobuff);
      cmd.Parameters.AddWithValue("@favourite", p_lynk.Favourite);
      // @lastUse is always bound but only used by the first statement. With p_updateLastUse false,
      // the stored lastOpened value is left as it was. openCount and addDateTime are never written
      // here.
      cmd.Parameters.AddWithValue("@lastUse", p_lynk.LastOpened);      

      if (p_updateLastUse)
        cmd.CommandText = "UPDATE lynkz SET browserId = @browserId, title = @title, description = @description, " + 
        "address = @address, textIconProps = @textIconProps, lynkIcon = @lynkIcon, favourite = @favourite, lastOpened = @lastUse " + 
        "WHERE lynkId = @id;";
      else
        cmd.CommandText = "UPDATE lynkz SET browserId = @browserId, title = @title, description = @description, " + 
        "address = @address, textIconProps = @textIconProps, lynkIcon = @lynkIcon, favourite = @favourite " +
        "WHERE lynkId = @id;";

      // The connection is opened only after the command is fully built, so an error while building
      // it needs no open connection.
      DbManage.OpenMainConnection("mal332");
      cmd.ExecuteNonQuery();
    }
    catch (SQLiteException e)
    {
      ErrorMessage.Show("Cannot update this bookmark", e.Message, "mal297");
      return false;
    }
    catch (Exception e)
    {
      ErrorMessage.Show("Cannot update this bookmark", e.Message, "mal301", e.ToString());
      return false;
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal346");
    }
  
    return true;
  }

  // ============================================================
  internal static bool RemoveLynk(int p_lynk)
  {
    try
    {
      SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
      cmd.Parameters.AddWithValue("@id", p_lynk);
      cmd.CommandText = "DELETE FROM lynkz WHERE lynkId = @id;";
      DbManage.OpenMainConnection("mal359");
      cmd.ExecuteNonQuery();
    }
    catch (SQLiteException e)
    {
      ErrorMessage.Show("Cannot remove this bookmark", e.Message, "mal294");
      return false;
    }
    catch (Exception e)
    {
      ErrorMessage.Show("Cannot remove this bookmark", e.Message, "mal299", e.ToString());
      return false;
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal373");
    }

    // Runs the unfiltered read after the finally block has closed the connection.
    ReadLynkzFromDatabaseToList("", "", "");
    return true;
  }

  // ======================================================================
  public static List<Lynk> ReadLynkzFromDatabaseToList(string p_textFilterString, string p_tagFilterString, string p_sortString)
  {
    if (p_textFilterString != string.Empty)
    {
        p_textFilterString = " WHERE " + p_textFilterString;

        if (p_tagFilterString != string.Empty)
        {
          p_tagFilterString = " AND (" + p_tagFilterString + ")" ;
        }
    }
    else if (p_tagFilterString != string.Empty)
    {
       p_tagFilterString = " WHERE (" + p_tagFilterString + ")" ;
    }

    if (p_sortString.Trim() != string.Empty)
    {
      p_sortString = " ORDER BY " + p_sortString;
    }

    int cntOk = 0;
    int cntFail = 0;
    Lynk linkRecord;
    Bitmap? iconImage = null;

    List<Lynk> lynkz = new List<Lynk>();

    SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
    string strCmd = "SELECT * FROM lynkz " + p_textFilterString + p_tagFilterString + p_sortString + ";";
    cmd.CommandText = strCmd;

    DataTable dt = new DataTable();
    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
    // Fill is outside the try block, so query errors reach the caller. A data adapter opens a
    // closed connection for the fill and closes it again afterwards.
    da.Fill(dt);
    int numRecords = dt.Rows.Count;

    // No matching rows returns an empty list, never null.
    if (numRecords == 0)
    {
      return lynkz;
    }

    try
    {
      for (int i = 0; i < numRecords; i++)
      {
        linkRecord = new Lynk();
        DataRow dr = dt.Rows[i];

        linkRecord.LynkId = Convert.ToInt32(dr["lynkId"]);
        linkRecord.BrowserId = Convert.ToInt32(dr["browserId"]);
        linkRecord.Title = dr["title"].ToString();
        linkRecord.Description = dr["description"].ToString();
        linkRecord.Address = dr["address"].ToString();
        linkRecord.TextIconProps = dr["textIconProps"].ToString();
        try
        {
          // A failed icon conversion only bumps a counter. The row is still added, without that
          // icon.
          object blobPhoto = dr["lynkIcon"];

          if (blobPhoto != null)
          {
            iconImage = DbManage.MakeBitmapFromBlob(blobPhoto);            
            cntOk++;
          }
          else
          {
            cntFail++;
          }
        }
        catch
        {
          cntFail++;
        }

        if(iconImage != null)
        {
          linkRecord.LynkIcon = iconImage;
        }

        linkRecord.Description = dr["description"].ToString();
        linkRecord.OpenCount = Convert.ToInt32(dr["openCount"]);

        // The date columns are copied only when they hold a string. A NULL column (DBNull) leaves
        // the Lynk's own default.
        if (dr["lastOpened"].GetType() == typeof(string))
        {
          linkRecord.LastOpened = dr["lastOpened"].ToString();
        }
        if (dr["addDateTime"].GetType() == typeof(string))
        {
          linkRecord.AddDateTime = dr["addDateTime"].ToString();
        }
        // The cast needs the column value to be a boxed bool. An invalid cast, like any other
        // error in the loop, stops the loop, so the rows added so far are returned.
        linkRecord.Favourite = (bool)dr["favourite"];

        lynkz.Add(linkRecord);
      }
    }
    catch (Exception ee)
    {
      InfoBox.Display(ee.ToString(), "Error mal400");
    }
    finally
    {
      // The connection is closed directly and then also through DbManage.
      if (DbManage.cnMainConnection.State != ConnectionState.Closed)
      {
        DbManage.cnMainConnection.Close();
      }

      DbManage.CloseMainConnection(false, "mal452");
      cmd.Dispose();
    }
    return lynkz;
  }

  /// <summary>
  /// Returns only bookmarks with no tag. The LEFT JOIN gives such a bookmark a single row with a
  /// NULL t.lynkId, which COUNT does not count, so its tagCount is 0. p_textFilterString follows
  /// "AND" directly, so it must be a valid condition; for example, "1 = 1" returns every untagged
  /// bookmark.
  /// </summary>
  public static List<Lynk> ReadLynkzWithoutTagsFromDbToList(string p_textFilterString, string p_sortString)
  {
    if (p_sortString != string.Empty)
    {
      p_sortString = " ORDER BY " + p_sortString;
    }

    int cntOk = 0;
    int cntFail = 0;
    Lynk linkRecord;
    Bitmap? iconImage = null;

    List<Lynk> lynkz = new List<Lynk>();

    SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
    string strCmd = "SELECT COUNT(t.lynkId) as tagCount, l.* FROM lynkz l " +
              "LEFT JOIN lynkzXtags t ON t.lynkId = l.lynkId GROUP BY l.lynkId HAVING tagCount = 0 AND " +  p_textFilterString + p_sortString + ";";
    cmd.CommandText = strCmd;

    DataTable dt = new DataTable();
    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
    // As in the filtered read, query errors from Fill reach the caller.
    da.Fill(dt);
    int numRecords = dt.Rows.Count;

    if (numRecords == 0)
    {
      return lynkz;
    }

    try
    {
    
      for (int i = 0; i < numRecords; i++)
      {
        linkRecord = new Lynk();
        DataRow dr = dt.Rows[i];

        linkRecord.LynkId = Convert.ToInt32(dr["lynkId"]);
        linkRecord.BrowserId = Convert.ToInt32(dr["browserId"]);
        linkRecord.Title = dr["title"].ToString();
        linkRecord.Description = dr["description"].ToString();
        linkRecord.Address = dr["address"].ToString();
        linkRecord.TextIconProps = dr["textIconProps"].ToString();
        linkRecord.Favourite = (bool)dr["favourite"];

        try
        {
          object blobPhoto = dr["lynkIcon"];

          if (blobPhoto != null)
          {
            iconImage = DbManage.MakeBitmapFromBlob(blobPhoto);            
            cntOk++;
          }
          else
          {
            cntFail++;
          }
        }
        catch
        {
          cntFail++;
        }

        if(iconImage != null)
        {
          linkRecord.LynkIcon = iconImage;
        }

        linkRecord.Description = dr["description"].ToString();
        linkRecord.OpenCount = Convert.ToInt32(dr["openCount"]);

        if (dr["lastOpened"].GetType() == typeof(string))
        {
          linkRecord.LastOpened = dr["lastOpened"].ToString();
        }
        if (dr["addDateTime"].GetType() == typeof(string))
        {
          linkRecord.AddDateTime = dr["addDateTime"].ToString();
        }

        lynkz.Add(linkRecord);
      }
    }
    catch (Exception ee)
    {
      InfoBox.Display(ee.ToString(), "Error mal400");
      Console.WriteLine(ee.ToString());
    }
    finally
    {
      DbManage.CloseMainConnection(false, "mal516");
    }
    return lynkz;
  }

  /// <summary>
  /// Reads one bookmark with a data reader. With no matching row, the freshly created Lynk comes
  /// back unchanged, and OpenLynk treats its LynkId of 0 as "not found". A NULL in a column read
  /// with GetString or GetInt32 throws, which is caught and shown, and the fields set up to that
  /// point are returned.
  /// </summary>
  public static Lynk ReadLynkFromDb(int p_lynkId)
  {
    Lynk linkRecord = new Lynk();
    Bitmap? iconImage = null;

    SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
    string strCmd = "SELECT * FROM lynkz WHERE lynkId = " + p_lynkId.ToString() + ";";
    cmd.CommandText = strCmd;

    try
    {
      DbManage.OpenMainConnection("mal530");
      using (cmd)
      {
        SQLiteDataReader r = cmd.ExecuteReader();

        while (r.Read())
        {
          linkRecord = new Lynk();

          linkRecord.LynkId = r.GetInt32("lynkId");
          linkRecord.BrowserId = r.GetInt32("browserId");
          linkRecord.Title = r.GetString("title");
          linkRecord.Description = r.GetString("description");
          linkRecord.Address = r.GetString("address");
          linkRecord.OpenCount = r.GetInt32("openCount");
          linkRecord.LastOpened = r.GetString("lastOpened");
          linkRecord.AddDateTime = r.GetString("addDateTime");
          linkRecord.Favourite = r.GetBoolean("favourite");

          try
          {
            // Icon decoding errors are swallowed, so a bad blob only means the bookmark has no
            // icon.
            object blobPhoto = r.GetFieldValue<object>("lynkIcon");

            if (blobPhoto != null)
            {
                iconImage = DbManage.MakeBitmapFromBlob(blobPhoto);
            }
          }
          catch { }

          if(iconImage != null)
          {
             linkRecord.LynkIcon = iconImage;
          }
        }
      }
    }
    catch (Exception ee)
    {
        InfoBox.Display(ee.ToString(), "mal409");
    }
    finally
    {
        DbManage.CloseMainConnection(false, "mal563");
    }
    return linkRecord;
  }

  /// <summary>
  /// An id of 0 is ignored. Otherwise the stored setting is updated first, then the copy in memory.
  /// </summary>
  internal static void SetAsSearchPage(int p_lynkId)
  {
    if (p_lynkId == 0) return;

    DbManage.UpdateSettingValue("searchPageId", p_lynkId, 0);
    Settings.SearchPageId = p_lynkId;
  }

  /// <summary>
  /// 0 means no search page, which OpenSearchLynk detects with its &lt;= 0 check.
  /// </summary>
  internal static void ClearSearchPage()
  {
    Settings.SearchPageId = 0;
    DbManage.UpdateSettingValue("searchPageId", 0, 0);
  }

  internal static void OpenSearchLynk()
  {
    if (Settings.SearchPageId <= 0)
    {
      InfoBox.Display("To set a search page: \nAdd a bookmark for your search page, then edit the bookmark\nand click the button 'Set as search provider'", "No search page assigned");
      return;
    }

    // The setting is passed as p_checkConnection too, so the network check runs only when the
    // setting is on.
    OpenLynk(Settings.SearchPageId, Settings.CheckInternetState);
  }

  // ====================================================================
  internal static bool OpenLynk(int p_lynkId, bool p_checkConnection)
  {
    string webBrowserPath = "";
    Lynk l = ReadLynkFromDb(p_lynkId);

    if (l == null || l.LynkId == 0)
    {
      InfoBox.Display("Cannot find bookmark", "mal431 (bookmark " + p_lynkId.ToString() + ")", 3000); 
      return false;
    }
    
    if (Settings.CheckInternetState && p_checkConnection)
    {
       if (!InternetConnection.IsNetworkAvailable())
       {
          Note.Display("No Internet connection", 2000);
          return true;
       }
    }
  
    processStartInfoWebPage = null;

    try
    {
      processStartInfoWebPage = new ProcessStartInfo();

      // The quoted address is only used on the shell path. For a specific browser, it is replaced
      // further down by the address without quotes.
      processStartInfoWebPage.Arguments = "\"" + l.Address + "\"";

      // BrowserId 0 means the shell's default handler opens the address through explorer. Any
      // other id is resolved to an executable path by ManageWebBrowsers, and a missing file stops
      // the launch.
      if (l.BrowserId == 0)
      {
         processStartInfoWebPage.UseShellExecute = true;
         processStartInfoWebPage.FileName = "explorer";
         Process.Start(processStartInfoWebPage);
         // Usage is recorded only after Process.Start returns without throwing.
         RegisterLastUse(l);
      }
      else
      {
          processStartInfoWebPage.UseShellExecute = false;
          webBrowserPath = ManageWebBrowsers.GetWebBrowserPath(l.BrowserId);

          if (File.Exists(webBrowserPath) == false)
          {
            Note.Display("Web browser file not found", 3000, Note.ColorYellow);
            return false;
          }
          
          processStartInfoWebPage.FileName = webBrowserPath;
          processStartInfoWebPage.Arguments = l.Address;
        
          Process.Start(processStartInfoWebPage);
          RegisterLastUse(l);
      }

      return true;
    }
    catch (Exception e)
    {
      InfoBox.Display("Cannot open link:\n" + e.Message, "Error mal573");
      return false;
    }
  }

  /// <summary>
  /// Same launch logic as the id overload, but it uses the fields of the passed object as they are,
  /// with no database read. A null bookmark returns false without any message.
  /// </summary>
  internal static bool OpenLynk(Lynk p_lynk, bool p_checkConnection)
  {
    string webBrowserPath = "";

    if (p_lynk == null)
    {
      return false;
    }

    if (Settings.CheckInternetState && p_checkConnection)
    {
      if (!InternetConnection.IsNetworkAvailable())
      {
          Note.Display("No Internet connection", 2000);
          return true;
      }
    }
    
    processStartInfoWebPage = null;

    try
    {
      processStartInfoWebPage = new ProcessStartInfo();

      processStartInfoWebPage.Arguments = "\"" + p_lynk.Address + "\"";

      if (p_lynk.BrowserId == 0)
      {
        processStartInfoWebPage.UseShellExecute = true;
        processStartInfoWebPage.FileName = "explorer";
        Process.Start(processStartInfoWebPage);
        RegisterLastUse(p_lynk);
      }
      else
      {
          processStartInfoWebPage.UseShellExecute = false;
          webBrowserPath = ManageWebBrowsers.GetWebBrowserPath(p_lynk.BrowserId);

          if (File.Exists(webBrowserPath) == false)
          {
            Note.Display("Web browser file not found", 3000, Note.ColorYellow);
            return false;
          }
          
          processStartInfoWebPage.FileName = webBrowserPath;
          processStartInfoWebPage.Arguments = p_lynk.Address;
        
          Process.Start(processStartInfoWebPage);
          RegisterLastUse(p_lynk);
      }

      return true;
    }
    catch (Exception e)
    {
      InfoBox.Display("Cannot open link:\n" + e.Message, "Error mal573");
      return false;
    }
  }

  // increase the open count by 1 and record last use
  //
  internal static bool RegisterLastUse(Lynk p_lynk)
  {
    if (p_lynk.LynkId == 0)
    {
       Note.Display("New bookmark not registered", 2000, Note.ColorOrange);
       return false;
    }

    bool r_success = false;

    SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);
    string strCmd = "SELECT openCount FROM lynkz WHERE lynkId = " + p_lynk.LynkId.ToString() + ";";
    cmd.CommandText = strCmd;

    try
    {
      DbManage.OpenMainConnection("mal634");
      // The count is read fresh from the database, not taken from the Lynk object, so a stored
      // count of 4 becomes 5 whatever p_lynk.OpenCount holds.
      int opens = (int)cmd.ExecuteScalar();

      if (opens >= 0)
      {
        opens++;

        SQLiteCommand cmdwrite = new SQLiteCommand(DbManage.cnMainConnection);
        // The time is written with DateTime.ToString(), in the current culture's format, not with
        // the format helper used elsewhere for dates.
        string strCmd2 = "UPDATE lynkz SET openCount = " + opens.ToString() + ", lastOpened = '" + DateTime.Now.ToString() + "' WHERE lynkId = " + p_lynk.LynkId.ToString() + ";";
        cmdwrite.CommandText = strCmd2;

        cmdwrite.ExecuteNonQuery();
        r_success = true;
      }
    }
    catch (Exception ee)
    {
      InfoBox.Display(ee.ToString(), "Error at man646");
      r_success = false;
    }
    finally
    {
        DbManage.CloseMainConnection(false, "mal662");
    }

    return r_success;
  }

  /// <summary>
  /// A null bookmark resets the open count and last-use date of every row. Otherwise only that
  /// bookmark's row is reset. The fixed early date marks "never opened".
  /// </summary>
  internal static bool ResetUseData(Lynk p_lynk)
  {
    bool r_success = false;
    string strCmd;

    SQLiteCommand cmd = new SQLiteCommand(DbManage.cnMainConnection);

    if (p_lynk == null)
    {
      strCmd = "UPDATE lynkz SET openCount = 0, lastOpened = '2000-01-01 00:00:00';";
    }
    else
    {
      strCmd = "UPDATE lynkz SET openCount = 0, lastOpened = '2000-01-01 00:00:00' WHERE lynkId = " + p_lynk.LynkId.ToString() + ";";
    }

    cmd.CommandText = strCmd;

    try
    {
      DbManage.OpenMainConnection("mal679");
      cmd.ExecuteNonQuery();
      r_success = true;
    }
    catch
    {
      r_success = false;
    }
    finally
    {
        DbManage.CloseMainConnection(false, "mal689");
    }

    return r_success;
  }

  // =======================================================================================================
  internal static bool LynkUrlExists(string p_lynkAddress, bool p_silent)
  {
    bool result = false;
    SQLiteCommand cmd = new SQLiteCommand();
    cmd.Connection = DbManage.cnMainConnection;
    cmd.Parameters.AddWithValue("@address", p_lynkAddress.Trim());
    
    string strCmd = "SELECT COUNT (*) FROM lynkz WHERE address LIKE @address;";
    cmd.CommandText = strCmd;

    try
    {
      DbManage.OpenMainConnection("mal877");
      if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
      {
        result = true;
      }
      else
      {
        result = false;
      }
    }
    catch (Exception ee) 
    {
      InfoBox.Display(ee.Message, "mal632");
    }
    finally
    {
        DbManage.CloseMainConnection(false, "mal890");
    }

    // The dialog is shown only for a match when p_silent is false; AddLynkToDb always passes true.
    if (result == true && p_silent == false)
    {
      InfoBox.Display("The page:\n" + p_lynkAddress + "\n is already in the bookmarks list; not added", "Link already exists");
    }

    return result;
  }

  /// <summary>
  /// Counts the bookmarks in LynkList that have an icon; an empty list gives 0.
  /// </summary>
  internal static int GetIconsInList()
  {
      int r_cnt = 0;
      foreach(Lynk l in LynkList)
      {
        if(l.LynkIcon != null)
        {
           r_cnt += 1;
        }
      }
      return r_cnt;
  }

  // Removed records are identified by lynk id.
  // Returns 1 if the removal was committed, 0 otherwise.
  internal static int RemoveBookmarksById(List<int> p_bookmarks)
  {
    int r_success = 0;

    SQLiteCommand cmdRemove = new SQLiteCommand(DbManage.cnMainConnection);
    SQLiteCommand cmdRemoveX = new SQLiteCommand(DbManage.cnMainConnection);
    // Both commands share the same placeholder, and it gets a new value for each id in the loop.
    cmdRemove.Parameters.AddWithValue("@id", 0);
    cmdRemoveX.Parameters.AddWithValue("@id", 0);
    cmdRemoveX.CommandText = "DELETE FROM lynkzXtags WHERE lynkId = @id;";
    cmdRemove.CommandText = "DELETE FROM lynkz WHERE lynkId = @id;";

    DbManage.OpenMainConnection("mal962");

    SQLiteTransaction transaction = DbManage.cnMainConnection.BeginTransaction();
    
    try
    {
      foreach (var bookmark in p_bookmarks)
      {
        cmdRemove.Parameters["@id"].Value = bookmark;
        cmdRemoveX.Parameters["@id"].Value = bookmark;
        // An error on one id is shown and the loop moves on, so the commit still keeps the deletes
        // that worked.
        try
        {
          cmdRemove.ExecuteNonQuery();
          cmdRemoveX.ExecuteNonQuery();
        }
        catch (SQLiteException e)
        {
          ErrorMessage.Show("Cannot remove this bookmark", e.Message, "mal806");
        }
        catch (Exception e)
        {
          ErrorMessage.Show("Cannot remove this bookmark", e.Message, "mal809", e.ToString());
        }
      }
      // The commit happens before the list is reloaded, so the reload sees the deletions. If the
      // commit or the reload throws, the outer catch rolls back and returns 0.
      transaction.Commit();
      DbManage.CloseMainConnection(false, "mal986");

      ReadLynkzFromDatabaseToList("", "", "");

      r_success++;
    }
    catch
    {
      InfoBox.Display("Could not remove all selected bookmarks", "mal709");
      transaction.Rollback();
      DbManage.CloseMainConnection(false, "mal997");
      return r_success;
    }

    return r_success;
  }

  public static void MakeTagsLynkzList()
  {
    SQLiteCommand cmd = new SQLiteCommand("SELECT x.*, t.*, l.* FROM lynkzXtags x " +
                                "INNER JOIN tags t ON t.tagId = x.tagId INNER JOIN lynkz l ON l.lynkId = x.lynkId ORDER BY t.tagName, l.title;", DbManage.cnLookupConnection);

    DbManage.OpenConnection(DbManage.cnLookupConnection, "");

    cmd.ExecuteNonQuery();

    DataTable dt = new DataTable();
    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);

    da.Fill(dt);

    int lastLynkId = -1;

    foreach (DataRow row in dt.Rows)
    {
        if (Convert.ToInt32(row["lynkId"]) != lastLynkId)
        {
            lastLynkId = Convert.ToInt32(row["lynkId"]);
        }
    }
  }
  // Creates a Netscape compatible bookmark file (for use in Firefox)
  // from the record selection list
  //
  internal static bool GenerateHtmlBookmarksFile(List<Lynk> p_bookmarks, string p_filePath)
  {
    bool result = false;

    if (File.Exists(p_filePath))
    {
      if (InfoBox.Display("The file " + p_filePath + " already exists.\nDo you want to overwrite it?", "File exists", "Yes", DialogResult.Yes, "No", DialogResult.No) != DialogResult.Yes)
      {
        return false;
      }
    }

    try
    {
      using TextWriter tw = new StreamWriter(p_filePath);
      tw.WriteLine("<!DOCTYPE NETSCAPE-Bookmark-file-1>");
      tw.WriteLine("<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=UTF-8\">");
      tw.WriteLine("<TITLE>Bookmarks</TITLE>");
      tw.WriteLine("<H1>Bookmarks</H1>");
      tw.WriteLine("<DL><p>");
      tw.WriteLine("<DT><H3 ADD_DATE=\"0\" LAST_MODIFIED=\"0\" PERSONAL_TOOLBAR_FOLDER=\"true\">Bookmarks</H3>");
      foreach (var item in p_bookmarks)
      {
        tw.Write("<DT><A HREF=\"");
        // Address, description and title are HTML-encoded, so quotes and angle brackets cannot
        // break the attribute or element markup.
        tw.Write(WebUtility.HtmlEncode(item.Address)  + "\"");
        
        if (!string.IsNullOrEmpty(item.Description))
        {
          tw.Write(" DESCRIPTION=\"" + WebUtility.HtmlEncode(item.Description) + "\"");
        }

        // No real dates are exported; every entry gets a zero ADD_DATE.
        tw.Write(" ADD_DATE=\"0\"");
        if (item.LynkIcon != null)
        {
          // The icon goes in as an inline base64 PNG data URI inside the ICON attribute.
          tw.Write(" ICON=\"data:image/png;base64,");
          tw.Write(BitmapTools.MakeBase64StringFromBitmap(item.LynkIcon, ImageFormat.Png));
          tw.Write("\"");
        }
        tw.Write(">");    // if not present, Firefox skips the link
        tw.Write(WebUtility.HtmlEncode(item.Title));
        tw.Write("</A>");
        tw.WriteLine("");
      }
      tw.Write("</DL><p>");
      tw.Write("");
      result = true;
      tw.Close();
    }
    catch (Exception ee)
    {
      InfoBox.Display(ee.Message, "Error mal755");
    }
    return result;
  }
  // ==================================

  public static List<tagsXlynkz> MakeTagsXLynkzList()
  {
    List<tagsXlynkz> tagsXlynkz = new List<tagsXlynkz>();

    SQLiteCommand cmd = new SQLiteCommand("SELECT tagId, lynkId FROM lynkzXtags ORDER BY tagId;", DbManage.cnLookupConnection);
    DbManage.OpenConnection(DbManage.cnLookupConnection, "");

    DataTable dt = new DataTable();
    SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
    da.Fill(dt);

    foreach (DataRow row in dt.Rows)
    {
        tagsXlynkz.Add(new tagsXlynkz(Convert.ToInt32(row["tagId"]), Convert.ToInt32(row["lynkId"])));
    }

    return tagsXlynkz;
  }

  /// <summary>
  /// Plain pair of one tag id and one bookmark id, taken from a link-table row.
  /// </summary>
  public class tagsXlynkz
  {
    public int tagId { get; set; }
    public int lynkId { get; set; }

    public tagsXlynkz() {}

    public tagsXlynkz(int p_tagId, int p_lynkId)
    {
      tagId= p_tagId;
      lynkId = p_lynkId;
    }
  }

// Creates a Netscape compatible bookmark file (for use in Firefox)
// from the record selection list
//
  internal static bool GenerateHtmlBookmarksFileWithFolders(List<Tag> p_tagsList, List<Lynk> p_bookmarks, string p_filePath)
  {
    bool result = false;

    if (File.Exists(p_filePath))
    {
      if (InfoBox.Display("The file " + p_filePath + " already exists.\nDo you want to overwrite it?", "File exists", "Yes", DialogResult.Yes, "No", DialogResult.No) != DialogResult.Yes)
      {
        return false;
      }
    }

    List<tagsXlynkz>tagsXLynkzList = MakeTagsXLynkzList();

    if (tagsXLynkzList.Count == 0)
    {
      return false;
    }

    try
    {
      // Inner joins in memory keep only the pairs whose tag is in p_tagsList and whose bookmark is
      // in p_bookmarks. Bookmarks with no tag are left out, and a bookmark with two tags appears
      // in both folders. Sorting by tag name, then title, keeps each tag's entries next to each
      // other, which the folder loop relies on.
      var joinedlist = tagsXLynkzList
        .Join(p_tagsList, x => x.tagId, t => t.TagId,
              (x, t) => new { x, t })
        .Join(p_bookmarks, a => a.x.lynkId, l => l.LynkId,
              (a, l) => new { a, l })
        .OrderBy(a => a.a.t.TagName)
        .ThenBy(a => a.l.Title)
        .Select(a => new { tag = a.a.t.TagName, title = a.l.Title, address = a.l.Address, icon = a.l.LynkIcon32, desc = a.l.Description })
        .ToList();

      string lastTag = "";
      bool firstTag = false;

      using TextWriter tw = new StreamWriter(p_filePath);
      tw.WriteLine("<!DOCTYPE NETSCAPE-Bookmark-file-1>");
      tw.WriteLine("<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=UTF-8\">");
      tw.WriteLine("<TITLE>Bookmarks</TITLE>");
      tw.WriteLine("<H1>Bookmarks</H1>");
      tw.WriteLine("<DL><p>");
      tw.WriteLine("<DT><H3 ADD_DATE=\"0\" LAST_MODIFIED=\"0\" PERSONAL_TOOLBAR_FOLDER=\"true\">Bookmarks</H3>");

      // A new folder starts when the tag name changes. firstTag closes the previous folder's list
      // before the next header. For tags A, A, B, the output is header A, its list with two links,
      // a close, then header B and its list.
      foreach (var x in joinedlist)
      {   
        if(x.tag != lastTag)
        {
          lastTag = x.tag;
          if (firstTag) tw.WriteLine("</DL><p>");
          tw.WriteLine("<DT><H3 ADD_DATE = \"0\" LAST_MODIFIED = \"0\" > "
          + WebUtility.HtmlEncode(x.tag) + " </H3>");
          tw.WriteLine("<DL><p>");
        
          firstTag = true;
        }

        tw.Write("<DT><A HREF=\"");
        tw.Write(WebUtility.HtmlEncode(x.address)  + "\"");
        
        if (!string.IsNullOrEmpty(x.desc))
        {
          tw.Write(" DESCRIPTION=\"" + WebUtility.HtmlEncode(x.desc) + "\"");
        }

        tw.Write(" ADD_DATE=\"0\"");
        // The icon comes from LynkIcon32 and is only written when it is exactly a Bitmap.
        if (x.icon != null && x.icon.GetType() == typeof(Bitmap))
        {
          tw.Write(" ICON=\"data:image/png;base64,");
          tw.Write(BitmapTools.MakeBase64StringFromBitmap(x.icon, ImageFormat.Png));
          tw.Write("\"");
        }
        tw.Write(">");    // if not present, Firefox skips the link
        tw.Write(WebUtility.HtmlEncode(x.title));
        tw.Write("</A>");
        tw.WriteLine("");
      }

      // The first close ends the last tag folder and the second ends the outer list.
      tw.WriteLine("</DL><p>");
      tw.WriteLine("</DL><p>");
      tw.Write("");
      result = true;
      tw.Close();
    }
    catch (Exception ee)
    {
      InfoBox.Display(ee.Message, "Error mal755");
    }
    return result;
  }

  /// <summary>
  /// Imports one URL shortcut file as a bookmark. A null or empty path returns false without
  /// reading anything.
  /// </summary>
  internal static bool AddLynkFromUrlFile(string p_urlFile, Form p_callerForm)
  {
    bool result = false;

    if (p_urlFile == null || string.IsNullOrEmpty(p_urlFile))
    {
      return result;
    }

    if (p_urlFile.Length == 0)
    {
      return result;
    }

#pragma warning disable CA1416 // os compatible
    Font noteFont = new Font("Arial", 11, FontStyle.Bold);
#pragma warning restore CA1416 // os compatible

    Lynk urlLink = MakeLynkFromUrlFile(p_urlFile);
    return AddLynkAndReport(urlLink, p_callerForm);
  }

  // Adds one bookmark with the notes, sounds and edit dialog of its result (file and text drops)
  internal static bool AddLynkAndReport(Lynk urlLink, Form p_callerForm)
  {
    bool result;
    Font noteFont = new Font("Arial", 11, FontStyle.Bold);
    int addLynkResult = AddLynkToDb(urlLink).LynkId;

    switch(addLynkResult)
    {
      case -1:
        Note.Display("Bookmark could not be added", 2000, noteFont, Note.ColorYellow);
        result = false;
      break;
      case -2:
        Note.Display("Bookmark was already in list", 2000, noteFont);
        result = false;
      break;
      case -3:
        Note.Display("Bookmark not created", 2000, noteFont, Note.ColorYellow);
        result = false;
      break;
      default:
        Note.Display("Bookmark added", 2000, noteFont);
        result = true;
      break;
    }

    if (addLynkResult >= 0) // Successfully added url to bookmark list
    {
      // The new id is copied into the caller's object so the edit dialog works on the stored row.
      urlLink.LynkId = addLynkResult;

      if (Settings.SoundEffects == true)
      {
        Sound.PlayWav(Properties.Resources.slurp1);
      }

      // Trigger edit of new bookmmark?
      if (Settings.EditAddedLink == true)
      {
        // The edit dialog is modal and owned by the calling form, so this method waits until the
        // dialog closes.
        using (EditLynk f = new EditLynk(urlLink) { Visible = false })
        {
          f.ShowDialog(p_callerForm);
        }
      }
    }
    else
    {
      if (Settings.SoundEffects == true)
      {
        Sound.PlayWav(Properties.Resources.crumble1);
      }
    }

    ReadLynkzFromDatabaseToList("", "", "");
    ManageTags.ReadTagsFromDatabaseToList();

    return result;
  }

  // Get Lynk result from a windows "url" link file
  public static Lynk MakeLynkFromUrlFile(string p_path)
  {
    IEnumerable<string> urlFileStr = File.ReadLines(p_path);

    string extractedFileName = General.PathPart(p_path, FilePathInfoType.File);

    string extractedExt = General.PathPart(p_path, FilePathInfoType.Ext);

    Lynk r_Lynk = new Lynk();

    Bitmap? pageIcon;

      foreach (var line in urlFileStr)
      {
        if (line.StartsWith("URL=") == true && line.Length > 6)
        {
          r_Lynk.Address = line.Substring(line.IndexOf("URL=") + 4);
          r_Lynk.Title = extractedFileName;
          r_Lynk.Description = "";

          if (InternetConnection.IsNetworkAvailable() == true)
          {
             Note.Display("Getting an icon from the website ....", 12000);
             // Fetching the favicon may block while the long note is shown; the note is closed as
             // soon as the fetch returns.
             pageIcon = BitmapTools.Get3Favicons(r_Lynk.Address, true, 64);
             Note.CloseNote();
             r_Lynk.LynkIcon = pageIcon;
          }
          else
          {
            Note.Display("Cannot get an icon without Internet connection", 3000);
            r_Lynk.LynkIcon = null;
          }
        }
        r_Lynk.OpenCount = 0;
        r_Lynk.LastOpened = General.MakeDateStringYMDHHMMSS(DateTime.Now, false);
        RegisterLastUse(r_Lynk);
      }

    return r_Lynk;
  }

  private static Regex linkParser = new Regex(@"\b(?:https?://|www\.)\S+\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);

  /// <summary>
  /// Returns the matches in text order, keeping duplicates. Text with no matches returns an empty
  /// list.
  /// </summary>
  public static List<string> GetLinksInText(string p_text)
  {
    var r_linkList = new List<string>();

    foreach (Match m in linkParser.Matches(p_text))
    {
      r_linkList.Add(m.Value);
    }

    return r_linkList;
  }
}
