using System.Collections.Generic;
using System.Linq;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Velnotia
{
    /// <summary>
    /// Base of the analytics wrapper: sends named events, with optional parameters, to Tapjoy.
    /// </summary>
    public abstract class AbstractAnalyticsController : MonoBehaviour
    {
        /// <summary>
        /// The event carries no category; its parameters go as one "key=value" list, comma separated.
        /// </summary>
        protected void track(string eventName, Dictionary<string, string> parameters = null)
        {
            string values = parameters == null
                ? null
                : string.Join(",", parameters.Select(p => p.Key + "=" + p.Value));
            Tapjoy.TrackEvent(null, eventName, values);
        }

        /// <summary>
        /// The active scene's name and a separator, to prefix an event name with.
        /// </summary>
        protected string GetSceneName()
        {
            return SceneManager.GetActiveScene().name + "_";
        }
    }
}
