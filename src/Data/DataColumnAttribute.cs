using Data;
using Data.Provider;
using System;

#if UNITY_EDITOR || UNITY_STANDALONE
using UnityEngine;
#elif NETFX_CORE
using Windows.Storage;
#endif
namespace Data
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    internal class DataColumnAttribute : Attribute
    {
        public DataColumnAttribute(string name, bool isPrimaryKey = false, bool isAutoincrement = false, object defaultValue = null)
        {
            Name = name;
            IsPrimaryKey = isPrimaryKey;
            IsAutoincrement = isAutoincrement;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }
        public bool IsPrimaryKey { get; private set; }
        public bool IsAutoincrement { get; private set; }
        public object DefaultValue { get; private set; }
    }
}
