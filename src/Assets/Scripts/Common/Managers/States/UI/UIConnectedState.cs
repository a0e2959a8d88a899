/*
 * A state whose screen is a fresh copy of connectorPrefab placed under CanvasManager's canvas. It
 * is hidden while frozen, shown again when unfrozen, and destroyed on finish.
 */
namespace Common.Managers.States.UI
{
    public class UIConnectedState<T> : State where T : UIConnector
    {
        public T connectorPrefab;

        protected T connector;

        public override void StartState(StartParameter parameter)
        {
            connector = (T)Instantiate(connectorPrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            connector.transform.SetParent(Manager.Get<CanvasManager>().canvas.transform, false);
        }

        public override void FreezeState()
        {
            connector.gameObject.SetActive(false);
        }

        public override void UnfreezeState()
        {
            connector.gameObject.SetActive(true);
        }

        public override void FinishState()
        {
            Destroy(connector.gameObject);
        }
    }
}
