/*
 * While the object is enabled, copies the main database's loading progress into a percentage label
 * and a bar fill every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DatabaseProgress : MonoBehaviour
{
    public Transform loadingBar;
    public Transform TextIndicator;
    public Transform TextLoading;

    bool isShow = false;

    void Start(){
        
	}
    void OnEnable(){
        isShow = true;
    }

    void Update(){
        if(isShow == true){
            TextIndicator.GetComponent<Text>().text = MainDatabase.getInstance().getProgress().ToString()+"%";
            TextLoading.gameObject.SetActive(true);
            // Progress is on a 0–100 scale, so 50 gives a fill of 0.5.
            loadingBar.GetComponent<Image>().fillAmount = (float)MainDatabase.getInstance().getProgress() /100;
        }
    }
}
