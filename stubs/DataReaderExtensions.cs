// Stand-in for the by-column-name reader calls of newer .NET (System.Data.DataReaderExtensions),
// which net48 lacks: each looks the column up with GetOrdinal and calls the reader's own method.
using System.Data.Common;

namespace System.Data
{
    public static class DataReaderExtensions
    {
        public static int GetInt32(this DbDataReader reader, string name) => reader.GetInt32(reader.GetOrdinal(name));
        public static string GetString(this DbDataReader reader, string name) => reader.GetString(reader.GetOrdinal(name));
        public static bool GetBoolean(this DbDataReader reader, string name) => reader.GetBoolean(reader.GetOrdinal(name));
        public static object GetValue(this DbDataReader reader, string name) => reader.GetValue(reader.GetOrdinal(name));
        public static T GetFieldValue<T>(this DbDataReader reader, string name) => reader.GetFieldValue<T>(reader.GetOrdinal(name));
    }
}
