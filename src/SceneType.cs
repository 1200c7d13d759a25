/// <summary>
/// The four screens SceneManager switches between.
/// </summary>
public enum SceneType
{
    Main,
    Level,
    Play,
    Feed,
}
