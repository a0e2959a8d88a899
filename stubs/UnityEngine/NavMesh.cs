// Stand-in of the Unity engine (not Unity's code): a nav mesh agent that walks straight to its destination.
namespace UnityEngine
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public bool autoBraking = true;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        Vector3 target;
        Vector3 currentVelocity;

        public bool hasPath { get; private set; }
        public Vector3 velocity { get { return currentVelocity; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        /// <summary>
        /// Walks straight at full speed and ignores acceleration, angularSpeed, braking and any nav
        /// mesh, whereas Unity plans a path over the baked mesh.
        /// </summary>
        internal override void EngineUpdate(float dt)
        {
            if (dt <= 0f) return;
            Vector3 to = hasPath ? target - transform.position : Vector3.zero;
            float distance = to.magnitude;
            if (!hasPath || distance < 1e-5f)
            {
                currentVelocity = Vector3.zero;
                return;
            }
            Vector3 motion = to * (Mathf.Min(speed * dt, distance) / distance);
            transform.position += motion;
            currentVelocity = motion / dt;
            Vector3 flat = new Vector3(motion.x, 0f, motion.z);
            if (flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
