using System;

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
}
