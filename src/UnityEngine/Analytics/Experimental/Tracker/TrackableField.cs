/*
 * Reads a value from a Unity object by walking a dot-separated member path with reflection. For
 * each segment it tries a public property first and falls back to a public field. The constructor
 * only records the names of the allowed types.
 */
using System;
using System.Reflection;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TrackableField : TrackableProperty
    {
        [SerializeField] 
        string[] m_ValidTypeNames;
        [SerializeField] 
        string m_Type;
        [SerializeField] 
        string m_EnumType;

        public TrackableField(params Type[] validTypes)
        {
            // With no types given, m_ValidTypeNames stays unset instead of becoming an empty
            // array.
            if (validTypes == null || validTypes.Length == 0)
                return;
            m_ValidTypeNames = new string[validTypes.Length];
            for (int i = 0; i < validTypes.Length; i++)
                m_ValidTypeNames[i] = validTypes[i].ToString();
        }

        public object GetValue()
        {
            // Returns null when there is no target or the path is empty.
            if (m_Target == null || String.IsNullOrEmpty(m_Path))
                return null;
            
            object o = m_Target;
            var splitPath = m_Path.Split('.');
            // For "transform.position.x", the first two segments resolve as properties. Vector3
            // has no property named x, so pi is null and the NullReferenceException from GetValue
            // is caught, and x is then read as a field.
            foreach(string s in splitPath)
            {
                try
                {
                    PropertyInfo pi = o.GetType().GetProperty(s);
                    o = pi.GetValue(o, null);
                }
                catch
                {
                    FieldInfo fi = o.GetType().GetField(s);
                    o = fi.GetValue(o);
                }
            }
            return o;
                
        }
    }
}
