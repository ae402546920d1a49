/*
 * Converts each [DataColumn] property between its C# value and the value SQLite stores. ToDbValue
 * maps property values to stored values: null becomes DBNull, a referenced row becomes its id, a
 * date becomes text in DateFormat, a flag becomes 1 or 0, an enum becomes its number, and a float
 * becomes a double. FromDbValue reverses this for a given property type. Read and Write apply
 * these conversions to one entry's property. SqlType and the conversions look at the type under
 * any Nullable wrapper.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Data.Provider
{
    /// <summary>
    /// One [DataColumn] property and how its value is kept in SQLite: whole numbers, flags and
    /// enums as INTEGER, fractions as REAL, texts and dates as TEXT, and a property holding another
    /// row as that row's id.
    /// </summary>
    internal class ColumnMapping
    {
        /// <summary>
        /// Dates are kept as sortable text, so they compare and order correctly in SQL.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        public ColumnMapping(PropertyInfo property, DataColumnAttribute attribute)
        {
            Property = property;
            Name = attribute.Name;
            IsPrimaryKey = attribute.IsPrimaryKey;
            IsAutoincrement = attribute.IsAutoincrement;
            DefaultValue = attribute.DefaultValue;
        }

        public string Name { get; private set; }
        public PropertyInfo Property { get; private set; }
        public bool IsPrimaryKey { get; private set; }
        public bool IsAutoincrement { get; private set; }
        public object DefaultValue { get; private set; }

        private Type ValueType
        {
            // An int? column maps like an int column, so nullability never changes the SQL type.
            get { return Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType; }
        }

        public string SqlType
        {
            get
            {
                var type = ValueType;
                if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    return "REAL";
                if (type == typeof(string) || type == typeof(DateTime))
                    return "TEXT";
                // Any other type falls here, including ints, bools, enums and row references,
                // which ToDbValue also turns into integers.
                return "INTEGER";
            }
        }

        public object Read(DataEntry entry)
        {
            return ToDbValue(Property.GetValue(entry));
        }

        /// <summary>
        /// Sets the property from a stored value; a stored id of another row loads that row.
        /// </summary>
        public void Write(DataEntry entry, object dbValue)
        {
            // A property without a setter is skipped, so reading a full row back never fails on
            // it.
            if (!Property.CanWrite)
                return;

            Property.SetValue(entry, FromDbValue(dbValue, Property.PropertyType));
        }

        public static object ToDbValue(object value)
        {
            if (value == null)
                return DBNull.Value;

            var dataEntry = value as DataEntry;
            if (dataEntry != null)
                return dataEntry.Id;
            if (value is DateTime)
                return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool)
                return (bool)value ? 1 : 0;
            if (value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Widening can change the digits, e.g. 0.1f is stored as the REAL 0.10000000149011612.
            if (value is float)
                return (double)(float)value;
            return value;
        }

        public static object FromDbValue(object dbValue, Type propertyType)
        {
            var type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            // NULL gives a plain value type its default, e.g. 0 for int or false for bool, and
            // gives null to Nullable types, strings and row references.
            if (dbValue == null || dbValue is DBNull)
                return propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null
                    ? Activator.CreateInstance(propertyType)
                    : null;

            if (typeof(DataEntry).IsAssignableFrom(type))
            {
                // An id of 0 or below counts as no row, so a stored 0 leaves the reference null
                // instead of calling DataEntry.GetInstance.
                int id = Convert.ToInt32(dbValue, CultureInfo.InvariantCulture);
                return id > 0 ? DataEntry.GetInstance(type, id) : null;
            }
            if (type == typeof(DateTime))
                return DateTime.ParseExact((string)dbValue, DateFormat, CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return Convert.ToInt64(dbValue, CultureInfo.InvariantCulture) != 0;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(dbValue, CultureInfo.InvariantCulture));
            // Remaining cases go through Convert.ChangeType, e.g. a long read from SQLite into an
            // int property, or a double into a float property.
            return Convert.ChangeType(dbValue, type, CultureInfo.InvariantCulture);
        }
    }
}
