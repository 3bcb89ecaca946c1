using UnityEngine;

/// <summary>
/// The detail view opened over the map panel.
/// </summary>
public class MapDetailEvent : MonoBehaviour
{
    /// <summary>
    /// Closes the detail view only; the map panel stays open.
    /// </summary>
    public void destory()
    {
        IsPanelsOnBoard.mapDetailPanel = false;
        Destroy(gameObject);
    }
}
