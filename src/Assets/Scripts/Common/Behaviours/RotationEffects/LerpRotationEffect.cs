/*
 * An empty serializable type, stored as a modifier by RotationEffectsController.
 */
using System;

namespace Common.Behaviours.RotationEffects
{
    [Serializable]
    public class LerpRotationEffect
    {
    }
}
