// Stand-in of the Unity engine (not Unity's code): particle systems, line renderers and the bloom image effect.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// A writable field fixed at 5 here. In Unity, duration is read-only and comes from the
        /// system's settings.
        /// </summary>
        public float duration = 5f;
    }

    public class LineRenderer : Component
    {
        public bool useWorldSpace = true;
        readonly List<Vector3> positions = new List<Vector3>();
        public void SetVertexCount(int count)
        {
            if (count < positions.Count) positions.RemoveRange(count, positions.Count - count);
            while (positions.Count < count) positions.Add(Vector3.zero);
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
        public float intensity = 0.75f;
    }
}
