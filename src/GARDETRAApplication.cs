/*
 * Sets up the data table and the language, and tracks whether the network is reachable. Initialize
 * loads the client table, seeds the "Language" preference from the system language if it is
 * absent, and then sets the active string code. Awake keeps a language record for IntroScreen and
 * keeps the object alive across scene loads. Start launches a polling coroutine, and CheckInternet
 * or resuming from pause can force it to take a fresh reading.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GARDETRAApplication : GARDETRASingleton<GARDETRAApplication>
{
    static string dataPath;
    static WelteDor.RDLanguageCode    languageCode;

    public  string      loadingScene = "loading";
    public  TextAsset   RsdDataText;
    public bool         IsAds = true;
    static bool         _internetReachability = false;
    public static event Action<bool> onInternetReachability = null;
    /// <summary>
    /// The setter raises the event only when the value actually changes, so repeated polls that
    /// give the same result stay silent.
    /// </summary>
    public static bool internetReachability { get { return _internetReachability; } private set { if (_internetReachability != value) { _internetReachability = value; if (onInternetReachability != null) onInternetReachability(_internetReachability); } } }
    public static bool  IsInitialize = false;

    public string   hostedURL = "http://www.naver.com";
    public static string IntroScreen { get { return languageCode.IntroScreen; } }
    bool checkInternetState = false;
    float checkInternetRetryDistance = 1;

    /// <summary>
    /// With async true the table always reloads; with false it loads only once, guarded by
    /// IsInitialize.
    /// </summary>
    public static void Initialize(bool async)
    {
        dataPath = Application.streamingAssetsPath + "/data.txt";

        if (async)
        {
            IsInitialize = false;
            InternalInitialize();
        }
        else
        {
            if (!IsInitialize)
                InternalInitialize();

            if (GARDETRAApplication.Instance == null)
            { }
        }
    }

    static void InternalInitialize()
    {
        WelteDor.SfRsdTable.Load("Data/data", WelteDor.RsdTableFormat.Client);

        if (!PlayerPrefs.HasKey("Language"))
        {
            WelteDor.RDLanguageCode ld = WelteDor.RDLanguageCode.GetCode(Application.systemLanguage.ToString());
            // If the system language has no matching record, the current RDStrings.Code is stored
            // instead.
            int index = (ld != null) ? ld.Index : WelteDor.RDStrings.Code;
            PlayerPrefs.SetInt("Language", index);
        }

        WelteDor.RDStrings.Code = PlayerPrefs.GetInt("Language");

        IsInitialize = true;
    }

    static System.DateTime serverDateTime;
    static long serverDateTimeSetTicks = 0;
    
    public static DateTime ServerDateTime
    {
        get
        {
            return DateTime.Now;
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 30;

        if (!PlayerPrefs.HasKey("Language"))
        {
            languageCode = WelteDor.RDLanguageCode.GetCode(Application.systemLanguage.ToString());
            if (languageCode == null) languageCode = WelteDor.RDLanguageCode.GetAt(WelteDor.RDStrings.Code);
            PlayerPrefs.SetInt("Language", languageCode.Index);
        }

        languageCode = WelteDor.RDLanguageCode.GetAt(PlayerPrefs.GetInt("Language"));
        if (languageCode == null) languageCode = WelteDor.RDLanguageCode.GetAt(WelteDor.RDStrings.Code);

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(CheckInternetReachability());
    }

    public static void CheckInternet()
    {
        if (GARDETRAApplication.Instance != null)
            GARDETRAApplication.Instance.checkInternetState = true;
    }

    IEnumerator CheckInternetReachability()
    {
        bool reachable = (Application.internetReachability != NetworkReachability.NotReachable) ? true : false;
        // Stays in the loop while the reading is unchanged or offline, storing each reading and
        // waiting a second. For example, going from offline to online means the next check sees
        // true against a stored false, so the loop exits. Setting checkInternetState also ends the
        // loop.
        while (reachable == internetReachability || !reachable)
        {
            internetReachability = reachable;

            yield return new WaitForSeconds(checkInternetRetryDistance);

            if (checkInternetState) break;

            reachable = (Application.internetReachability != NetworkReachability.NotReachable) ? true : false;
        }
        checkInternetState = false;
        // Publishes a fresh reading, then restarts the coroutine after a second, so polling never
        // stops.
        internetReachability = (Application.internetReachability != NetworkReachability.NotReachable) ? true : false;

        yield return new WaitForSeconds(1);

        StartCoroutine(CheckInternetReachability());
    }

    void OnApplicationPause(bool pause)
    {
        // Resuming (pause false) sets the flag, so the polling loop breaks at its next wake-up.
        checkInternetState = !pause;
    }
}
