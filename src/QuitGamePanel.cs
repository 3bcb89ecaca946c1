using UnityEngine;

/// <summary>
/// The quit-game panel the back key offers when nothing else is open. It blocks the menu while it
/// is up; the back key or its cancel button closes it, its confirm button quits.
/// </summary>
public class QuitGamePanel : MonoBehaviour
{
    void OnEnable()
    {
        // The back key finds the panel by this name.
        this.name = "QuitGame";
        IsPanelsOnBoard.quitGamePanel = true;
    }

    public void ClosePanel()
    {
        IsPanelsOnBoard.quitGamePanel = false;
        Destroy(gameObject);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
