using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class CameraView : MonoBehaviour
{
    public Transform help;
    public Transform copyRight;
    public Transform focus;
    public Transform btnCamera;
    public Transform btnSave;
    public Transform btnShare;
    public Transform btnBack;
    public Transform btnClose;

    /// <summary>
    /// Optional, and every gyro step is skipped when it is null. Awake disables the component
    /// itself, while OnEnable and OnClose toggle its Enabled property.
    /// </summary>
    public GyroCam gyro;

    private Camera cam;
    /// <summary>
    /// Time scale captured in Start, before any photo sets it to 0. OnBack, OnShare, OnSave and
    /// OnDisable all write it back, so the freeze from DelayOnCamera ends on each of those paths.
    /// </summary>
    private float timeScale;

    public UnityEngine.Events.UnityEvent onEnable;
    public UnityEngine.Events.UnityEvent onDisable;

    /// <summary>
    /// Serializable so the inspector can hold listeners that take a Texture2D; InvokeAt only
    /// forwards its argument to Invoke.
    /// </summary>
    [System.Serializable]
    public class ScreenShotEvent : UnityEngine.Events.UnityEvent<Texture2D>
    { public void InvokeAt(Texture2D texture) { base.Invoke(texture); } }
    public ScreenShotEvent onShare = new ScreenShotEvent();

    void Awake()
    {
        if(gyro != null)
            gyro.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        // The camera is found by tag, so the scene needs an object tagged MainCamera with a Camera
        // component; TakeScreenShot renders through this reference.
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        // Listeners get this call in addition to the one from OnEnable, which Unity runs before
        // Start on the first activation.
        onEnable.Invoke();

        timeScale = Time.timeScale;

        btnCamera.GetComponent<Button>().onClick.AddListener(OnCamera);
        btnShare.GetComponent<Button>().onClick.AddListener(OnShare);
        btnSave.GetComponent<Button>().onClick.AddListener(OnSave);
        btnBack.GetComponent<Button>().onClick.AddListener(OnBack);

        copyRight.gameObject.SetActive(false);

        RefleshText();

        // The panel is hidden once it is set up, so every later showing goes through OnEnable. It
        // is also moved one full rect width along x from its parent's origin, e.g. x = 1080 for a
        // 1080-wide rect.
        transform.gameObject.SetActive(false);
        transform.localPosition = new Vector3(((RectTransform)transform).rect.width, 0);
    }

    /// <summary>
    /// Finds the help entries by the child names Move, Gyro and Zoom and sets the first Text under
    /// each, plus the back and close labels, from the localized word table. Only Start calls it.
    /// </summary>
    void RefleshText()
    {
        help.Find("Move").GetComponentInChildren<Text>().text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.CameraDescription1).ToString();
        help.Find("Gyro").GetComponentInChildren<Text>().text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Gyro).ToString();
        help.Find("Zoom").GetComponentInChildren<Text>().text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.CameraDescription2).ToString();

        btnBack.GetComponentInChildren<Text>().text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Back).ToString();
        btnClose.GetComponentInChildren<Text>().text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Close).ToString();
    }

    void HideHelp()
    {
    }
    /// <summary>
    /// Puts the panel in viewfinder mode on every showing: camera and close buttons visible, share,
    /// save and back hidden, share not interactable, help at full alpha before the fade starts.
    /// Gyro is turned on only when the stored Gyro preference is above 0, and a missing key counts
    /// as 0.
    /// </summary>
    void OnEnable()
    {
        onEnable.Invoke();

        help.gameObject.SetActive(true);

        btnCamera.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(true);
        btnShare.gameObject.SetActive(false);
        btnSave.gameObject.SetActive(false);
        btnBack.gameObject.SetActive(false);
        btnCamera.GetComponent<Button>().interactable = true;
        btnShare.GetComponent<Button>().interactable = false;

        CanvasGroup g = help.GetComponent<CanvasGroup>();
        g.alpha = 1;

        StartCoroutine(FadeInHelp());

        if (gyro != null)
        {
            int num = PlayerPrefs.HasKey("Gyro") ? PlayerPrefs.GetInt("Gyro") : 0;
            if (num > 0)
                gyro.Enabled = true;
        }
    }
    /// <summary>
    /// Restores the time scale first, so hiding the panel while a photo is frozen at scale 0 does
    /// not leave the game paused. It then notifies listeners and turns the gyro off through
    /// OnClose.
    /// </summary>
    void OnDisable()
    {
        Time.timeScale = timeScale;

        onDisable.Invoke();

        OnClose();
    }
    public void OnClose()
    {
        if (gyro != null)
            gyro.Enabled = false;
    }
    /// <summary>
    /// Waits 5 seconds, then lowers alpha by 0.01 per frame, so a fade from 1 takes about 100
    /// frames before the help object is deactivated. WaitForSeconds counts scaled time, so the wait
    /// does not advance while Time.timeScale is 0.
    /// </summary>
    IEnumerator FadeInHelp()
    {
        yield return new WaitForSeconds(5);

        CanvasGroup g = help.GetComponent<CanvasGroup>();
        while (g.alpha > 0)
        {
            g.alpha -= 0.01f;
            yield return null;
        }

        help.gameObject.SetActive(false);

    }
    /// <summary>
    /// The camera button is made non-interactable at once, so further taps cannot start a second
    /// capture coroutine while the animation plays.
    /// </summary>
    void OnCamera()
    {
        btnCamera.GetComponent<Button>().interactable = false;

        StartCoroutine(DelayOnCamera());
    }

    IEnumerator DelayOnCamera()
    {
        Animator ani = focus.GetComponent<Animator>();
        ani.SetTrigger("TakePhoto");

        // Waits for the animator to enter TakePhoto and then to leave it. The trigger does not
        // switch states on the frame it is set, so testing only the second loop would pass at
        // once.
        while (!ani.GetCurrentAnimatorStateInfo(0).IsName("TakePhoto"))
            yield return null;
        while (ani.GetCurrentAnimatorStateInfo(0).IsName("TakePhoto"))
        {
            yield return null;
        }

        // Freezing time holds the scene still while the share, save and back buttons replace the
        // camera, close and focus objects. Share becomes interactable only here.
        Time.timeScale = 0;
        btnShare.gameObject.SetActive(true);
        btnSave.gameObject.SetActive(true);
        btnBack.gameObject.SetActive(true);
        focus.gameObject.SetActive(false);
        btnCamera.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(false);
        btnShare.GetComponent<Button>().interactable = true;

        if (SfITakingPhoto.Instance != null)
            SfITakingPhoto.Instance.Use();
    }

    /// <summary>
    /// Captures first, while the frozen frame is still showing, then restores time and the
    /// viewfinder buttons before encoding. The PNG always goes to screenshot.png in persistent
    /// storage, so each share replaces the file from the one before.
    /// </summary>
    void OnShare()
    {
        Texture2D texture = TakeScreenShot();

        Time.timeScale = timeScale;
        OnBack();

        byte[] imageBytes = texture.EncodeToPNG();
        Destroy(texture);
        string imagePath = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        Debug.Log(imagePath);
        File.WriteAllBytes(imagePath, imageBytes);

        // Any exception from the Java bridge calls is only logged as a warning, and execution
        // still reaches the share count below.
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "image/*");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Media Sharing " + "");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Media Sharing " + "");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Media Sharing Android Demo");

            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            // The content URI comes from a FileProvider whose authority is the app identifier plus
            // .provider, so the Android manifest must declare a provider with that authority. The
            // stream extra is attached only when the file exists.
            AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
            AndroidJavaClass javaFileProvider = new AndroidJavaClass("java.io.File");
            AndroidJavaObject javaFile = new AndroidJavaObject("java.io.File", imagePath);
            AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", Application.identifier + ".provider");
            AndroidJavaObject javaObject = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, javaString, javaFile);
            bool fileExist = javaFile.Call<bool>("exists");

            Debug.Log("File exist : " + fileExist);

            if (fileExist)
            {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), javaObject);
            }

            currentActivity.Call("startActivity", intentObject);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }

        if (SfITakingPhoto.Instance != null)
            SfITakingPhoto.Instance.ShareCount++;
    }

    /// <summary>
    /// Follows the same capture-then-restore order as OnShare, but the PNG goes to a Snapshots
    /// folder under persistent storage, which is created on first use. A notice popup follows the
    /// write.
    /// </summary>
    void OnSave()
    {
        Texture2D texture = TakeScreenShot();

        Time.timeScale = timeScale;
        OnBack();

        byte[] bytes = texture.EncodeToPNG();
        string file = fileName(texture.width, texture.height);
        Destroy(texture);
        string path = Application.persistentDataPath + "/Snapshots/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        path += file;
        File.WriteAllBytes(path, bytes);

        // 카메라 사진 저장후 공지 팝업 출력
        MsgPopup.Show(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.SaveScreenshot).ToString(), WelteDor.RDStringWord.GetAt(WelteDor.StringWord.AchievementPopup_CameraPop_Notice2).ToString(), WelteDor.RDMsgPopupButtons.GetAt(WelteDor.MsgPopupButtons.OkClose));
        MsgPopup.onClick += (ok) =>
        {
        };
    }
    void OnBack()
    {
        Time.timeScale = timeScale;

        btnCamera.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(true);
        focus.gameObject.SetActive(true);
        btnShare.gameObject.SetActive(false);
        btnSave.gameObject.SetActive(false);
        btnBack.gameObject.SetActive(false);
        btnCamera.GetComponent<Button>().interactable = true;
        btnShare.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// The name is screen_ followed by the local time as fourteen digits, from year down to second,
    /// so two saves in the same second get the same name.
    /// </summary>
    string fileName(int width, int height)
    {
        return string.Format("screen_{0}.png", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
    }

    public Texture2D TakeScreenShot()
    {
        if (copyRight != null)
            copyRight.gameObject.SetActive(true);

        RenderTexture saveActive = RenderTexture.active;
        RenderTexture rt = cam.targetTexture;
        RenderTexture made = null;
        if (rt == null)
        {
            // A new screen-sized texture is made when the camera has no target; it is destroyed
            // below, once read.
            rt = made = new RenderTexture(Screen.width, Screen.height, 24);
        }
        // ReadPixels copies from whichever render texture is active, so rt must be made active
        // before the read.
        RenderTexture.active = rt;
        cam.targetTexture = rt;
        // Render
        cam.Render();
        // Make a new texture and read the active Render Texture into it.
        Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
        image.Apply();
        // Replace the original active Render Texture.
        RenderTexture.active = saveActive;
        cam.targetTexture = null;
        if (made != null)
            Destroy(made);

        if (copyRight != null)
            copyRight.gameObject.SetActive(false);

        return image;
    }
}
