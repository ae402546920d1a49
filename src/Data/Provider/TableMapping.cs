using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Data.Provider
{
    /// <summary>
    /// The table of one [DataTable] class: its name and its [DataColumn] properties, the primary
    /// key (the row id) first. Read once per class and kept.
    /// </summary>
    internal class TableMapping
    {
        private static readonly Dictionary<Type, TableMapping> Mappings = new Dictionary<Type, TableMapping>();

        private TableMapping(Type type)
        {
            var table = (DataTableAttribute)Attribute.GetCustomAttribute(type, typeof(DataTableAttribute), true);
            if (table == null)
                throw new DataEntryException(string.Format("{0} has no DataTable attribute.", type.Name));

            Name = table.Name;

            // Attribute.GetCustomAttribute follows a property override back to the base property,
            // so an overridden Id keeps the base class's column.
            var columns = new List<ColumnMapping>();
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var column = (DataColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DataColumnAttribute), true);
                if (column != null)
                    columns.Add(new ColumnMapping(property, column));
            }

            PrimaryKey = columns.FirstOrDefault(c => c.IsPrimaryKey);
            if (PrimaryKey == null)
                throw new DataEntryException(string.Format("{0} has no primary key column.", type.Name));

            Columns = new[] { PrimaryKey }.Concat(columns.Where(c => c != PrimaryKey)).ToList();
        }

        public string Name { get; private set; }
        public ColumnMapping PrimaryKey { get; private set; }
        public IList<ColumnMapping> Columns { get; private set; }

        public static TableMapping Get(Type type)
        {
            lock (Mappings)
            {
                TableMapping mapping;
                if (!Mappings.TryGetValue(type, out mapping))
                {
                    mapping = new TableMapping(type);
                    Mappings.Add(type, mapping);
                }

                return mapping;
            }
        }

        /// <summary>
        /// Every concrete row class of this program marked [DataTable].
        /// </summary>
        public static IEnumerable<TableMapping> All()
        {
            return typeof(DataEntry).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(DataEntry).IsAssignableFrom(t)
                            && Attribute.IsDefined(t, typeof(DataTableAttribute)))
                .Select(Get);
        }

        /// <summary>
        /// Gives a new row the default values its columns declare.
        /// </summary>
        public void ApplyDefaults(DataEntry entry)
        {
            foreach (var column in Columns)
            {
                if (column.DefaultValue == null || !column.Property.CanWrite)
                    continue;

                var type = Nullable.GetUnderlyingType(column.Property.PropertyType) ?? column.Property.PropertyType;
                var value = type.IsEnum
                    ? Enum.ToObject(type, column.DefaultValue)
                    : Convert.ChangeType(column.DefaultValue, type, CultureInfo.InvariantCulture);
                column.Property.SetValue(entry, value);
            }
        }
    }
}
