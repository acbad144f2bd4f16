/*
 * Abstract base that holds the serialized target object and member path, which TrackableField
 * resolves in GetValue.
 */
using System;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public abstract class TrackableProperty
    {
        [SerializeField] 
        protected UnityEngine.Object m_Target;
        [SerializeField] 
        protected string m_Path;
    }
}
