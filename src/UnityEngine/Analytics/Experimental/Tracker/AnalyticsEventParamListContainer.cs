/*
 * Wraps the parameter list so Unity serializes it as one field; it starts empty, and the setter
 * replaces the whole list.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class AnalyticsEventParamListContainer
    {
        [SerializeField] 
        List<AnalyticsEventParam> m_Parameters = new List<AnalyticsEventParam>();

        public List<AnalyticsEventParam> parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }
    }
}
