/*
 * Depth-first search for a descendant by name that does not test the starting transform itself.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            // Each child's whole subtree is searched before its next sibling. If A has children B
            // and X, and B also has a child X, B's X is returned.
            Transform found = child.FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
