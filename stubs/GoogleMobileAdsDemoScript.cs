// Stand-in for the ad plug-in's script, which can't run here: it shows no ad and says that one
// would show.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public static GoogleMobileAdsDemoScript instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ad: an interstitial would show here");
    }
}
