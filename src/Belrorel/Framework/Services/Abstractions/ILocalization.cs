namespace Belrorel.Framework.Services.Abstractions
{
    /// <summary>
    /// Texts of the game by key.
    /// </summary>
    public interface ILocalization
    {
        string GetText(string key);
    }
}
