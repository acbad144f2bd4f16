/*
 * Serialized pair of a target GameObject and a method path; the class exposes neither field.
 */
using System;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TrackableTrigger
    {
        [SerializeField] 
        GameObject m_Target;
        [SerializeField] 
        string m_MethodPath;
    }
}
