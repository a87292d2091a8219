/*
 * Runs two timed encounters in the scene, an elf and a darkness, each driven by an item that
 * SfItemFactory finds for the first SfRsdData record of its type. Start loads boid tuning from an
 * XML resource and hides both objects. It then subscribes to each item's use, finish and catch
 * events, gives the darkness a Boid that follows the first instance point's waypoints, and starts
 * one polling coroutine per item. The two coroutines share elfShowForce and darknessShowForce, and
 * each calls Use only while the other's object is inactive and the other's flag is zero. Item
 * events show, hide and reward the objects, and a catch fires onRewardEvent with the caught
 * object's transform and its rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml.Serialization;


public class ElfController : MonoBehaviour
{
    /// <summary>
    /// Serializable boid tuning for one instance point; CopyTo copies its eight values into a
    /// Boid.Settings and leaves that object's other fields to the caller.
    /// </summary>
    [System.Serializable]
    public class BoidSettingsEx
    {
        public float SpeedMultipliyer = 3;
        public float ViewRadius = 0.5f;
        public float OptDistance = .1f;
        public float AligmentForcePart = 0.002f;
        public float TotalForceMultipliyer = 12;
        public float Inertness = 0.5f;
        public float VerticalPriority = 1;
        public float AttractrionForce = 0.02f;

        public void CopyTo(Boid.Settings sts)
        {
            sts.SpeedMultipliyer = SpeedMultipliyer;
            sts.ViewRadius = ViewRadius;
            sts.OptDistance = OptDistance;
            sts.AligmentForcePart = AligmentForcePart;
            sts.TotalForceMultipliyer = TotalForceMultipliyer;
            sts.Inertness = Inertness;
            sts.VerticalPriority = VerticalPriority;
            sts.AttractrionForce = AttractrionForce;
        }
    };

    [System.Serializable]
    public class Settings
    {
        public int instancePointNum = 0;
        /// <summary>
        /// Start picks an entry by the darkness AI waypoint, and LoadSettings pads the list to one
        /// entry per instance point.
        /// </summary>
        public List<BoidSettingsEx> boidSettings = new List<BoidSettingsEx>();
        public Boid.DebugSettings debugSettings = new Boid.DebugSettings();

        /// <summary>
        /// XmlIgnore keeps these window state fields out of the XML, so they are back at their
        /// defaults after every load.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool showSettingsWindow = false;
        [XmlIgnoreAttribute]
        public int settingsWindowTab = 0;
    }
    [SerializeField]
    private Settings settings = new Settings();
    /// <summary>
    /// Built once for the Settings root type and reused by LoadSettings.
    /// </summary>
    private readonly XmlSerializer serializer = new XmlSerializer(typeof(Settings));

    public UIDoubleProgressBar darknessProgressBar;
    /// <summary>
    /// While true, OnHitElf and OnHitDarkness ignore hits; Start sets it back to false.
    /// </summary>
    public bool viewMode { get; set; }

    /// <summary>
    /// Carries the caught object's transform and its reward items; the signature matches
    /// RewardBillboard.OnShow.
    /// </summary>
    [System.Serializable]
    public class RewardEvent : UnityEngine.Events.UnityEvent<Transform, SfItem[]> { }

    [SerializeField]
    public RewardEvent onRewardEvent;

    // Use this for initialization
    private void Start()
    {
        viewMode = false;
        // The started flag keeps the event subscriptions and coroutines from being added twice if
        // Start runs again.
        if(!started)
        {
            settings = LoadSettings();

            if (darknessProgressBar != null)
            {
                darknessProgressBar.Show(false);
            }
            
            if (elf != null)
            {
                elf.SetActive(false);
                // A cursor above zero means a record is available; GetNext returns it and advances
                // the cursor, and only the first record is used.
                int pos = WelteDor.SfRsdData<WelteDor.RDIElf>.GetHeadPosition();
                if (pos > 0)
                {
                    elfItem = SfItemFactory.Find(WelteDor.SfRsdData<WelteDor.RDIElf>.GetNext(ref pos)) as SfIElf;
                    if (elfItem != null)
                    {
                        elfItem.Data.Passive = false;
                        elfItem.onUse += OnShowElf;
                        elfItem.onFinish += OnHideElf;
                        elfItem.onCatch += OnCatchElf;
                    }
                }
            }

            if (darkness != null)
            {
                // Without an assigned start point, the first waypoint of the first instance
                // point's WayPointGroup is used, so that group needs at least one waypoint.
                if(darknessStartPoint == null && instancePoints.Length > 0)
                {
                    WayPointGroup group = instancePoints[0].GetComponent<WayPointGroup>();
                    if(group != null)
                    {
                        darknessStartPoint = group.wayPoints[0];
                    }
                }
                darkness.SetActive(false);
                int pos = WelteDor.SfRsdData<WelteDor.RDIDarkness>.GetHeadPosition();
                if (pos > 0)
                {
                    darknessItem = SfItemFactory.Find(WelteDor.SfRsdData<WelteDor.RDIDarkness>.GetNext(ref pos)) as SfIDarkness;
                    if (darknessItem != null)
                    {
                        darknessItem.Data.Passive = false;
                        darknessItem.onUse += OnShowDarkness;
                        darknessItem.onFinish += OnHideDarkness;
                        darknessItem.onCatch += OnCatchDarkness;
                    }
                }

                if(darknessItem != null)
                {
                    Boid boid = darkness.AddComponent<Boid>();
                    if(boid != null && instancePoints.Length > 0)
                    {
                        WelteDor.RDIDarkness data = darknessItem.Data as WelteDor.RDIDarkness;
                        Boid.Settings sts = new Boid.Settings();
                        // An out-of-range waypoint falls back to entry 0: with three entries,
                        // waypoint 2 uses entry 2 and waypoint 5 uses entry 0.
                        settings.boidSettings[data.AI.waypoint >= settings.boidSettings.Count ? 0 : data.AI.waypoint].CopyTo(sts);
                        // A speed of zero or less keeps the SpeedMultipliyer from the settings
                        // entry.
                        if (data.AI.speed > 0)
                        {
                            sts.SpeedMultipliyer = data.AI.speed;
                        }
                        sts.type = (Boid.AIType)2;
                        sts.reactionTime = data.AI.reactionTime;
                        sts.availableLanding = false;
                        // The trace runs over the first instance point's waypoints, with the
                        // data's ensureOrder flag passed through.
                        sts.Trace.Start(instancePoints[0].GetComponent<WayPointGroup>().wayPoints, data.AI.ensureOrder);

                        boid.SettingsRef = sts;
                        boid.DebugSettingsRef = settings.debugSettings;
                    }
                }
            }

            if (darknessBG != null)
            {
                darknessBG.SetActive(false);
            }
            
            // The coroutines start last, after the handlers are subscribed and the objects are
            // hidden.
            if (elfItem != null)
            {
                StartCoroutine(StartElf());
            }
            if (darknessItem != null)
            {
                StartCoroutine(StartDarkness());
            }
            started = true;
        }
    }

    private string SettingsFileName
    {
        // Used as the Resources key, so it has no extension.
        get { return "Settings"; }
    }

    private string SettingsFilePath
    {
        get { return Application.dataPath + Path.DirectorySeparatorChar + "Resources" + Path.DirectorySeparatorChar + SettingsFileName + ".xml"; }
    }

    private Settings LoadSettings()
    {
        Settings result;

        // Resources.Load searches every Resources folder for an asset with this name; the text is
        // handed to the reader before the asset is unloaded.
        TextAsset tx = (TextAsset)Resources.Load(SettingsFileName);
        StringReader sr = new StringReader(tx.text);
        Resources.UnloadAsset(tx);
        result = (Settings)serializer.Deserialize(sr);

        // Example: three instance points and one loaded entry give two default entries added; a
        // longer list is left as it is.
        while (result.boidSettings.Count < instancePoints.Length)
        {
            result.boidSettings.Add(new BoidSettingsEx());
        }

        return result;
    }

    #region Elf
    /// <summary>
    /// By default it rechecks once a second. A locked item just waits. An item in cooldown sleeps
    /// for the time left. An idle item is used only when the darkness is neither flagged nor
    /// visible, and a successful use is rechecked after 0.02 seconds.
    /// </summary>
    IEnumerator StartElf()
    {
        // Waits one frame before the first check.
        yield return null;
        while (true)
        {
            float timeout = 1;
            if (!elfItem.IsLocked)
            {
                if (elfItem.State == SfItem.ItemState.InCooldown)
                {
                    // Example: a 30 second cooldown with 27.5 elapsed waits 2.5 seconds.
                    timeout = elfItem.CooldownTime - elfItem.ElapsedTime;
                }
                else if (elfItem.State != SfItem.ItemState.InUse)
                {
                    if (darknessShowForce == 0 && (darkness == null || !darkness.activeSelf))
                    {
                        if (elfItem.Use() == WelteDor.RetCode.Success)
                        {
                            timeout = 0.02f;
                        }
                        // After its own attempt the elf clears its flag, so the darkness may take
                        // the next turn.
                        elfShowForce = 0;
                    }
                    else if (darknessShowForce == 0)
                    {
                        // The darkness object is still visible and not flagged, so the elf claims
                        // the next turn; the darkness loop then skips Use until the elf clears the
                        // flag.
                        elfShowForce = 1;
                    }
                }
            }
            yield return new WaitForSeconds(timeout);
        }
    }

    public GameObject elf;
    SfIElf elfItem;

    

    /// <summary>
    /// Unless the camera is in camera mode, it moves down first; the animator is re-enabled and
    /// Flyin restarts at normalized time 0.
    /// </summary>
    void OnShowElf(SfItem item)
    {
        if(elf != null)
        {
            if(cameraController != null && !cameraController.IsCameraMode)
            {
                cameraController.MoveDown();
            }
            elf.SetActive(true);
            Animator anim = elf.GetComponent<Animator>();
            anim.enabled = true;
            anim.Play("Flyin", -1, 0);
        }
    }

    void OnHideElf(SfItem item)
    {
        // The activeSelf check keeps a finish on a hidden elf from starting the fly-away.
        if(elf != null && elf.activeSelf)
        {
            Debug.Log("OnHideElf");
            StartCoroutine(FlyAwayElf());
        }
    }

    /// <summary>
    /// The elf stays active for the three seconds of the FlyAway animation, so the darkness loop
    /// keeps waiting until it is deactivated.
    /// </summary>
    IEnumerator FlyAwayElf()
    {
        Animator animator = elf.GetComponent<Animator>();
        animator.SetTrigger("FlyAway");
        yield return new WaitForSeconds(3);
        elf.SetActive(false);
    }

    /// <summary>
    /// Each reward is unlocked before it is used; the whole array then goes to listeners with the
    /// elf's transform.
    /// </summary>
    public void OnCatchElf(SfItem item)
    {
        elfItem.Finish();
        SfItem[] rewards = elfItem.Rewards;
        foreach (var reward in rewards)
        {
            reward.Unlock();
            reward.Use();
        }
        onRewardEvent.Invoke(elf.transform, rewards);
    }

    /// <summary>
    /// Hits are ignored in view mode and while the game is paused at a time scale of zero.
    /// </summary>
    public void OnHitElf()
    {
        if (!viewMode && Time.timeScale > 0)
        {

            elfItem.Hit();


        }
    }
    #endregion

    #region Darkness
    /// <summary>
    /// Works like the elf loop, but while the darkness is in use it refreshes the progress bar, and
    /// any timeout under one second becomes a single-frame yield.
    /// </summary>
    IEnumerator StartDarkness()
    {
        yield return null;
        // Holds the HP last written to the label, so the string is rebuilt only when HP changes;
        // after a successful Use it is set to -1 so the first frame always writes it.
        double lastUpdateCurHP = 0;
        while (true)
        {
            float timeout = 1;
            if (!darknessItem.IsLocked)
            {
                if (darknessItem.State == SfItem.ItemState.InCooldown)
                {
                    timeout = darknessItem.CooldownTime - darknessItem.ElapsedTime;
                }
                else if (darknessItem.State == SfItem.ItemState.InUse)
                {
                    if (darknessProgressBar != null)
                    {
                        if (darknessProgressBar.gages[0].text != null && lastUpdateCurHP != darknessItem.CurHP)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(MyUtils.DoubleToString(darknessItem.CurHP));
                            sb.Append('/');
                            sb.Append(MyUtils.DoubleToString(darknessItem.MaxHP));
                            darknessProgressBar.gages[0].text.text = sb.ToString();
                            lastUpdateCurHP = darknessItem.CurHP;
                        }
                        // The HP fraction, e.g. 30 of 120 HP fills a quarter of the bar.
                        darknessProgressBar.gages[0].progress.fillAmount = (float)(darknessItem.CurHP / darknessItem.MaxHP);
                        // The remaining-time fraction, e.g. 5 seconds elapsed of 20 leaves 0.75.
                        darknessProgressBar.gages[1].progress.fillAmount = 1 - darknessItem.ElapsedTime / darknessItem.Duration;

                        // The per-frame refresh applies only when a progress bar is assigned;
                        // without one, an item in use is rechecked once a second.
                        timeout = 0.02f;
                    }
                }
                else
                {
                    if (elfShowForce == 0 && (elf == null || !elf.activeSelf))
                    {
                        if (darknessItem.Use() == WelteDor.RetCode.Success)
                        {
                            timeout = 0.02f;
                            lastUpdateCurHP = -1;
                        }
                        darknessShowForce = 0;
                    }
                    else if (elfShowForce == 0)
                    {
                        darknessShowForce = 1;
                    }
                }
            }
            if (timeout < 1)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(timeout);
            }
        }
    }

    /// <summary>
    /// Turn flags shared by the two loops: a side sets its own flag to 1 when the other's object
    /// blocks it, the other side skips Use while that flag is nonzero, and each side clears its own
    /// flag after its next Use attempt.
    /// </summary>
    private int elfShowForce = 0;
    private int darknessShowForce = 0;

    public UnityEngine.GameObject darkness;
    public UnityEngine.GameObject darknessBG;
    /// <summary>
    /// Its length sets how many boidSettings entries exist; only index 0 supplies the darkness path
    /// and default start point.
    /// </summary>
    public UnityEngine.Transform[] instancePoints;
    public WayPoint darknessStartPoint;
    SfIDarkness darknessItem;

    public CameraController cameraController;

    /// <summary>
    /// Shows the background and progress bar, activates the darkness, plays Flyin and its first
    /// sound, and places the boid at the start point with that point as its current waypoint.
    /// </summary>
    void OnShowDarkness(SfItem item)
    {
        if (darkness != null)
        {
            if (cameraController != null && !cameraController.IsCameraMode)
            {
                cameraController.MoveDown();
            }
            if (darknessBG != null)
            {
                darknessBG.SetActive(true);
            }
            if (darknessProgressBar != null)
            {
                darknessProgressBar.Show(true);
            }
            darkness.SetActive(true);
            Animator anim = darkness.GetComponent<Animator>();
            anim.Play("Flyin", -1, 0);

            SoundEffect sndEffects = darkness.GetComponent<SoundEffect>();
            if(sndEffects != null)
            {
                sndEffects.PlayOneShot1();
            }

            if(darknessStartPoint != null)
            {
                Boid boid = darkness.GetComponent<Boid>();
                if(boid != null)
                {
                    boid.transform.position = darknessStartPoint.transform.position;
                    boid.curWayPoint = darknessStartPoint;
                }
            }
        }

    }

    /// <summary>
    /// The UI hides at once, and the darkness itself is deactivated after its exit animation.
    /// </summary>
    void OnHideDarkness(SfItem item)
    {
        if (darkness != null && darkness.activeSelf)
        {
            if (darknessProgressBar != null)
            {
                darknessProgressBar.Show(false);
            }
            if (darknessBG != null)
            {
                darknessBG.SetActive(false);
            }
            StartCoroutine(FlyAwayDarkness());
        }
    }

    IEnumerator FlyAwayDarkness()
    {
        // The boid's current waypoint is cleared before the exit animation starts.
        Boid boid = darkness.GetComponent<Boid>();
        if(boid != null)
        {
            boid.curWayPoint = null;
        }
        Animator animator = darkness.GetComponent<Animator>();
        // FlyAway plays while HP remains; Die plays once HP is zero or below.
        animator.SetTrigger(darknessItem.CurHP > 0 ? "FlyAway" : "Die");
        // Deactivated after the same three seconds as the elf, so the elf loop sees it gone.
        yield return new WaitForSeconds(3);
        darkness.SetActive(false);
    }

    /// <summary>
    /// Same reward flow as OnCatchElf, anchored at the darkness transform.
    /// </summary>
    public void OnCatchDarkness(SfItem item)
    {
        darknessItem.Finish();
        SfItem[] rewards = darknessItem.Rewards;
        foreach (var reward in rewards)
        {
            reward.Unlock();
            reward.Use();
        }
        onRewardEvent.Invoke(darkness.transform, rewards);
    }

    /// <summary>
    /// The click effect goes to the last touch that ended this frame, or to the mouse position when
    /// there is none.
    /// </summary>
    public void OnHitDarkness()
    {
        if (!viewMode && Time.timeScale > 0)
        {
            if (clickDarknessEffect != null)
            {
                Vector3 position = Input.mousePosition;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Ended)
                    {
                        position = touch.position;
                    }
                }
                // The z value is the effect's depth from the camera; e.g. for a camera at z -10
                // facing +z and an effect at z 0 it is 10, so the world point lands on the
                // effect's plane.
                Vector3 clickPosition = new Vector3(position.x, position.y, -Camera.main.transform.position.z + clickDarknessEffect.transform.position.z);
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(clickPosition);
                clickDarknessEffect.transform.position = worldPosition;
                clickDarknessEffect.Play();

                SoundEffect sndEffects = darkness.GetComponent<SoundEffect>();
                if(sndEffects != null)
                {
                    sndEffects.PlayOneShot2();
                }
            }
            // The hit is counted even when no click effect is assigned.
            darknessItem.Hit();
        }
    }
    #endregion

    public ParticleSystem clickDarknessEffect;

    private bool started = false;
}
