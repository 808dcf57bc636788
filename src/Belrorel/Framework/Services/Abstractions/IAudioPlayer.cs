namespace Belrorel.Framework.Services.Abstractions
{
    /// <summary>
    /// Plays the game's sounds by name.
    /// </summary>
    public interface IAudioPlayer
    {
        void PlaySound(string name);
        void MuteSound(bool muted);
        void MuteMusic(bool muted);
    }
}
