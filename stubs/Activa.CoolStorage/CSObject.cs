// Stand-in for the CoolStorage ORM, which no package registry serves: written from this project's
// callers only. A domain class is abstract, maps to a table by [MapTo], and has an abstract property
// for each column, the [Identity] one being the key; its concrete class is made at run time.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;

namespace Activa.CoolStorage
{
    /// <summary>
    /// Goes by value over remoting, as its values and state: the object is made again on arrival.
    /// </summary>
    [Serializable]
    public abstract class CSObject<T> : ISerializable where T : CSObject<T>
    {
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        private bool _isNew = true;
        private bool _isDirty;
        private bool _isMarkedForDelete;
        /// <summary>
        /// The lists that hold this object, so that Delete takes it out of them.
        /// </summary>
        internal readonly List<CSList<T>> _lists = new List<CSList<T>>();

        protected CSObject()
        {
            foreach (PropertyInfo column in Schema.Columns)
                _fields[column.Name] = Schema.Default(column, null);
        }

        public bool IsNew { get { return _isNew; } }

        public bool IsDirty { get { return _isDirty; } }

        public bool IsMarkedForDelete { get { return _isMarkedForDelete; } }

        public void MarkForDelete()
        {
            _isMarkedForDelete = true;
        }

        /// <summary>
        /// Makes a new object, not yet in the table.
        /// </summary>
        public static T New()
        {
            return (T)Activator.CreateInstance(Schema.Concrete);
        }

        /// <summary>
        /// The first row, in key order, that matches the filter, or null.
        /// </summary>
        /// <param name="p_filter">SQL condition with @name parameters</param>
        /// <param name="p_parameters">parameter names and values, in turn</param>
        public static T ReadFirst(string p_filter, params object[] p_parameters)
        {
            CSList<T> list = new CSList<T>(p_filter, p_parameters);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// Inserts a new object, reading back its key, or updates a changed one.
        /// </summary>
        public void Save()
        {
            List<object> parameters = new List<object>();
            List<string> names = new List<string>();
            foreach (PropertyInfo column in Schema.Columns)
            {
                if (column == Schema.Key)
                    continue;
                names.Add(column.Name);
                parameters.Add("@" + column.Name);
                parameters.Add(_fields[column.Name]);
            }

            if (_isNew)
            {
                string sql = string.Format("INSERT INTO {0} ({1}) VALUES (@{2}); SELECT last_insert_rowid()",
                                           Schema.Table, string.Join(", ", names), string.Join(", @", names));
                object key = CSDatabase.Run(sql, parameters.ToArray(), command => command.ExecuteScalar());
                _fields[Schema.Key.Name] = Convert.ChangeType(key, Schema.Key.PropertyType);
                _isNew = false;
            }
            else if (_isDirty)
            {
                parameters.Add("@" + Schema.Key.Name);
                parameters.Add(_fields[Schema.Key.Name]);
                string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @{2}",
                                           Schema.Table, string.Join(", ", names.ConvertAll(name => name + " = @" + name)), Schema.Key.Name);
                CSDatabase.Run(sql, parameters.ToArray(), command => command.ExecuteNonQuery());
            }
            _isDirty = false;
        }

        /// <summary>
        /// Deletes the row and takes the object out of every list that holds it.
        /// </summary>
        public void Delete()
        {
            if (!_isNew)
                CSDatabase.Run(string.Format("DELETE FROM {0} WHERE {1} = @{1}", Schema.Table, Schema.Key.Name),
                               new object[] { "@" + Schema.Key.Name, _fields[Schema.Key.Name] }, command => command.ExecuteNonQuery());

            foreach (CSList<T> list in _lists.ToArray())
                list.Remove((T)this);
        }

        /// <summary>
        /// Two objects are equal when they are one instance, or saved rows of one type with one key.
        /// </summary>
        public static bool operator ==(CSObject<T> p_left, CSObject<T> p_right)
        {
            if (ReferenceEquals(p_left, p_right))
                return true;
            if ((object)p_left == null || (object)p_right == null || p_left._isNew || p_right._isNew || p_left.GetType() != p_right.GetType())
                return false;
            return Equals(p_left._fields[Schema.Key.Name], p_right._fields[Schema.Key.Name]);
        }

        public static bool operator !=(CSObject<T> p_left, CSObject<T> p_right)
        {
            return !(p_left == p_right);
        }

        public override bool Equals(object p_obj)
        {
            return this == (p_obj as CSObject<T>);
        }

        public override int GetHashCode()
        {
            return _isNew ? base.GetHashCode() : _fields[Schema.Key.Name].GetHashCode();
        }

        /// <summary>
        /// Called by the properties of the class made at run time.
        /// </summary>
        protected object GetField(string p_name)
        {
            return _fields[p_name];
        }

        protected void SetField(string p_name, object p_value)
        {
            if (!Equals(_fields[p_name], p_value))
            {
                _fields[p_name] = p_value;
                _isDirty = true;
            }
        }

        public void GetObjectData(SerializationInfo p_info, StreamingContext p_context)
        {
            p_info.SetType(typeof(CSObjectReference<T>));
            Write(p_info, "");
        }

        /// <summary>
        /// Makes an object from a table row.
        /// </summary>
        internal static T Read(DbDataReader p_reader)
        {
            return Make(name => p_reader[name], false, false, false);
        }

        /// <summary>
        /// Makes an object again from what Write put in p_info, its state included.
        /// </summary>
        internal static T Read(SerializationInfo p_info, string p_prefix)
        {
            return Make(name => p_info.GetValue(p_prefix + name, typeof(object)),
                        p_info.GetBoolean(p_prefix + "IsNew"), p_info.GetBoolean(p_prefix + "IsDirty"), p_info.GetBoolean(p_prefix + "IsMarkedForDelete"));
        }

        internal void Write(SerializationInfo p_info, string p_prefix)
        {
            foreach (KeyValuePair<string, object> field in _fields)
                p_info.AddValue(p_prefix + field.Key, field.Value);
            p_info.AddValue(p_prefix + "IsNew", _isNew);
            p_info.AddValue(p_prefix + "IsDirty", _isDirty);
            p_info.AddValue(p_prefix + "IsMarkedForDelete", _isMarkedForDelete);
        }

        private static T Make(Func<string, object> p_value, bool p_isNew, bool p_isDirty, bool p_isMarkedForDelete)
        {
            T obj = New();
            foreach (PropertyInfo column in Schema.Columns)
                obj._fields[column.Name] = Schema.Default(column, p_value(column.Name));
            obj._isNew = p_isNew;
            obj._isDirty = p_isDirty;
            obj._isMarkedForDelete = p_isMarkedForDelete;
            return obj;
        }

        /// <summary>
        /// The mapping of T, and the concrete class made for it.
        /// </summary>
        internal static class Schema
        {
            internal static readonly string Table;
            internal static readonly List<PropertyInfo> Columns = new List<PropertyInfo>();
            internal static readonly PropertyInfo Key;
            internal static readonly Type Concrete;

            static Schema()
            {
                Table = ((MapToAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(MapToAttribute))).Name;
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    if (!property.GetGetMethod().IsAbstract)
                        continue;
                    Columns.Add(property);
                    if (Attribute.IsDefined(property, typeof(IdentityAttribute)))
                        Key = property;
                }
                Concrete = MakeConcrete();
            }

            /// <summary>
            /// A value of the column's type: a string never set, or NULL, is "".
            /// </summary>
            internal static object Default(PropertyInfo p_column, object p_value)
            {
                if (p_value != null && !(p_value is DBNull))
                    return Convert.ChangeType(p_value, p_column.PropertyType);
                if (p_column.PropertyType == typeof(string))
                    return "";
                return p_column.PropertyType.IsValueType ? Activator.CreateInstance(p_column.PropertyType) : null;
            }

            /// <summary>
            /// Emits a class below T whose mapped properties keep their values in the object.
            /// </summary>
            private static Type MakeConcrete()
            {
                AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(typeof(T).Name + "CS"), AssemblyBuilderAccess.Run);
                TypeBuilder type = assembly.DefineDynamicModule(typeof(T).Name + "CS").DefineType(typeof(T).FullName + "CS", TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Serializable, typeof(T));
                type.DefineDefaultConstructor(MethodAttributes.Public);

                MethodInfo getField = typeof(CSObject<T>).GetMethod("GetField", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo setField = typeof(CSObject<T>).GetMethod("SetField", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodAttributes attributes = MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
                foreach (PropertyInfo column in Columns)
                {
                    ILGenerator il = type.DefineMethod("get_" + column.Name, attributes, column.PropertyType, Type.EmptyTypes).GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldstr, column.Name);
                    il.Emit(OpCodes.Call, getField);
                    il.Emit(OpCodes.Unbox_Any, column.PropertyType);
                    il.Emit(OpCodes.Ret);

                    il = type.DefineMethod("set_" + column.Name, attributes, null, new Type[] { column.PropertyType }).GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldstr, column.Name);
                    il.Emit(OpCodes.Ldarg_1);
                    if (column.PropertyType.IsValueType)
                        il.Emit(OpCodes.Box, column.PropertyType);
                    il.Emit(OpCodes.Call, setField);
                    il.Emit(OpCodes.Ret);
                }
                return type.CreateType();
            }
        }
    }

    /// <summary>
    /// What a serialized CSObject arrives as: it gives the object made again from its values.
    /// </summary>
    [Serializable]
    internal sealed class CSObjectReference<T> : IObjectReference, ISerializable where T : CSObject<T>
    {
        private readonly T _obj;

        private CSObjectReference(SerializationInfo p_info, StreamingContext p_context)
        {
            _obj = CSObject<T>.Read(p_info, "");
        }

        public object GetRealObject(StreamingContext p_context)
        {
            return _obj;
        }

        public void GetObjectData(SerializationInfo p_info, StreamingContext p_context)
        {
            throw new NotSupportedException();
        }
    }

    public abstract class CSObject<T, TKey> : CSObject<T> where T : CSObject<T, TKey>
    {
        /// <summary>
        /// Every row of the table, in key order.
        /// </summary>
        public static CSList<T> List()
        {
            return new CSList<T>(null, new object[0]);
        }
    }
}
