/// <summary>
/// The player's sound settings as saved in the audio settings file; both are on until changed.
/// </summary>
public class AudioSet
{
    public bool _bMusicEnable = true;
    public bool _bAudioEnable = true;
}
