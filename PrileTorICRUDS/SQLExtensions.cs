using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PrileTor.ICRUDS.SQLExtensions
{
    /// <summary>
    /// Turns a record into a statement for the accounting database. Each result is a small JSON
    /// document: the parameterized T-SQL under "query" and the parameter values under "parameters",
    /// so no value is ever part of the SQL text. The table is the record's type name; the scalar
    /// properties are its columns.
    /// </summary>
    public static class SQLExtensions
    {
        /// <summary>
        /// Statement that stores the record: an update of the row with the same UID, or an insert.
        /// </summary>
        public static string GetExportQuery<T>(this T record) where T : class
        {
            var values = GetColumnValues(record);
            var table = string.Format("[dbo].[{0}]", typeof(T).Name);
            var insert = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table,
                string.Join(", ", values.Keys.Select(c => "[" + c + "]")),
                string.Join(", ", values.Keys.Select(c => "@" + c)));
            if (!values.ContainsKey("UID"))
            {
                return ToDocument(insert, values);
            }

            var update = string.Format("UPDATE {0} SET {1} WHERE [UID] = @UID", table,
                string.Join(", ", values.Keys.Where(c => c != "UID").Select(c => string.Format("[{0}] = @{0}", c))));
            return ToDocument(string.Format("IF EXISTS (SELECT 1 FROM {0} WHERE [UID] = @UID) {1} ELSE {2}", table, update, insert), values);
        }

        /// <summary>
        /// Statement that marks the record with the record's UID of the subscription as cancelled.
        /// </summary>
        public static string GetCancelUpdateExportQuery<T>(this T record) where T : class
        {
            var values = GetColumnValues(record);
            var parameters = new Dictionary<string, object>
            {
                { "UID", values.ContainsKey("UID") ? values["UID"] : null },
                { "SubscriptionID", values.ContainsKey("SubscriptionID") ? values["SubscriptionID"] : null },
                { "Cancelled", true }
            };
            return ToDocument(string.Format("UPDATE [dbo].[{0}] SET [Cancelled] = @Cancelled WHERE [UID] = @UID AND [SubscriptionID] = @SubscriptionID", typeof(T).Name), parameters);
        }

        /// <summary>
        /// Statement that deletes the record with the given UID of the given subscription.
        /// </summary>
        public static string GetDeleteExportQuery<T>(this T record, string subscription, string uid) where T : class
        {
            var parameters = new Dictionary<string, object> { { "UID", uid }, { "SubscriptionID", subscription } };
            return ToDocument(string.Format("DELETE FROM [dbo].[{0}] WHERE [UID] = @UID AND [SubscriptionID] = @SubscriptionID", typeof(T).Name), parameters);
        }

        /// <summary>
        /// The readable scalar properties of the record (text, numbers, dates, GUIDs and flags).
        /// </summary>
        private static Dictionary<string, object> GetColumnValues(object record)
        {
            var values = new Dictionary<string, object>();
            foreach (PropertyInfo property in record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (property.CanRead && property.GetIndexParameters().Length == 0 &&
                    (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)))
                {
                    values[property.Name] = property.GetValue(record, null);
                }
            }
            return values;
        }

        private static string ToDocument(string query, Dictionary<string, object> parameters)
        {
            var json = new StringBuilder("{\"query\":").Append(Quote(query)).Append(",\"parameters\":{");
            json.Append(string.Join(",", parameters.Select(p => Quote("@" + p.Key) + ":" + ToJsonValue(p.Value))));
            return json.Append("}}").ToString();
        }

        private static string ToJsonValue(object value)
        {
            if (value == null) return "null";
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is DateTime) return Quote(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
            if (value is string || value is Guid || value is Enum || value is char) return Quote(value.ToString());
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Quote(string text)
        {
            var quoted = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\') quoted.Append('\\').Append(c);
                else if (c < ' ') quoted.AppendFormat("\\u{0:x4}", (int)c);
                else quoted.Append(c);
            }
            return quoted.Append('"').ToString();
        }
    }
}
