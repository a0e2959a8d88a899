/*
 * Finds the Terrain-layer ground point under a position by raycasting down from 999 units above,
 * returning the position unchanged on a miss.
 */
using UnityEngine;

namespace Gameplay
{
    public static class PhysicsUtils
    {

        public static Vector3 FindGroundAtPos(Vector3 pos)
        {
            RaycastHit hit;
            var mask = LayerMask.GetMask("Terrain");
            if (!Physics.Raycast(pos + Vector3.up * 999f, Vector3.down, out hit, float.MaxValue, mask))
            {
                Debug.LogWarning("Couldn't raycast ground pos... Probably something tried to be spawned outside of the terrain!");
                return pos;
            }
            return hit.point;
        }
    }
}
