using UnityEngine;

namespace Common.Managers.States.UI
{
    /// <summary>
    /// Base for screen views. AssertNotNull throws for the first null argument, naming the subclass
    /// and that argument's index; AssertNotNull(a, null) reports position 1.
    /// </summary>
    public class UIConnector : MonoBehaviour
    {
        protected void AssertNotNull(params Object[] objects)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                // Uses Unity's equality, so a destroyed object also counts as null.
                if (objects[i] == null)
                {
                    throw new System.NullReferenceException(GetType().Name + ": field at position " + i + " of AssertNotNull is null");
                }
            }
        }
    }
}
