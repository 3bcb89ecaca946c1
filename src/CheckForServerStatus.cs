/*
 * Each frame, once the main database is ready, shows the maintenance panel with the server's
 * message if the play-action config flags maintenance, or else shows the version error panel when
 * this build's version code is below the configured version.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckForServerStatus : MonoBehaviour
{    
    public GameObject MaintainPanel, VersionErrorPanel;
    public GameObject MaintainTitle;

    void Start(){
        
    }
    
    void Update(){
        if(MainDatabase.getInstance().isReady()){
            Debug.LogError("CheckForServerStatus");
            // Maintenance takes priority, so the version check runs only when Maintain is not 1.
            if(MainDatabase.getInstance().getEPlayActionConfig().Maintain == 1){
                Debug.LogError("MaintainPanel true");
                MaintainTitle.GetComponent<Text>().text = MainDatabase.getInstance().getEPlayActionConfig().MaintainMessage;
                MaintainPanel.SetActive(true);
            }else if(Version.version_code < MainDatabase.getInstance().getEPlayActionConfig().Version) {
                Debug.LogError("VersionErrorPanel true");
                VersionErrorPanel.SetActive(true);
            }
        }
    }
}
