using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Auth;

/// <summary>
/// Picks the first scene after the splash: a signed-in player goes to the radar, anyone else to the
/// login scene.
/// </summary>
public class SceneManagerOP
{
    public static SceneManagerOP ins = new SceneManagerOP();

    /// <summary>
    /// Copies the signed-in user into PlayerLogin before the radar scene asks for the database, which
    /// is built for PlayerLogin.UID.
    /// </summary>
    public void LoadOwnScene()
    {
        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        if (user != null)
        {
            PlayerLogin.UID = user.UserId;
            PlayerLogin.loginType = user.ProviderId;
            PlayerLogin.loginName = user.DisplayName;
            PlayerLogin.email = user.Email;
            PlayerLogin.photoUrl = user.PhotoUrl == null ? string.Empty : user.PhotoUrl.ToString();
            SceneManager.LoadScene(Scene.RadarScene.ToString());
        }
        else
        {
            SceneManager.LoadScene(Scene.LoginScene.ToString());
        }
    }
}
