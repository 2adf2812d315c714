/*
 * Shows one save file as a list row, parsing its name to label the row and to choose the scene to
 * load.
 */
using BayatGames.SaveGamePro;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveItem : MonoBehaviour {
    public Text nameText;
    public Image image;
    public FileInfo file;
    private string scenesName;
    // Use this for initialization
    void Start () {
        // Names follow Game.GetSaveName as prefix_scene_game_mode_level_time, so index 1 is the
        // scene and indexes 2 to 4 are the game, mode and level.
        var nameParts = file.Name.Split(new[] { "_" }, System.StringSplitOptions.None);
        nameText.text = nameParts[2] + " " + nameParts[3] + " " + nameParts[4] + "\n" + file.LastWriteTime.ToString("MMM d, HH:mm");
        scenesName = nameParts[1];
        var texture = GameSaveController.LoadMyThumb(file.Name);
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
    public void Delete()
    {
        GameSaveController.DeleteMyGame(file.Name);
        Destroy(gameObject);
    }
    public void OnItemClick(){
        // This is set before the load starts, so the static field holds this save's name when the
        // new scene runs.
        Game.GAME_SAVE_NAME_TO_LOAD = file.Name;
        MenuScenesLoader loader = GetComponent<MenuScenesLoader>();
        loader.LoadScenes(scenesName);
    }
}
