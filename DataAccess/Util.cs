namespace DataAccess
{
    using System;

    /// <summary>
    /// Util class.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Converts to datetime.
        /// </summary>
        public static DateTime? ConvertToDateTime(object data)
        {
            // Only DBNull maps to null. A null reference goes on to Convert, which returns
            // DateTime.MinValue. A string is parsed with the current culture, and an unparsable
            // one throws FormatException.
            if (data == DBNull.Value)
                return null;
            return Convert.ToDateTime(data);
        }

        /// <summary>
        /// Converts to datetime.
        /// </summary>
        public static DateTime ConvertToDateTime(object data, DateTime defaultValue)
        {
            // The default is used only for DBNull, not for a null reference.
            if (data == DBNull.Value)
                return defaultValue;
            return Convert.ToDateTime(data);
        }

        /// <summary>
        /// Converts to int.
        /// </summary>
        public static int? ConvertToInt32(object data)
        {
            if (data == DBNull.Value)
                return null;
            // Doubles round to even: 2.5 gives 2 and 3.5 gives 3. Out-of-range values throw
            // OverflowException, and null gives 0.
            return Convert.ToInt32(data);
        }

        /// <summary>
        /// Converts to int.
        /// </summary>
        public static int ConvertToInt32(object data, int defaultValue)
        {
            if (data == DBNull.Value)
                return defaultValue;
            // A null reference gives 0, not defaultValue.
            return Convert.ToInt32(data);
        }

        /// <summary>
        /// Converts to long.
        /// </summary>
        public static long? ConvertToInt64(object data)
        {
            if (data == DBNull.Value)
                return null;
            // Rounding and overflow behave as in ConvertToInt32, over the long range.
            return Convert.ToInt64(data);
        }

        /// <summary>
        /// Converts to long.
        /// </summary>
        public static long ConvertToInt64(object data, long defaultValue)
        {
            if (data == DBNull.Value)
                return defaultValue;
            return Convert.ToInt64(data);
        }

        /// <summary>
        /// Converts to decimal.
        /// </summary>
        public static decimal? ConvertToDecimal(object data)
        {
            if (data == DBNull.Value)
                return null;
            // A null reference gives 0. A string parses with the current culture, so "1,5" reads
            // differently per locale.
            return Convert.ToDecimal(data);
        }

        /// <summary>
        /// Converts to decimal.
        /// </summary>
        public static decimal ConvertToDecimal(object data, decimal defaultValue)
        {
            if (data == DBNull.Value)
                return defaultValue;
            return Convert.ToDecimal(data);
        }

        /// <summary>
        /// Converts to bool.
        /// </summary>
        public static bool? ConvertToBoolean(object data)
        {
            if (data == DBNull.Value)
                return null;
            // Numbers map to true when nonzero. Strings must be "true" or "false", ignoring case.
            // A null reference gives false.
            return Convert.ToBoolean(data);
        }

        /// <summary>
        /// Converts to bool.
        /// </summary>
        public static bool ConvertToBoolean(object data, bool defaultValue)
        {
            if (data == DBNull.Value)
                return defaultValue;
            // A null reference gives false, not defaultValue.
            return Convert.ToBoolean(data);
        }
    }
}
