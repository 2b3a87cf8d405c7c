/*
 * Sends each custom event to Unity Analytics and PlayFab, and also to Firebase Analytics once
 * Base.FireBase has been set. The parameter overload turns every value into its string form for
 * Firebase, so numbers and bools arrive there as text.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Firebase.Analytics;

public class GameAnalytics
{
    public static void TrackCustomEvent(string eventName)
    {
        Analytics.CustomEvent(eventName);
        PlayFabManager.SendEvent(eventName, new Dictionary<string, object>());

        if(Base.FireBase != null)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> parameters)
    {
        Analytics.CustomEvent(eventName, parameters);
        PlayFabManager.SendEvent(eventName, parameters);
        
        if(Base.FireBase != null)
        {
            Parameter[] firebaseParameters = new Parameter[parameters.Count];
            int index = 0;
            foreach(KeyValuePair<string, object> kvp in parameters)
            {
                // Values are stringified, so the bool true becomes True and the score 120 becomes
                // 120.
                firebaseParameters[index] = new Parameter(kvp.Key, kvp.Value.ToString());

                index++;
            }

            FirebaseAnalytics.LogEvent(eventName, firebaseParameters);
        }
    }
}
