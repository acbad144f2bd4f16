/*
 * Serializable description of one analytics event parameter: its name, requirement level, group
 * and a ValueProperty that supplies its value. The accessors only read the serialized fields.
 */
using System;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class AnalyticsEventParam
    {
        [SerializeField] 
        RequirementType m_RequirementType;
        [SerializeField]
        string m_GroupID;
        [SerializeField] 
        string m_Name;
        [SerializeField]
        ValueProperty m_Value;

        public RequirementType requirementType
	    {
            get { return m_RequirementType; }
	    }
	    public string groupID
	    {
            get { return m_GroupID; }
	    }
	    public ValueProperty valueProperty
	    {
            get { return m_Value; }
	    }

        public enum RequirementType
        {
            None,
            Required,
            Optional,
        }

        public AnalyticsEventParam(string name = null, params Type[] validTypes)
        {
            m_Name = name;
            if (validTypes.Length > 0)
            {
            }
        }

		public string name
		{
			get { return m_Name.Trim (); }
		}

		public object value
		{
			// Returns the ValueProperty's trimmed string, or null, rather than a typed value.
			get { return m_Value.propertyValue; }
		}
    }
}
