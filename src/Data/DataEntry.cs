using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data.Provider;

namespace Data {
    class DataEntryException : Exception {
        public DataEntryException(string message) : base(message) { }
    }

    /// <summary>
    /// Applies only to classes; the table name is fixed once constructed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class DataTableAttribute : Attribute {
        public DataTableAttribute(string name) {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A row of the local database. A class marked [DataTable] keeps its [DataColumn] properties in
    /// that table; rows are had through GetInstance, which gives every id one object.
    /// </summary>
    public abstract class DataEntry {
        /// <summary>
        /// The rows handed out so far, by class and id, so that loading a row twice, or reaching it
        /// through another row, gives the same object.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<int, DataEntry>> Loaded = new Dictionary<Type, Dictionary<int, DataEntry>>();

        private readonly int _id;

        protected DataEntry(int id) {
            _id = id;
        }

        [DataColumn("id", true)]
        public virtual int Id { get { return _id; } }

        /// <summary>
        /// Set when the row has changes that still have to be written and synchronised; kept with
        /// the row.
        /// </summary>
        [DataColumn("isDirty")]
        public bool IsDirty { get; set; }

        /// <summary>
        /// The row of class T with this id: the one already handed out, else the stored one, else
        /// a new one with its columns' default values (not stored until written). An id of 0 or
        /// less gives a new row with the next free id.
        /// </summary>
        public static T GetInstance<T>(int id) where T : DataEntry {
            return (T)GetInstance(typeof(T), id);
        }

        internal static DataEntry GetInstance(Type type, int id) {
            lock (DatabaseManager.SyncRoot) {
                var provider = DatabaseManager.Provider;
                var table = TableMapping.Get(type);

                Dictionary<int, DataEntry> rows;
                if (!Loaded.TryGetValue(type, out rows)) {
                    rows = new Dictionary<int, DataEntry>();
                    Loaded.Add(type, rows);
                }

                DataEntry entry;
                if (id > 0 && rows.TryGetValue(id, out entry)) {
                    return entry;
                }

                if (id <= 0) {
                    id = Math.Max(provider.MaxId(table), rows.Count > 0 ? rows.Keys.Max() : 0) + 1;
                }

                // The constructors are private, so code outside the class cannot make rows with new.
                entry = (DataEntry)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new object[] { id }, null);
                // Kept before reading, so rows that point back to this one get this object.
                rows.Add(id, entry);

                if (!provider.Read(table, entry)) {
                    table.ApplyDefaults(entry);
                }

                return entry;
            }
        }

        /// <summary>
        /// Drops a deleted row, so its id no longer gives this object.
        /// </summary>
        internal static void Forget(DataEntry entry) {
            lock (DatabaseManager.SyncRoot) {
                Dictionary<int, DataEntry> rows;
                if (Loaded.TryGetValue(entry.GetType(), out rows)) {
                    rows.Remove(entry.Id);
                }
            }
        }

        /// <summary>
        /// Drops every row handed out, when the database is closed.
        /// </summary>
        internal static void ForgetAll() {
            lock (DatabaseManager.SyncRoot) {
                Loaded.Clear();
            }
        }
    }
}
