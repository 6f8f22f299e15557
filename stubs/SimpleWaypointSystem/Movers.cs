// Stand-in for Simple Waypoint System's movers hoMove and SWS.splineMove (the package is not here).
// PathMover is this stand-in's shared part, not a package type: the scene gives the waypoints and
// the speed; StartMove sets off from the first waypoint (or, with moveToPath, from where the object
// is), and each Update the object moves toward the next waypoint at its speed, facing its way.
// At the path's end it stops.
using UnityEngine;

namespace SWS
{
    public abstract class PathMover : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
        public float speed = 5f;
        public bool onStart;
        public bool moveToPath;

        int next;
        bool moving;

        public bool IsMoving { get { return moving; } }

        void Start() { if (onStart) StartMove(); }

        public void StartMove()
        {
            if (waypoints.Length == 0) return;
            next = 0;
            if (!moveToPath) { transform.position = waypoints[0].position; next = 1; }
            moving = next < waypoints.Length;
        }

        public void Stop() { moving = false; }

        void Update()
        {
            float budget = speed * Time.deltaTime;
            for (int pass = 0; moving && budget > 0 && pass <= 2 * waypoints.Length; pass++)
            {
                Vector3 target = waypoints[next].position, here = transform.position;
                float d = Vector3.Distance(here, target);
                if (d > 0) transform.rotation = Quaternion.LookRotation(target - here);
                if (d > budget) { transform.position = here + (target - here) * (budget / d); return; }
                transform.position = target;
                budget -= d;
                next++;
                if (next < waypoints.Length) continue;
                moving = false;
            }
        }
    }

    public class splineMove : PathMover { }
}

public class hoMove : SWS.PathMover { }
