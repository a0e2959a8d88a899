/*
 * Holds a local flag and a set of rotation effects, kept in ascending order of their number.
 */
using System.Collections.Generic;

namespace Common.Behaviours.RotationEffects
{
    public class RotationEffectsController
    {
        public readonly bool local;

        private readonly SortedList<int, LerpRotationEffect> modifiers = new SortedList<int, LerpRotationEffect>();

        public RotationEffectsController(bool local)
        {
            this.local = local;
        }

        public void AddModifier(int order, LerpRotationEffect modifier)
        {
            // Reusing an order replaces the effect already stored there.
            modifiers[order] = modifier;
        }
    }
}
