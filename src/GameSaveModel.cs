/*
 * Plain data for one saved game; cameraPosition starts as a sentinel vector until set.
 */
using UnityEngine;

public class GameSaveModel
{
    public string gameScene;
    public int gameMode;
    public int gameLevel;
    public Vector3 cameraPosition = GameSaveController.crazyVec;
    public float cameraZoom; 
    public Doll.DollSave dollSave;
    public Doll.DollSave tempDollSave;
}
