/*
 * Instantiates a prefab at a position and rotation and returns the copy as a GameObject.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return (GameObject)Object.Instantiate(prefab, position, rotation);
    }
}
