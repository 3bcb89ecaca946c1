using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CopyrightPanel : MonoBehaviour
{
    public GameObject okButton, cancelButton, closeButton;

    private void OnEnable()
    {
        this.name = "CopyrightPanel";
        IsPanelsOnBoard.copyrightPanel = true;
        // Login offers accept or quit; radar offers only close; other scenes keep the buttons as
        // they were.
        if (SceneManager.GetActiveScene().name == "LoginScene")
        {
            okButton.SetActive(true);
            cancelButton.SetActive(true);
            closeButton.SetActive(false);
        }
        else if (SceneManager.GetActiveScene().name == "RadarScene")
        {
            okButton.SetActive(false);
            cancelButton.SetActive(false);
            closeButton.SetActive(true);
        }
    }

    private void OnDisable()
    {
        IsPanelsOnBoard.copyrightPanel = false;
    }

    public void OnOKClick()
    {
        // Hiding runs OnDisable, which clears the flag.
        this.gameObject.SetActive(false);
    }

    public void OnCancelClick()
    {
        Application.Quit();
    }
}
