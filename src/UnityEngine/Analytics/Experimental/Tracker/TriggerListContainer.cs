/*
 * Serializable holder for the trigger rules, starting as an empty list; the rules accessor is
 * internal to this assembly.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TriggerListContainer
    {
        [SerializeField] 
        List<TriggerRule> m_Rules = new List<TriggerRule>();

        internal List<TriggerRule> rules
        {
            get { return m_Rules; }
            set { m_Rules = value; }
        }
    }
}
