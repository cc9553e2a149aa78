/*
 * Puts a reflected field or a reflected property behind one get/set interface, so a serializer
 * recipe can read and write either kind of member the same way.
 */
using System.Reflection;

namespace dorridor.serialization
{
    public interface IAccessor
    {
        object GetValue(object obj);
        void SetValue(object obj, object value);

        /// <summary>
        /// Field/property name.
        /// </summary>
        string Name { get; }
    }

    public class FieldAccessor : IAccessor
    {
        FieldInfo m_fi;

        public FieldAccessor(FieldInfo fi)
        {
            m_fi = fi;
        }

        public object GetValue(object obj)
        {
            return m_fi.GetValue(obj);
        }
        public void SetValue(object obj, object value)
        {
            m_fi.SetValue(obj, value);
        }

        public string Name { get { return m_fi.Name; } }
    }

    public class PropertyAccessor : IAccessor
    {
        PropertyInfo m_pi;

        public PropertyAccessor(PropertyInfo pi)
        {
            m_pi = pi;
        }

        public object GetValue(object obj)
        {
            // GetGetMethod(true) also finds non-public getters, which matches the recipe's check
            // that a getter exists at any access level.
            return m_pi.GetGetMethod(true).Invoke(obj, null);
        }
        public void SetValue(object obj, object value)
        {
            m_pi.SetValue(obj, value, null);
        }

        public string Name { get { return m_pi.Name; } }
    }
}
