/*
 * Puts a sprite on this object and stretches it to fill the view of the GameManager's draw camera,
 * then centres it on that camera.
 */
using UnityEngine;
using IndieStudio.DrawingAndColoring.Logic;

public class SpriteFullSize : MonoBehaviour {

	// Use this for initialization
    void Awake() {
	}

	void Start () {
	}

    public void SetRenderer(Sprite sprite)
    {
        GetComponent<SpriteRenderer>().sprite = sprite;
        //Sprite resize
        ResizeSpriteToScreen(1, 1);
    }

    /// <summary>
    /// Ressize sprite to fit camera
    /// </summary>
    void ResizeSpriteToScreen(int fitToScreenWidth, int fitToScreenHeight)
    {
        GameManager _gameManager = Object.FindObjectOfType<GameManager>();
        transform.localScale = new Vector3(1, 1, 1);

        var sr = GetComponent<SpriteRenderer>();
        var width = sr.sprite.bounds.size.x;
        var height = sr.sprite.bounds.size.y;

        // An orthographic size is half the view's height in world units, and the width follows
        // from the screen's aspect ratio.
        var worldScreenHeight = (float)(_gameManager.drawCamera.orthographicSize * 2.0);
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        if (fitToScreenWidth != 0)
        {
            // For example, a view 10 units wide and a sprite 2 units wide give an x scale of 5,
            // while a divisor of 2 would fill half the width.
            Vector2 tempScale = new Vector2(worldScreenWidth / width / fitToScreenWidth, sr.gameObject.transform.localScale.y);
            sr.gameObject.transform.localScale = tempScale;
        }
        if (fitToScreenHeight != 0)
        {
            Vector2 tempScale = new Vector2(sr.gameObject.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
            sr.gameObject.transform.localScale = tempScale;
        }
        
        // Only x and y are copied, so z becomes 0.
        transform.position = new Vector3(_gameManager.drawCamera.transform.position.x, _gameManager.drawCamera.transform.position.y);
    }
}
