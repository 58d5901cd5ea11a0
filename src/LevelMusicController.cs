/// <summary>
/// The level's music and click sound; the music starts with the level as the settings say.
/// </summary>
public class LevelMusicController : MenuMusicController
{
    void Start()
    {
        InitMusic();
    }
}
