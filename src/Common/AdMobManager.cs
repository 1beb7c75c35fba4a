/*
 * Holds a rewarded-ad unit ID and an app ID as private strings and returns them through two
 * getters.
 */
using UnityEngine;
using UnityEngine.Events;



namespace Common
{
    public class AdMobManager : MonoBehaviour
    {

        private string rewardAdUnitId = "ca-app-pub-0000000000000000/0000000000";
        private string appId = "ca-app-pub-0000000000000000~0000000000";

	    public string GetRewardAdUnitID ()
	    {
            return rewardAdUnitId;
	    }

        public string GetAppID()
	    {
            return appId;
	    }

    }
}
