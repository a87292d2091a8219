using SimpleJSON;
using System;
using UnityEngine;

public class MainApp : MonoBehaviour
{
    public static event Action<float> onTimer;
    /// <summary>
    /// One bit per item group (SfItem.itemMask): only the groups whose bit is set run on the timer.
    /// </summary>
    public static int timerMask = -1;

    /// <summary>
    /// GARDETRAApplication.Initialize runs first because it loads the data table.
    /// </summary>
    void Awake()
    {
        GARDETRAApplication.Initialize(false);
        InterAds.Init();
        Initialize();
        Vitalitys.Initialize();
        GameMoney.Initialize();
        SfItemFactory.Initialize();
    }

    public static void Initialize()
    {
        if (!PlayerPrefs.HasKey("Language"))
        {
            WelteDor.RDLanguageCode ld = WelteDor.RDLanguageCode.GetCode(Application.systemLanguage.ToString());
            // For an unknown system language, the current RDStrings.Code becomes the stored
            // default.
            int index = (ld != null) ? ld.Index : WelteDor.RDStrings.Code;
            PlayerPrefs.SetInt("Language", index);
        }

        WelteDor.RDStrings.Code = PlayerPrefs.GetInt("Language");

        if (onTimer != null) foreach (Delegate d in onTimer.GetInvocationList()) onTimer -= d as Action<float>;

    }

    /// <summary>
    /// The game's tick: each frame's time goes to the timer.
    /// </summary>
    void Update()
    {
        Run(Time.deltaTime);
    }

    public static JSONClass Serialize(JSONClass json)
    {
        return json;
    }

    public static void Deserialize(JSONClass json)
    {
    }

    /// <summary>
    /// Splits long elapsed time into 1-second ticks. For example, 2.5 gives onTimer(1), onTimer(1),
    /// onTimer(0.5). Zero or negative time fires nothing.
    /// </summary>
    public static void Run(float deltaTime)
    {
        if (onTimer != null)
        {
            while (deltaTime > 1)
            {
                onTimer(1);
                deltaTime -= 1; 
            }

            if (deltaTime > 0)
                onTimer(deltaTime);
        }
    }
}
