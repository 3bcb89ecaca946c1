using UnityEngine;

/// <summary>
/// The loading dialog shown while a purchase or a paid retry is written; the back key and the menu
/// do nothing while it is up.
/// </summary>
public class LoadingScript : MonoBehaviour
{
    void OnEnable()
    {
        IsPanelsOnBoard.loadingDialog = true;
    }

    void OnDisable()
    {
        IsPanelsOnBoard.loadingDialog = false;
    }

    /// <summary>
    /// Called back once the write has completed; closes the dialog.
    /// </summary>
    public void setLoadingCompleteTrue()
    {
        Destroy(gameObject);
    }
}
