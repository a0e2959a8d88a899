// Stand-in of the ad service (not the vendor's SDK): the cross-promotion icon is logged.
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace Common.Crosspromo
{
    public class CrosspromoManager : Manager
    {
        public void TryToShowIconAt(Canvas canvas, State state, Vector2 anchor)
        {
            Debug.Log("[ads] crosspromo icon " + state.GetType().Name + " at " + anchor.x + "," + anchor.y);
        }
    }
}
