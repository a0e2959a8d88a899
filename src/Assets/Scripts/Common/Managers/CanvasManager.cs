/*
 * Manager subclass whose only member is a public Canvas field.
 */
using UnityEngine;

namespace Common.Managers
{
    public class CanvasManager : Manager
    {
        public Canvas canvas;
    }
}
