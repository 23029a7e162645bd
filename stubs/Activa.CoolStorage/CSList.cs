// Stand-in for the CoolStorage ORM, which no package registry serves: written from this project's
// callers only. A list of domain objects, read from the table by an SQL filter. It goes by value
// over remoting: the emitted classes exist only in the process that made them, so it carries each
// object's values and state (new, changed, marked for delete) and makes the objects again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.Serialization;

namespace Activa.CoolStorage
{
    [Serializable]
    public class CSList<T> : IEnumerable<T>, ISerializable where T : CSObject<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly string _filter;
        private readonly object[] _parameters = new object[0];

        public CSList()
        {
        }

        /// <summary>
        /// The rows that match p_filter (all rows when it is null), in key order.
        /// </summary>
        internal CSList(string p_filter, object[] p_parameters)
        {
            _filter = p_filter;
            _parameters = p_parameters;
            string sql = string.Format("SELECT * FROM {0}{1} ORDER BY {2}", CSObject<T>.Schema.Table,
                                       p_filter == null ? "" : " WHERE " + p_filter, CSObject<T>.Schema.Key.Name);
            CSDatabase.Run(sql, p_parameters, command =>
            {
                using (DbDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        Add(CSObject<T>.Read(reader));
                return 0;
            });
        }

        protected CSList(SerializationInfo p_info, StreamingContext p_context)
        {
            int count = p_info.GetInt32("Count");
            for (int i = 0; i < count; i++)
                Add(CSObject<T>.Read(p_info, i + "."));
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int p_index]
        {
            get { return _items[p_index]; }
        }

        public void Add(T p_obj)
        {
            _items.Add(p_obj);
            p_obj._lists.Add(this);
        }

        public void Remove(T p_obj)
        {
            int index = _items.IndexOf(p_obj);
            if (index < 0)
                return;
            _items[index]._lists.Remove(this);
            _items.RemoveAt(index);
        }

        public bool Contains(T p_obj)
        {
            return _items.Contains(p_obj);
        }

        /// <summary>
        /// The rows that match both this list's filter and p_filter, in key order.
        /// </summary>
        public CSList<T> FilteredBy(string p_filter, params object[] p_parameters)
        {
            List<object> parameters = new List<object>(_parameters);
            parameters.AddRange(p_parameters);
            return new CSList<T>(_filter == null ? p_filter : "(" + _filter + ") AND (" + p_filter + ")", parameters.ToArray());
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void GetObjectData(SerializationInfo p_info, StreamingContext p_context)
        {
            p_info.AddValue("Count", _items.Count);
            for (int i = 0; i < _items.Count; i++)
                _items[i].Write(p_info, i + ".");
        }
    }
}
