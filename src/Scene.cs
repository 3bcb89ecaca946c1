/// <summary>
/// The game's scenes; SceneControl.isFromScene holds the one the player came from, LoginScene until
/// the first change.
/// </summary>
public enum Scene
{
    LoginScene,
    RadarScene,
    SummonScene
}
