/*
 * Stores each window's position, size, topmost and taskbar flags, and a grid properties string in
 * the itemMetrics table. ReadMetricsDict loads every row into a dictionary keyed by window name,
 * and WriteItemMetrics writes one row. Both open the shared main connection and close it in a
 * finally block, so the connection is closed again even when a query throws.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace GarnoRen
{
    /// <summary>
    /// Place and size of one window, one row of the itemMetrics table.
    /// </summary>
    public class ItemMetrics
    {
        public string Name { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Topmost { get; set; }
        public bool InTaskbar { get; set; }
        /// <summary>
        /// Starts as an empty string, and a null value is also written as an empty string.
        /// </summary>
        public string GridProps { get; set; } = "";
    }

    /// <summary>
    /// Window name to its metrics.
    /// </summary>
    public class MetricsDict : Dictionary<string, ItemMetrics> { }

    internal static class UiMetrics
    {
        /// <summary>
        /// Reads every itemMetrics row. Before the table exists (a first start) it is empty.
        /// </summary>
        internal static MetricsDict ReadMetricsDict()
        {
            MetricsDict metrics = new MetricsDict();
            try
            {
                DbManage.OpenMainConnection("uim30");
                // The early return still passes through finally, so the connection is closed.
                if (!DbManage.TableExists("itemMetrics", false)) { return metrics; }
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM itemMetrics;", DbManage.cnMainConnection))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ItemMetrics item = new ItemMetrics
                        {
                            Name = reader.GetString("name"), Left = reader.GetInt32("left"), Top = reader.GetInt32("top"),
                            Width = reader.GetInt32("width"), Height = reader.GetInt32("height"), Topmost = reader.GetBoolean("topmost"),
                            InTaskbar = reader.GetBoolean("inTaskbar"), GridProps = reader.GetString("gridProps")
                        };
                        // A later row with the same name replaces an earlier one in the
                        // dictionary.
                        metrics[item.Name] = item;
                    }
                }
            }
            finally
            {
                DbManage.CloseMainConnection(false, "uim46");
            }
            return metrics;
        }

        /// <summary>
        /// Stores one window's entry, replacing the one of the same name.
        /// </summary>
        internal static void WriteItemMetrics(ItemMetrics p_item)
        {
            try
            {
                DbManage.OpenMainConnection("uim56");
                // SQLite's INSERT OR REPLACE deletes any row that clashes with the new one on a
                // unique key before inserting. The brackets quote column names such as left, which
                // is an SQL keyword.
                using (SQLiteCommand cmd = new SQLiteCommand("INSERT OR REPLACE INTO itemMetrics ([name], [left], [top], [width], [height], [topmost], [inTaskbar], [gridProps]) " +
                    "VALUES (@name, @left, @top, @width, @height, @topmost, @inTaskbar, @gridProps);", DbManage.cnMainConnection))
                {
                    cmd.Parameters.AddWithValue("@name", p_item.Name);
                    cmd.Parameters.AddWithValue("@left", p_item.Left);
                    cmd.Parameters.AddWithValue("@top", p_item.Top);
                    cmd.Parameters.AddWithValue("@width", p_item.Width);
                    cmd.Parameters.AddWithValue("@height", p_item.Height);
                    cmd.Parameters.AddWithValue("@topmost", p_item.Topmost);
                    cmd.Parameters.AddWithValue("@inTaskbar", p_item.InTaskbar);
                    cmd.Parameters.AddWithValue("@gridProps", p_item.GridProps ?? "");
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                DbManage.CloseMainConnection(false, "uim73");
            }
        }
    }
}
