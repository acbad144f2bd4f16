/*
 * Supplies a parameter value in one of two ways: a fixed serialized string (Static, the default)
 * or a value read live from a TrackableField (Dynamic). Disabled never counts as valid.
 * propertyValue always returns a trimmed string or null. IsValid applies a different check for
 * each mode.
 */
using System;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class ValueProperty
    {
        [SerializeField]
        string m_ValueType;
        [SerializeField]
        TrackableField m_Target;
        [SerializeField]
        PropertyType m_PropertyType = PropertyType.Static;
        [SerializeField]
        string m_Value = string.Empty;

        public enum PropertyType
        {
            Disabled,
            Static,
            Dynamic,
        }

        public string valueType
        {
            get { return m_ValueType; }
            set { m_ValueType = value; }
        }
        public string propertyValue
        {
            get
            {
                // If the mode is Dynamic but there is no target, this falls through and returns
                // the static string.
                if (m_PropertyType == PropertyType.Dynamic && m_Target != null)
                {
                    var value = m_Target.GetValue();
                    // A dynamic value such as the integer 3 comes back as the string "3".
                    return value != null ? value.ToString().Trim() : null;
                }
                
                return m_Value != null ? m_Value.Trim() : null;
            }
        }

        public TrackableField target
	    {
            get { return m_Target; }
	    }

        public bool IsValid()
        {
            switch (m_PropertyType)
            {
                case PropertyType.Static:
                    // An empty static value is invalid only when the declared type resolves to
                    // string; for example, an empty value with "System.Int32" still passes.
                    if (string.IsNullOrEmpty(m_Value) && Type.GetType(m_ValueType) == typeof(string))
                        return false;
                    break;
                case PropertyType.Dynamic:
                    // Runs the reflection lookup again, and the value is invalid when the path
                    // resolves to null.
                    if (m_Target == null || m_Target.GetValue() == null)
                        return false;
                    break;
                // Disabled, and any value outside the enum, are invalid.
                case PropertyType.Disabled:
                default:
                    return false;
            }
            return true;
        }
    }

}
