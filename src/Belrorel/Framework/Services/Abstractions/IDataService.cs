namespace Belrorel.Framework.Services.Abstractions
{
    /// <summary>
    /// Saves and loads the game's data files.
    /// </summary>
    public interface IDataService
    {
        void Save(string fileName, object data);
        T Load<T>(string fileName) where T : class;
    }
}
