using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class Service : MonoBehaviour {

    /*
     * Add Plugin
     * Add google play service in library
     */

    //change id normal time and hard time 
    public const string idLeadboardIos1 = "photopuzzle.normal";
    public const string idLeadboardIos2 = "photopuzzle.hard";
    public const string idLeadboardAndroid1 = "YOUR_LEADERBOARD_ID_NORMAL";
    public const string idLeadboardAndroid2 = "YOUR_LEADERBOARD_ID_HARD";

    public static Service instance;
    [HideInInspector]
    public string idLeadboard1 = "";
    [HideInInspector]
    public string idLeadboard2 = "";

    void Awake()
    {
        #if UNITY_IOS
        idLeadboard1 = idLeadboardIos1;
        idLeadboard2 = idLeadboardIos2;
        #else
        idLeadboard1 = idLeadboardAndroid1;
        idLeadboard2 = idLeadboardAndroid2;
        #endif

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // The first Service lives on through scene loads, so a copy in a reloaded scene goes.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        #if UNITY_IOS
        Social.localUser.Authenticate(ProcessAuthentication);
        #elif UNITY_ANDROID
        // Activate the Google Play Games platform
        PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder()
                .RequireGooglePlus()
                .Build();
        
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        #endif
        
    }

    void Start()
    {
        Social.localUser.Authenticate (ProcessAuthentication);
    }

    void ProcessAuthentication(bool success) {
        if (success) {
            Debug.Log ("Authenticated, checking achievements");
        }
        else
            Debug.Log ("Failed to authenticate");
    }

    public void ReportScore(long score, string leaderboardID)
    {
        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
        Social.ReportScore(score, leaderboardID, (bool success) => {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    public void ShowLeadboard()
    {
        Social.ShowLeaderboardUI();
    }
}
