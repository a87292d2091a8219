/*
 * Spawns and manages the flying creature objects for every creature record, runs a per-frame loop
 * for idle landing and press-and-hold calling, and draws an IMGUI settings window. Start loads the
 * tuning settings once from an XML resource and keeps them in a static field, so later instances
 * reuse the same object. It then hands each matching SfICreature item to StartCreature.
 * StartCreature spawns the initial group and subscribes to the item's creation and activity
 * events, which all add to or remove from one list per item. RunInteraction is started last and
 * reads the Boid components under this object every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

public class CreatureController : MonoBehaviour
{
    /// <summary>
    /// Only InstantiateBird uses this prefab, casting the instantiated copy to GameObject.
    /// </summary>
    public Object birdPrefab;
    /// <summary>
    /// Parent of every spawned creature. OnTap and RunInteraction search for Boids under this
    /// component's own transform, so creatures reach those loops only if this parent lies beneath
    /// it.
    /// </summary>
    public Transform birdParent;
    private Transform cameraObj;
    
    /// <summary>
    /// Indexed by a creature's AI waypoint, falling back to index 0 when out of range. A point's
    /// position is the spawn base, and its WayPointGroup gives the route the creature traces.
    /// </summary>
    public Transform[ ] instancePoints;    
    /// <summary>
    /// Element 0 is the default landing point, which is moved under the cursor on a long press.
    /// Elements from 1 on are idle landing spots, so sleep mode needs at least two entries.
    /// </summary>
    public Transform[ ] availableLandingPoints; 
 
    public CameraController creationCamera;    
    public Transform       creationPosition;    
    public ParticleSystem  creationEffect;    
    /// <summary>
    /// Seconds between starting the camera move and effect and the creature model appearing.
    /// </summary>
    public float           creationDelayTime = 10.0f;

    /// <summary>
    /// The inspector value is replaced in Start by the loaded or shared settings.
    /// </summary>
    [SerializeField]
    private Settings settings = new Settings();    
    /// <summary>
    /// Starts at MaxValue so the idle check in RunInteraction cannot fire before Start sets a real
    /// time.
    /// </summary>
    private float lastTapTime = float.MaxValue;
    /// <summary>
    /// Seconds without a tap before landing-capable creatures are sent to landing spots.
    /// </summary>
    public float sleepModeChangeTime = 10.0f;
    /// <summary>
    /// Seconds the left button must be held before the nearest creature is called to the cursor.
    /// </summary>
    public float creatureCallTime = 5.0f;

    [System.Serializable]
    public class BoidSettingsEx
    {
        public float SpeedMultipliyer = 3.0f;        
        public float ViewRadius = 0.5f;        
        public float OptDistance = 0.1f;        
        public float AligmentForcePart = 0.002f;
        public float TotalForceMultipliyer = 12.0f; // скорость реакции       
        public float Inertness = 0.5f;
        public float VerticalPriority = 1; // Деформация строя (сферы) летящей стаи по Вертикальной оси                        
        public float AttractrionForce = 0.02f;

        /// <summary>
        /// Copies only the eight tuning values. The caller sets type, reaction time, landing and
        /// trace.
        /// </summary>
        public void CopyTo(Boid.Settings sts)
        {
            sts.SpeedMultipliyer = this.SpeedMultipliyer;
            sts.ViewRadius = this.ViewRadius;
            sts.OptDistance = this.OptDistance;
            sts.AligmentForcePart = this.AligmentForcePart;
            sts.TotalForceMultipliyer = this.TotalForceMultipliyer;
            sts.Inertness = this.Inertness;
            sts.VerticalPriority = this.VerticalPriority;
            sts.AttractrionForce = this.AttractrionForce;
        }
    }    

    [System.Serializable]
    public struct Size
    {
        public int width;
        public int height;

        public Size(int width,int height) 
        {
            this.width = width;
            this.height = height;
        }      

        /// <summary>
        /// False for the default (0,0), so a size that was never saved makes the window code only
        /// clear fullscreen.
        /// </summary>
        public bool IsValid
        {
            get { return width > 0 && height > 0; }
        }
    }

    [System.Serializable]
    public class Settings
    {
        /// <summary>
        /// Which boidSettings entry the settings window edits.
        /// </summary>
        public int instancePointNum;

        [XmlIgnore]
        public bool showSettingsWindow;
        [XmlIgnore]
        public int settingsWindowTab;

        public List<BoidSettingsEx> boidSettings = new List<BoidSettingsEx>();
        public Boid.DebugSettings debugSettings = new Boid.DebugSettings();

        [XmlIgnore]
        public Size screenSize = new Size();
    }
    
    private GuiTools guiTools = new GuiTools();
    /// <summary>
    /// Shared by every instance, so the resource file is read once and GUI edits are seen by all.
    /// </summary>
    static private Settings globalSettings;
    private bool sleepMode;   
    /// <summary>
    /// Zero means not pressed. Any positive value is the seconds held, seeded with 0.01 so it
    /// counts as pressed at once.
    /// </summary>
    private float pressElapsedTime;      
    private bool started;

    /// <summary>
    /// The creatures list is captured by both event handlers and passed to CreationCreature, so all
    /// of them add to and remove from the same per-item list.
    /// </summary>
    private void StartCreature(SfICreature item)
    {        
        List<Transform> creatures = null;

        // With zero or fewer creatures the list stays null, and each handler creates it on first
        // use.
        if (item.InActivitys > 0)
        {
            creatures = new List<Transform>(item.InActivitys);

            MathTools.FillSquareUniform(item.InActivitys, (x,y) => 
            { 
                // Grid cell (0,0) sits exactly on the instance point. Other cells are spaced 0.1
                // apart with random depth jitter, e.g. cell (2,-1) gives (0.2, -0.1, z) with z in
                // [-0.1, 0.1].
                Vector3 offset = (x != 0 || y != 0) ? new Vector3(0.1f * x, 0.1f * y, UnityEngine.Random.Range(-0.1f,0.1f)) : Vector3.zero;
                // The list is passed in so flocking creatures after the first reuse the first
                // one's settings.
                creatures.Add(InstantiateCreature(item.Data as WelteDor.RDICreature, offset, creatures).transform);                
            });                             
        }

        item.onCreation += (_item) => 
        { 
            if (creatures == null)
            {
                creatures = new List<Transform>();
            }

            StartCoroutine(CreationCreature(_item, creatures)); 
        };

        item.onChangeInActivity += (i,diff) =>
        {
            if (creatures == null)
            {
                creatures = new List<Transform>();
            }
           
            // The passed difference is discarded and recomputed from the target count and the list
            // size. For example, a target of 5 with 3 in the list spawns 2, and a target of 1 with
            // 3 in the list removes 2.
            diff = i.InActivitys - creatures.Count;

            if (diff > 0)
            {         
                MathTools.FillSquareUniform(diff, (x,y) => 
                { 
                    Vector3 offset = (x != 0 || y != 0) ? new Vector3(0.1f * x, 0.1f * y, UnityEngine.Random.Range(-0.1f,0.1f)) : Vector3.zero;
                    creatures.Add(InstantiateCreature(i.Data as WelteDor.RDICreature, offset, creatures).transform);                
                });                                            
            }
            else 
            {
                for (; diff < 0; diff++)
                {
                    // Removes from the end. When the list runs empty, the remaining iterations do
                    // nothing.
                    int last = creatures.Count - 1;

                    if (last >= 0)  
                    {                       
                        Destroy(creatures[last].gameObject);
                        creatures.RemoveAt(last);                       
                    }
                }              
            }
        };
    }

    /// <summary>
    /// Sets the static blockingCreation flag, which is cleared only in the popup click handler.
    /// Steps: camera move and effect, wait, build settings, spawn at the creation position with the
    /// Boid disabled, wait 2 s, enable the Boid, add it to the list, then show the popup.
    /// </summary>
    private IEnumerator CreationCreature(SfICreature item, List<Transform> creatures)
    {
        SfICreature.blockingCreation = true;
        WelteDor.RDICreature data = item.Data as WelteDor.RDICreature;
        
        if (creationCamera != null)
        {
            creationCamera.MoveCreationCreature();
        }               

        if (creationEffect != null)
        {
            creationEffect.Play();
        }
        
        yield return new WaitForSeconds(creationDelayTime);
        
        var ip = instancePoints[data.AI.waypoint < instancePoints.Length ? data.AI.waypoint : 0];
        Boid.Settings sts;        

        // A flocking creature takes the first listed creature's settings instead of building its
        // own.
        if (creatures.Count > 0 && data.AI.flocking)
        {
            sts = creatures[0].GetComponent<Boid>().SettingsRef;            
        }
        else
        {
            sts = new Boid.Settings();
            settings.boidSettings[data.AI.waypoint < settings.boidSettings.Count ? data.AI.waypoint : 0].CopyTo(sts);

            // Only a positive data speed overrides the tuned speed multiplier.
            if (data.AI.speed > 0)
            {
                sts.SpeedMultipliyer = data.AI.speed;
            }

            sts.type = Boid.AIType.Flee;
            sts.reactionTime = data.AI.reactionTime;            
            sts.availableLanding = true;
            // Starts tracing the waypoints of the chosen instance point's WayPointGroup, with
            // ensureOrder passed through from the creature data.
            sts.Trace.Start(ip.GetComponent<WayPointGroup>().wayPoints, data.AI.ensureOrder); 
        }

        Vector3 position = creationPosition != null ? creationPosition.position : Vector3.zero;
        
        GameObject obj = GARDETRAResources.Instantiate(data.Model, position , Quaternion.Euler(-90,0,0));
        obj.tag = "Butterfly";
        obj.transform.SetParent(birdParent);
        obj.transform.position = position;
        
        var boid = obj.GetComponent<Boid>();

        if (boid != null) 
        {
            // The Boid stays disabled during the 2-second wait so the new creature holds still at
            // the creation position.
            boid.enabled = false;
            boid.SettingsRef = sts;             
            boid.DebugSettingsRef = settings.debugSettings;
        }

        yield return new WaitForSeconds(2.0f);                

        boid = obj.GetComponent<Boid>();
        
        if (boid != null)
        {
            boid.enabled = true;
        }

        // Added only after both waits, so an activity change during creation counts the list
        // without this creature.
        creatures.Add(obj.transform); 

        MsgPopup.Show(WelteDor.SfRsdData<WelteDor.RDMsgPopupStyle>.GetAt((int)WelteDor.MsgPopupStyle.BuyingCreature), WelteDor.SfRsdData<WelteDor.RDMsgPopupButtons>.GetAt((int)WelteDor.MsgPopupButtons.Ok), item);

        // On click, the camera moves up only if its previous mode was 3. The item is then notified
        // and creation is unblocked.
        MsgPopup.onClick += (ok) => 
        {
            if (creationCamera != null && creationCamera.prevMode == 3)
            {
                creationCamera.MoveUp();
            }

            item.OnCreation();

            SfICreature.blockingCreation = false;
        };        
    }
    
    /// <summary>
    /// Uses the same settings choice as CreationCreature. It spawns at the instance point plus the
    /// offset with a random yaw and pitch, and the Boid stays enabled.
    /// </summary>
    private GameObject InstantiateCreature(WelteDor.RDICreature data, Vector3 position, List<Transform> creatures)
    {        
        var ip = instancePoints[data.AI.waypoint < instancePoints.Length ? data.AI.waypoint : 0];
        Boid.Settings sts;

        if (creatures.Count > 0 && data.AI.flocking)
        {
            sts = creatures[0].GetComponent<Boid>().SettingsRef;            
        }
        else
        {
            sts = new Boid.Settings();
            settings.boidSettings[data.AI.waypoint < settings.boidSettings.Count ? data.AI.waypoint : 0].CopyTo(sts);

            if (data.AI.speed > 0)
            {
                sts.SpeedMultipliyer = data.AI.speed;
            }

            sts.type = Boid.AIType.Flee;
            sts.reactionTime = data.AI.reactionTime;            
            sts.availableLanding = true;            
            sts.Trace.Start(ip.GetComponent<WayPointGroup>().wayPoints, data.AI.ensureOrder); 
        }
        
        // The incoming position is an offset relative to the chosen instance point.
        position = ip.position + position;

        GameObject obj = GARDETRAResources.Instantiate(data.Model, position , MathTools.RandomYawPitchRotation());
        obj.tag = "Butterfly";
        obj.transform.SetParent(birdParent);
        obj.transform.position = position;

        Boid boid;
        boid = obj.GetComponent<Boid>();
        
        if (boid != null)            
        {            
            boid.SettingsRef = sts;                   
            boid.DebugSettingsRef = settings.debugSettings;
        }

        Animator anim = obj.GetComponentInChildren<Animator>();
        
        if (anim != null)
        {
            // Plays the current state of every layer from a random normalized time in [0,1], so
            // creatures in one group are out of phase.
            anim.Play(0,-1,UnityEngine.Random.Range(0f,1f));
        }

        return obj;
    }
    
    private string SettingsFileName
    {
        // Resource name without extension, as Resources.Load expects.
        get { return "Settings"; }
    }
    
    private string SettingsFilePath
    {
        // The Resources folder under Application.dataPath, which is where SaveSettings writes when
        // running in the editor.
        get { return Application.dataPath + Path.DirectorySeparatorChar + "Resources" + Path.DirectorySeparatorChar + SettingsFileName + ".xml"; }
    }
    
    /// <summary>
    /// The text is copied into the reader before the asset is unloaded. The list is then padded so
    /// every instance point has an entry: with 3 points and 1 saved entry, two defaults are
    /// appended.
    /// </summary>
    private Settings LoadSettings()
    {        
        Settings sts;

        TextAsset textData = Resources.Load(SettingsFileName) as TextAsset;        
        StringReader sr = new StringReader(textData.text);            
        Resources.UnloadAsset(textData);        
        sts = serializer.Deserialize(sr) as Settings;
        
        while (sts.boidSettings.Count < instancePoints.Length)
        {
            sts.boidSettings.Add(new BoidSettingsEx());
        }

        return sts;
    }
    
    /// <summary>
    /// Writes only in the editor. FileMode.Create overwrites any existing file.
    /// </summary>
    private void SaveSettings()
    {    
        if (Application.isEditor)
        {
            using (FileStream stream = new FileStream(SettingsFilePath, FileMode.Create))
            {
                serializer.Serialize(stream,settings);
            }
        }
    }

    /// <summary>
    /// Built once per component. Members marked XmlIgnore are skipped in both directions.
    /// </summary>
    readonly XmlSerializer serializer = new XmlSerializer(typeof(Settings));

    /// <summary>
    /// Recording the tap time restarts the idle countdown. When sleeping, each landing-capable
    /// creature is sent back to the current waypoint of its trace, which ends sleep mode.
    /// </summary>
    void OnTap(SfItem item)
    {
        lastTapTime = Time.fixedTime;

        if (sleepMode)
        {
            var boids = transform.GetComponentsInChildren<Boid>();

            foreach (var boid in boids)
            {
                if (boid.SettingsRef.availableLanding)
                {
                    boid.curWayPoint = boid.SettingsRef.Trace.current;
                }
            }
            
            sleepMode = false;
        }
    }

    /// <summary>
    /// Loops forever, yielding once per frame before each pass. It handles idle landing first, then
    /// press-and-hold calling.
    /// </summary>
    IEnumerator RunInteraction()
    {
        // Null when there are no landing points, which turns off all the press handling below.
        WayPoint defaultLandingPoint = availableLandingPoints.Length > 0 ? availableLandingPoints[0].GetComponent<WayPoint>() : null;

        while (true)
        {
            yield return null;

            // Resetting lastTapTime here keeps the idle check from firing again on the next frame.
            if (!sleepMode && availableLandingPoints.Length > 1 && lastTapTime + sleepModeChangeTime < Time.fixedTime)
            {   
                lastTapTime = Time.fixedTime;
                var boids = transform.GetComponentsInChildren<Boid>();

                foreach (var boid in boids)
                {                    
                    if (boid.SettingsRef.availableLanding)
                    {                        
                        float minDistSqr = float.MaxValue;
                        Transform nearestPoint = null;

                        // Starts at 1 to skip the default point. Inactive points are ignored, and
                        // a creature currently called to the default point never gets a landing
                        // spot.
                        for (int i = 1; i < availableLandingPoints.Length; i++)                    
                        {
                            if (availableLandingPoints[i].gameObject.activeSelf)
                            {
                                float currentDist = (availableLandingPoints[i].position - boid.transform.position).sqrMagnitude;

                                if (currentDist < minDistSqr && !ReferenceEquals(boid.curWayPoint,defaultLandingPoint))
                                {
                                    nearestPoint = availableLandingPoints[i];
                                    minDistSqr = currentDist;
                                }
                            }
                        }

                        if (nearestPoint != null)
                        {
                            boid.curWayPoint = nearestPoint.GetComponent<WayPoint>();
                            // Sleep mode is entered only if at least one creature got a landing
                            // spot.
                            sleepMode = true;
                        }
                    }
                }
            }

            if (defaultLandingPoint != null)
            {
                // Button down starts the hold timer. Button up counts as a tap, sends called
                // creatures back to their trace and stops the timer.
                if (Input.GetMouseButtonDown(0))
                {
                    pressElapsedTime = 0.01f;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    OnTap(null);

                    var boids = transform.GetComponentsInChildren<Boid>();

                    foreach (var boid in boids)
                    {                    
                        if (ReferenceEquals(boid.curWayPoint,defaultLandingPoint))
                        {
                            boid.curWayPoint = boid.SettingsRef.Trace.current;
                        }
                    }

                    pressElapsedTime = 0;
                }

                // Holding keeps adding frame time. After creatureCallTime the default point jumps
                // under the cursor and one more creature is called to it.
                if (pressElapsedTime > 0)
                {
                    pressElapsedTime += Time.deltaTime;

                    if (pressElapsedTime >= creatureCallTime)
                    {
                        // The depth given to ScreenToWorldPoint is the camera's negated z minus
                        // 10. A camera at z = -20 places the point 10 units in front of it.
                        Vector3 VecMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z - 10);

                        Vector3 newPos = Camera.main.ScreenToWorldPoint(VecMousePos);

                        defaultLandingPoint.transform.position = newPos;

                        var boids = transform.GetComponentsInChildren<Boid>();

                        Boid niceBoid = null;
                        float minDist = float.MaxValue;

                        // Chooses the nearest creature not already called, by squared distance.
                        foreach (var boid in boids)
                        {                    
                            if (!ReferenceEquals(boid.curWayPoint, defaultLandingPoint))
                            {
                                float currentDist = (defaultLandingPoint.transform.position - boid.transform.position).sqrMagnitude;
                        
                                if (currentDist < minDist)
                                {
                                    niceBoid = boid;
                                    minDist = currentDist;
                                }
                            }
                        }

                        if (niceBoid != null)
                        {
                            niceBoid.curWayPoint = availableLandingPoints[0].GetComponent<WayPoint>();
                        }

                        // Resetting to 0.01 keeps the press active, so each further
                        // creatureCallTime of holding calls another creature.
                        pressElapsedTime = 0.01f;
                    }
                } 
            }
        }
    }    

    /// <summary>
    /// The started flag lets Reflesh run this setup again on purpose.
    /// </summary>
    private void Start()
    {
        if (!started)
        {
	        if (globalSettings == null)
	        {	           
	            settings = LoadSettings();
	            globalSettings = settings;
	        }
	        else
	        {
	            settings = globalSettings;
	        }        

            // GetNext advances head, and the loop ends once head is no longer positive. Records
            // without a matching SfICreature item are skipped.
            int head = WelteDor.SfRsdData<WelteDor.RDICreature>.GetHeadPosition();

            while (head > 0)
            {
                WelteDor.RDICreature cur = WelteDor.SfRsdData<WelteDor.RDICreature>.GetNext(ref head);

                SfICreature item = SfItemFactory.Find(cur) as SfICreature;

                if (item != null)
                {
                    StartCreature(item);
                }
            }

            // The idle countdown starts from the end of setup.
            lastTapTime = Time.fixedTime;
            
            StartCoroutine(RunInteraction());

            started = true;
        }
    }

    /// <summary>
    /// Clears the flag and runs Start again, which reloads nothing but subscribes and spawns again
    /// for each item and starts another RunInteraction.
    /// </summary>
    void Reflesh()
    {
        started = false;
        Start();
    }
    
    /// <summary>
    /// Spawns the plain bird prefab with settings supplied by the caller, sharing the debug
    /// settings.
    /// </summary>
    private GameObject InstantiateBird(Vector3 position, Quaternion rotation, Boid.Settings boidSettings) 
    {
        GameObject bird = (GameObject)Instantiate(birdPrefab, position, rotation);
        Boid boid = bird.GetComponent<Boid>();
        bird.transform.SetParent(birdParent);
        boid.SettingsRef = boidSettings;        
        boid.DebugSettingsRef = settings.debugSettings;
    	return bird;
    }
    
    /// <summary>
    /// Edits the selected entry in place. Creatures hold values copied by CopyTo, so these edits
    /// affect only creatures spawned afterwards.
    /// </summary>
    void GuiBoidSettings()
    {
        BoidSettingsEx sts = settings.boidSettings[settings.instancePointNum];
       
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        int instancePointNum = guiTools.Switcher(settings.instancePointNum, "Instance point", new string[] { "WayPoints", "Box", "Freedom" });
        guiTools.FloatParam(ref sts.SpeedMultipliyer, "Speed", 20.0f);
        guiTools.FloatParam(ref sts.ViewRadius, "Bird's view distance",20.0f);
        guiTools.FloatParam(ref sts.OptDistance, "Optimal distance between birds",  2.0f);
        guiTools.FloatParam(ref sts.AligmentForcePart, "Fraction of flock aligment force", 0.01f);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        guiTools.FloatParam(ref sts.TotalForceMultipliyer, "Reaction speed", 50.0f);
        guiTools.FloatParam(ref sts.Inertness, "Inertness", 1);
        guiTools.FloatParam(ref sts.VerticalPriority, "Flock's shape deformation", 3.0f);
        guiTools.FloatParam(ref sts.AttractrionForce, "Waypoint's attraction force", 1.0f);        
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        // Rereads the file and replaces only the selected entry with its saved values.
        if (GUILayout.Button("Load default parameters"))
        {
            Settings sts_ = LoadSettings();           
            settings.boidSettings[settings.instancePointNum] = sts_.boidSettings[settings.instancePointNum];            
            Restart();
        }

        // The new selection is applied after this frame's sliders, so this frame's edits go to the
        // previous entry.
        if (instancePointNum != settings.instancePointNum)
        {
            settings.instancePointNum = instancePointNum;
            Restart();            
        }
    }

    void GuiDebugDrawSettings()
    {
        GUILayout.BeginVertical("box");
        bool fullscreen = GUILayout.Toggle(Screen.fullScreen, "Fullscreen");
        GUILayout.EndVertical();

        // Going fullscreen saves the current window size. Leaving restores that size if one is
        // valid, otherwise it only clears fullscreen.
        if (fullscreen != Screen.fullScreen)
        {
            if (fullscreen)
            {
                settings.screenSize = new Size(Screen.width,Screen.height);
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else if (settings.screenSize.IsValid)
            {                    
                Screen.SetResolution(settings.screenSize.width, settings.screenSize.height, false);
            }
            else
            {
                Screen.fullScreen = false;
            }
        }

        GUILayout.BeginVertical("box");
        {
            guiTools.Toggle(ref settings.debugSettings.enableDrawing, "Algorithm Explanation Vectors");
        }
        GUILayout.EndVertical();

        // The individual force toggles are shown only while drawing is enabled.
        if (settings.debugSettings.enableDrawing)
        {
            GUILayout.BeginVertical("box");
            {
                guiTools.Toggle(ref settings.debugSettings.velocityDraw, "Resulting velocity");
                guiTools.Toggle(ref settings.debugSettings.cohesionForceDraw, "Cohesion force");
                guiTools.Toggle(ref settings.debugSettings.collisionsAvoidanceForceDraw, "Collision Avoidance force");
                guiTools.Toggle(ref settings.debugSettings.positionForceDraw, "Cohesion + Collision Avoidance forces");
                guiTools.Toggle(ref settings.debugSettings.obstaclesAvoidanceDraw, "Obstacles Avoidance forces");
                guiTools.Toggle(ref settings.debugSettings.alignmentForceDraw, "Aligment force");
                guiTools.Toggle(ref settings.debugSettings.attractionForceDraw, "Attraction force");
                guiTools.Toggle(ref settings.debugSettings.totalForceDraw, "Resulting force");
            }
            GUILayout.EndVertical();
        }   
    }
    
    void GuiInfo()
    {
        string info =
            "<b><color=yellow>Bird Flocking Simulation</color></b>\n" +
            "   \n" +
            "   <b><color=orange>Sample Author 2013</color></b>\n" +
            "   http://flock-demo.example/\n" +
            "   author@flock-demo.example\n" +
            "   \n" +
            "<b><color=yellow>Controls</color></b>\n" +
            "   \n" +
            "   <b><color=orange>Space</color></b> - Toggle settings\n" +
            "   <b><color=orange>Mouse</color></b> - Camera rotation\n" +
            "   <b><color=orange>Left Mouse Button Click</color></b> - Attach camera to target\n" +
            "   <b><color=orange>Tab</color></b> - Detach camera from target\n" +
            "   <b><color=orange>T</color></b> - Rotate camera with target\n" +
            "   <b><color=orange>Mouse ScrollWheel / Up / Down</color></b> - Zoom\n" +
            "   <b><color=orange>W/A/S/D/Q/E</color></b> - Manual camera movement\n" +
            "   <b><color=orange>Hold Right Mouse Button</color></b> - Disable camera rotation";

        // These change the shared GUI.skin box style, so every box drawn afterwards uses them too,
        // including the "box" groups on the other tabs.
        GUI.skin.box.richText = true;
        GUI.skin.box.wordWrap = false;
        GUI.skin.box.alignment = TextAnchor.MiddleLeft;
        GUILayout.Box(info);
    }

    void SettingsWindow(int windowId) 
    {       
        GUILayout.BeginVertical();
        // The tab index lives in the shared settings, so all instances show the same tab. Values
        // outside 0–2 draw no tab content.
        settings.settingsWindowTab = GUILayout.Toolbar(settings.settingsWindowTab, new string[] { "Birds Params", "Screen", "Info" });

        switch (settings.settingsWindowTab)
        {
            case 0: GuiBoidSettings(); break;            
            case 1: GuiDebugDrawSettings(); break;
            case 2: GuiInfo(); break;
        }
        
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Only clears the GUI helper's cache. Creatures already spawned keep their settings.
    /// </summary>
    void Restart()
    {
        guiTools.ClearCache();        
    }

    private delegate void SimpleDlg();  
}
