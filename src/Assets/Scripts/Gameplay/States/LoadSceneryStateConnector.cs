/*
 * Empty connector that gives the loading state a UI type of its own.
 */
using Common.Managers.States.UI;

namespace Gameplay.States
{
    public class LoadSceneryStateConnector : UIConnector
    {
    }
}
