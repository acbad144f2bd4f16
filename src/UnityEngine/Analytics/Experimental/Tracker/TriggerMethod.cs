/*
 * Class with only a public parameterless constructor and no state.
 */
namespace UnityEngine.Analytics.Experimental.Tracker
{
    public class TriggerMethod
    {
        public TriggerMethod()
        {
        }
    }
}
