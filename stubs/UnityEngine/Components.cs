// Stand-in for the Unity engine: meshes, the animator, the camera and the navigation agent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    public class Camera : Behaviour
    {
        // The active camera tagged MainCamera.
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { LowQualityObstacleAvoidance }

    // No navigation mesh is baked in the stand-in: the agent is never on one, so its users take their own way.
    public class NavMeshAgent : Behaviour
    {
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public bool updatePosition, updateRotation;
        public float speed;
        public Vector3 nextPosition;

        public bool isOnNavMesh { get { return false; } }
        public Vector3 desiredVelocity { get { return Vector3.zero; } }

        public bool SetDestination(Vector3 target) { return false; }
    }
}
