// Stands in for the bird-flocking sample (global namespace): Boid with its Settings, DebugSettings,
// AIType and Trace; WayPoint and WayPointGroup. Written from the callers in CreatureController,
// ElfController and InvenView: a boid flies toward its current way point at its settings' speed;
// on reaching a point of its trace it goes on to the trace's next point, on reaching any other
// point (a landing point) it stays there; with no way point it holds still.
using System;
using UnityEngine;

public class WayPoint : MonoBehaviour
{
}

public class WayPointGroup : MonoBehaviour
{
    public WayPoint[] wayPoints = new WayPoint[0];
}

public class Boid : MonoBehaviour
{
    public enum AIType { Flee }

    /// <summary>Steering settings, shared by reference by the boids of one flock.</summary>
    public class Settings
    {
        public float SpeedMultipliyer = 3.0f;
        public float ViewRadius = 0.5f;
        public float OptDistance = 0.1f;
        public float AligmentForcePart = 0.002f;
        public float TotalForceMultipliyer = 12.0f;
        public float Inertness = 0.5f;
        public float VerticalPriority = 1;
        public float AttractrionForce = 0.02f;

        public AIType type;
        public float reactionTime;
        public bool availableLanding;
        public Trace Trace = new Trace();
    }

    /// <summary>Debug drawing switches (no drawing is done here); XML-serialised by the callers.</summary>
    public class DebugSettings
    {
        public bool enableDrawing;
        public bool velocityDraw;
        public bool cohesionForceDraw;
        public bool collisionsAvoidanceForceDraw;
        public bool positionForceDraw;
        public bool obstaclesAvoidanceDraw;
        public bool alignmentForceDraw;
        public bool attractionForceDraw;
        public bool totalForceDraw;
    }

    /// <summary>The route of way points a flock follows, in order or in random order.</summary>
    public class Trace
    {
        WayPoint[] points = new WayPoint[0];
        bool ensureOrder;

        public WayPoint current { get; private set; }

        public void Start(WayPoint[] points, bool ensureOrder)
        {
            this.points = points ?? new WayPoint[0];
            this.ensureOrder = ensureOrder;
            current = this.points.Length == 0 ? null
                : this.points[ensureOrder ? 0 : UnityEngine.Random.Range(0, this.points.Length)];
        }

        /// <summary>The point after a reached one (null if it is not on the trace); it becomes current.</summary>
        internal WayPoint Next(WayPoint reached)
        {
            int i = Array.IndexOf(points, reached);
            if (i < 0) return null;
            int next = (i + 1) % points.Length;
            if (!ensureOrder && points.Length > 1)
            {
                next = UnityEngine.Random.Range(0, points.Length - 1);
                if (next >= i) next++;
            }
            current = points[next];
            return current;
        }
    }

    public Settings SettingsRef { get; set; }
    public DebugSettings DebugSettingsRef { get; set; }
    public WayPoint curWayPoint;

    void Start()
    {
        if (curWayPoint == null && SettingsRef != null) curWayPoint = SettingsRef.Trace.current;
    }

    void Update()
    {
        if (curWayPoint == null || SettingsRef == null) return;
        Vector3 from = transform.position;
        Vector3 to = curWayPoint.transform.position;
        float step = SettingsRef.SpeedMultipliyer * Time.deltaTime;
        float distance = Vector3.Distance(from, to);
        if (distance > step)
        {
            transform.position = Vector3.Lerp(from, to, step / distance);
            return;
        }
        transform.position = to;
        WayPoint next = SettingsRef.Trace.Next(curWayPoint);
        if (next != null) curWayPoint = next;
    }
}
