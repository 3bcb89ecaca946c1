using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between the radar and the summon scene, remembering in isFromScene which one was left.
/// </summary>
public class SceneControl : MonoBehaviour
{
    public static Scene isFromScene = Scene.LoginScene;

    public void fromRadarToSummonScene()
    {
        isFromScene = Scene.RadarScene;
        SceneManager.LoadScene(Scene.SummonScene.ToString());
    }

    public void fromSummonToRadarScene()
    {
        isFromScene = Scene.SummonScene;
        SceneManager.LoadScene(Scene.RadarScene.ToString());
    }
}
