/*
 * Scene component that picks and ground-snaps the player's spawn point for a level, and carries
 * the bloom strength for that scene.
 */
using UnityEngine;

namespace Gameplay
{
    public class Scenery : MonoBehaviour
    {
        public Transform[] playerPositionTransforms;

        private Transform preparedPlayerPositionTransform;

        [Range(0, 2.5f)]
        public float bloomIntensity = 1f;

        public Transform GetPlayerPositionTransformForLevelNo(int levelNo)
        {
            // The first call fixes the spawn; later calls return it even when given a different
            // level number.
            if (preparedPlayerPositionTransform == null)
            {
                PreparePlayerPositionTransform(levelNo);
            }
            return preparedPlayerPositionTransform;
        }

        private void PreparePlayerPositionTransform(int levelNo)
        {
            // Cycles through the array: with 3 transforms, level 7 uses index 1. An empty array
            // makes the modulo throw.
            preparedPlayerPositionTransform = playerPositionTransforms[levelNo%playerPositionTransforms.Length];
            // Moves the scene's own transform onto the ground, so the snap runs once and stays
            // applied.
            preparedPlayerPositionTransform.position =
                PhysicsUtils.FindGroundAtPos(preparedPlayerPositionTransform.position);
        }
    }
}
