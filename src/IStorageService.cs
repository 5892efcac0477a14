/// <summary>
/// Contract to save, load and delete one GameSaveData record.
/// </summary>
public interface IStorageService
{
    void Save(GameSaveData data);
    GameSaveData Load();
    void Delete();
}
