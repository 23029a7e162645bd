// Stand-in for the CoolStorage ORM, which no package registry serves: written from this project's
// callers only. The mapping attributes that the domain classes carry.
using System;

namespace Activa.CoolStorage
{
    /// <summary>
    /// Maps a class to the table of this name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MapToAttribute : Attribute
    {
        private string _name;

        public MapToAttribute(string p_name)
        {
            _name = p_name;
        }

        public string Name
        {
            get { return _name; }
        }
    }

    /// <summary>
    /// Marks the key property, whose value the database gives on insert.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IdentityAttribute : Attribute
    {
    }
}
