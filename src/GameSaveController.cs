using BayatGames.SaveGamePro;
using System.IO;
using UnityEngine;

/// <summary>
/// One identifier names a save in up to three folders: GameData for the model, ThumbData for the
/// thumbnail and DrawData for a drawing.
/// </summary>
public class GameSaveController {

    /// <summary>
    /// Sentinel marking a camera position that was never set; GameSaveModel uses it as its default.
    /// </summary>
    public static Vector3 crazyVec = new Vector3(9999, 9999, 9999);

    /// <summary>
    /// Saves my game.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    /// <param name="serializableObject">Serializable object.</param>
    public static void SaveMyGame(string identifier, GameSaveModel gameSaveModel, Texture2D thumb)
    {
        // Model and thumbnail share the identifier. SaveItem later loads the thumbnail and deletes
        // both by the same file name.
        SaveGame.Save<GameSaveModel>(identifier, gameSaveModel, GetGameSettings());
        SaveGame.SaveImage(identifier, thumb, GetThumbSettings());
    }

    /// <summary>
    /// Saves my draw.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    /// <param name="serializableObject">Serializable object.</param>
    public static void SaveMyDraw(string identifier, Texture2D draw)
    {
        SaveGame.SaveImage(identifier, draw, GetDrawSettings());
    }

    /// <summary>
    /// Loads my draw.
    /// </summary>
    /// <returns>The my draw.</returns>
    /// <param name="identifier">Identifier.</param>
    public static Texture2D LoadMyDraw(string identifier) {
        return SaveGame.LoadImage(identifier, GetDrawSettings());
    }


    /// <summary>
    /// Deletes my game.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    public static void DeleteMyGame(string identifier)
    {
        // Game data and thumbnail are always removed. Drawing data is removed only for identifiers
        // containing "_Draw_".
        SaveGame.Delete(identifier, GetGameSettings());
        SaveGame.Delete(identifier, GetThumbSettings());
        if(identifier.Contains("_Draw_"))
            SaveGame.Delete(identifier, GetDrawSettings());
    }

    /// <summary>
    /// Determines whether game save with the specified identifier exists.
    /// </summary>
    /// <returns><c>true</c> if exists the specified identifier; otherwise, <c>false</c>.</returns>
    /// <param name="identifier">Game Identifier.</param>
    public static bool ExistsGame(string identifier)
    {
        return SaveGame.Exists(identifier, GetGameSettings());
    }

    /// <summary>
    /// Loads my game.
    /// </summary>
    /// <returns>The my game.</returns>
    /// <param name="identifier">Identifier.</param>
    public static GameSaveModel LoadMyGame(string identifier)
    {
        // The null argument is the value returned when no save exists under this identifier.
        return SaveGame.Load<GameSaveModel>(identifier, null, GetGameSettings());
    }

    /// <summary>
    /// Determines whether this instance exists the specified identifier.
    /// </summary>
    /// <returns><c>true</c> if this instance exists the specified identifier; otherwise, <c>false</c>.</returns>
    /// <param name="identifier">Identifier.</param>
    public static bool ExistsThumb(string identifier)
    {
        return SaveGame.Exists(identifier, GetThumbSettings());
    }

    public static Texture2D LoadMyThumb(string identifier)
    {
        return SaveGame.LoadImage(identifier, GetThumbSettings());
    }


    /// <summary>
    /// Gets the game settings.
    /// </summary>
    /// <returns>The game settings.</returns>
    public static SaveGameSettings GetGameSettings()
    {
        SaveGameSettings settings = new SaveGameSettings();
        // Settings are rebuilt on every call. The base path ends with "/", so a FileInfo on it has
        // that folder as its Directory.
        settings.BasePath = Application.persistentDataPath + "/" + "GameData" + "/";
        // File.Exists is false for a folder path, so this branch always runs. Directory.Create
        // does nothing when the folder already exists.
        if (!File.Exists(settings.BasePath)){
            FileInfo fileInfo = new FileInfo(settings.BasePath);
            fileInfo.Directory.Create();
        }
        return settings;
    }

    /// <summary>
    /// Gets the thumb settings.
    /// </summary>
    /// <returns>The thumb settings.</returns>
    public static SaveGameSettings GetThumbSettings()
    {
        SaveGameSettings settings = new SaveGameSettings();
        settings.BasePath = Application.persistentDataPath + "/" + "ThumbData" + "/";
        if (!File.Exists(settings.BasePath)){
            FileInfo fileInfo = new FileInfo(settings.BasePath);
            fileInfo.Directory.Create();
        }
        return settings;
    }

    /// <summary>
    /// Gets the draw settings.
    /// </summary>
    /// <returns>The draw settings.</returns>
    public static SaveGameSettings GetDrawSettings()
    {
        SaveGameSettings settings = new SaveGameSettings();
        settings.BasePath = Application.persistentDataPath  + "/" + "DrawData" + "/";
        if (!File.Exists(settings.BasePath)){
            FileInfo fileInfo = new FileInfo(settings.BasePath);
            fileInfo.Directory.Create();
        }
        return settings;
    }
}
