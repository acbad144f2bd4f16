/*
 * Payload type that derives from StandardEventPayload and adds no members of its own.
 */
using UnityEngine.Analytics;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    public class CustomEventPayload : StandardEventPayload
    {
        public CustomEventPayload()
        {
        }
    }
}
