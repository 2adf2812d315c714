/*
 * Exposes scene references for a game mode's UI and layout, picks a random spawn transform, and
 * forwards screen clearing to the scene's GameManager.
 */
using IndieStudio.DrawingAndColoring.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModeHelper : MonoBehaviour
{
    public Text textMode;
    public Text textLevel;
    public GameObject helpButton;
    public Transform[] listRandomPosition;
    public GameObject drawShapes;
    public RectTransform leftPanel;
    public RectTransform rightPanel;
    public bool isBFF;

    public Transform GetRandomPosition(){
        // The int overload of Random.Range excludes its upper bound, so every index from 0 to
        // Length - 1 is equally likely.
        return listRandomPosition[Random.Range(0, listRandomPosition.Length)];

    }


    void Start()
    {
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Clean Current Step Coloring
    /// </summary>
    public void CleanCurrentShapeScreen()
    {
        // The scene is searched for a GameManager on each call.
        GameManager gameManager = FindObjectOfType<GameManager>();
        gameManager.CleanCurrentShapeScreen();
    }

}
