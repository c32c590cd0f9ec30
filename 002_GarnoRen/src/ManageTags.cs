/*
 * Reads the tags table into Tag objects sorted by name, answers whether any tag in the shared
 * TagsList is selected, lists the tag ids linked to one lynk through lynkzXtags, and writes the
 * selected flag back either for every tag or for one. The read methods work on the shared main
 * connection and close it when they finish, while the two update methods open their own connection
 * from dbConnString. Errors are caught and shown through InfoBox, so callers get an empty or
 * partial list, or no change, instead of an exception. Tag is a plain holder of id, name, two
 * flags and the selection state, and TagPlusLynks adds a list of Lynk to it.
 */
using Microsoft.VisualBasic;
using QuaneLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using static GarnoRen.DbManage;
using static System.Data.DataRowExtensions;

namespace GarnoRen
{
    class ManageTags
    {
        #region tags
        /// <summary>
        /// Starts as an empty list, so IsTagFilterActive can scan it before anything is loaded;
        /// nothing in this class assigns it, and ReadTagsFromDatabaseToList returns its own new
        /// list instead of storing it here.
        /// </summary>
        public static List<Tag> TagsList { get; set; } = new List<Tag>();
        /// <summary>
        /// Returns one Tag per row, ordered by tagName, with OldValue and NewValue reset to false
        /// and Selected taken from the stored column; if the query or a row conversion throws, the
        /// tags added before that point are returned.
        /// </summary>
        public static List<Tag> ReadTagsFromDatabaseToList()
        {
            Tag tagLine = new Tag();
            List<Tag> tagsList = new List<Tag>();

            // The command is bound to the shared main connection here but only runs after
            // OpenMainConnection inside the try, so a failure to open is caught like any other
            // error.
            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = "SELECT * FROM tags ORDER BY tagName";
            SQLiteDataAdapter Dap = new SQLiteDataAdapter(Cmd);
            DataTable tb = new DataTable("tags");

            try
            {
                OpenMainConnection("mal705");
                using (Cmd)
                {
                    Dap.Fill(tb);

                    foreach (DataRow line in tb.Rows)
                    {
                        //LINES ARE CLASSES - THEY DON'T EXIST OUTSIDE THE FOR LOOP OR THE ADDED REF WILL CHANGE WITH EACH LINE AND SCREW THE DATASET
                        tagLine = new Tag();
                        // Convert.ToInt32 takes whatever numeric type the provider boxes for
                        // tagId, whereas a direct cast to int would need the boxed value to be
                        // exactly an int.
                        tagLine.TagId = Convert.ToInt32(line["tagId"]);
                        tagLine.TagName = line["tagName"].ToString();
                        tagLine.OldValue = tagLine.NewValue = false;
                        // This direct cast needs the value boxed as Boolean; any other type,
                        // DBNull included, throws InvalidCastException, which ends the loop and
                        // leaves only the tags read so far.
                        tagLine.Selected = (Boolean)line["selected"];
                        tagsList.Add(tagLine);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBox.Display(ex.ToString(), "mat621");
            }
            finally
            {
                // Runs after a fill that succeeded as well as one that failed, so the shared
                // connection is not left open.
                CloseMainConnection(false, "mal723");
            }
            return tagsList;
        }
        /// <summary>
        /// True as soon as at least one tag in TagsList is selected; an empty list gives false.
        /// </summary>
        internal static bool IsTagFilterActive()
        {
            int sum = 0;
            foreach (Tag tag in TagsList)
            {
                if (tag.Selected) { sum++; }
            }
            return sum > 0;
        }

        /// <summary>
        /// Returns the tagId of every lynkzXtags row for the given lynk, or an empty list when
        /// there are none or the query fails; the connection is opened only if it is not already
        /// open, but the finally closes it in either case.
        /// </summary>
        internal static List<int> ReadTagIdsOfLynk(int p_lynkId)
        {
            List<int> tagsIds = new List<int>();
            try
            {
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                SQLiteCommand Cmd = new SQLiteCommand();
                Cmd.Connection = cnMainConnection;
                // The id is an int, so its text adds only digits and a possible minus sign to the
                // SQL.
                Cmd.CommandText = "SELECT tagId FROM lynkzXtags WHERE lynkId == " + p_lynkId.ToString() + ";";
                DataTable tb = new DataTable("");
                SQLiteDataAdapter Dap = new SQLiteDataAdapter(Cmd);
                Dap.Fill(tb);
                foreach (DataRow b in tb.Rows)
                {
                    int tagId = Convert.ToInt32(b["tagId"]);
                    tagsIds.Add(tagId);
                }
            }
            catch (Exception ex)
            {
                QuaneLio.InfoBox.Display(ex.ToString());
            }
            finally
            {
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            return tagsIds;
        }
        /// <summary>
        /// Sets selected to 0 on every tags row through a connection of its own, closing it on both
        /// the success path and the error path.
        /// </summary>
        public static void ClearSelectedStateInDb()
        {
            SQLiteConnection connection = new SQLiteConnection(dbConnString);
            SQLiteCommand Cmd = new SQLiteCommand(
               "UPDATE tags SET selected = 0;",
               connection);
            try
            {
                OpenConnection(connection, "mat77");
                Cmd.ExecuteNonQuery();
                CloseConnection(connection, false, "mat77");
            }
            catch (Exception ex)
            {
                InfoBox.Display(ex.ToString(), "Could not clear selected tags (mat94)");
                CloseConnection(connection, false, "mat77");
                return;
            }
            return;
        }
        public static void UpdateTagSelectedState(int p_tagId, bool p_select)
        {
            SQLiteConnection connection = new SQLiteConnection(dbConnString);
            // BoolToSqliteBoolean supplies the stored form of the flag, and the WHERE clause
            // limits the update to one tag; an id that matches no row updates nothing and raises
            // no error.
            SQLiteCommand Cmd = new SQLiteCommand(
               "UPDATE tags SET selected = " + General.BoolToSqliteBoolean(p_select).ToString() + " WHERE tagId =" + p_tagId.ToString(),
               connection);
            try
            {
                OpenConnection(connection, "mat94");
                Cmd.ExecuteNonQuery();
                CloseConnection(connection, false, "mat96");
            }
            catch (Exception ex)
            {
                InfoBox.Display(ex.ToString(), "Could not clear selected tags (mat109)");
                CloseConnection(connection, false, "mat96");
                return;
            }
            return;
        }
        #endregion
    }
    public class Tag
    {
        public Tag() { }
        /// <summary>
        /// Copies all five properties into a new instance, so changing the copy's flags leaves the
        /// source unchanged.
        /// </summary>
        public Tag(Tag p_tag)
        {
            this.TagId = p_tag.TagId;
            this.TagName = p_tag.TagName;
            this.OldValue = p_tag.OldValue;
            this.NewValue = p_tag.NewValue;
            this.Selected = p_tag.Selected;
        }

        /// <summary>
        /// Flags not passed in start as false.
        /// </summary>
        public Tag(int p_tagId, string p_tagName)
        {
            this.TagId = p_tagId;
            this.TagName = p_tagName;
            this.OldValue = false;
            this.NewValue = false;
            this.Selected = false;
        }

        public Tag(int p_tagId, string p_tagName, Boolean p_oldValue, Boolean p_newValue)
        {
            this.TagId = p_tagId;
            this.TagName = p_tagName;
            this.OldValue = p_oldValue;
            this.NewValue = p_newValue;
            this.Selected = false;
        }

        public Tag(int p_tagId, string p_tagName, Boolean p_oldValue, Boolean p_newValue, Boolean p_selected)
        {
            TagId = p_tagId;
            TagName = p_tagName;
            OldValue = p_oldValue;
            NewValue = p_newValue;
            Selected = p_selected;
        }

        public int TagId { get; set; }
        public string TagName { get; set; }
        public Boolean OldValue { get; set; }
        public Boolean NewValue { get; set; }
        public Boolean Selected { get; set; }
    }
    public class TagPlusLynks : Tag
    {
        public TagPlusLynks() { }
        public TagPlusLynks(List<Lynk> p_lynksList)
        {
            this.TagLynks = p_lynksList;
        }
        /// <summary>
        /// Starts as an empty list; the list constructor replaces it with the caller's own list
        /// object, so later changes made through either reference are visible through both.
        /// </summary>
        public List<Lynk> TagLynks = new List<Lynk>();
    }
}
