/*
 * Cycles a sprite material's outline colour red to blue to green and back, once per frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class OultineShining : MonoBehaviour
{
    Color color;
    SpriteRenderer spriteRenderer;


    Color lerpedColor = Color.green;

    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        // PingPong gives t from 0 up to 2 and back; t = 0.5 is halfway red to blue, t = 1.5
        // halfway blue to green.
        lerpedColor = Lerp3(Color.red, Color.blue, Color.green, Mathf.PingPong(Time.time, 2));

        // Writing to sharedMaterial changes the colour for every renderer using that material.
        spriteRenderer.sharedMaterial.SetColor("_OutlineColor", lerpedColor);
    }

    Color Lerp3(Color a, Color b, Color c, float t)
    {
        if (t < 1)
            return Color.Lerp(a, b, t / 1f);
        else
            return Color.Lerp(b, c, (t - 1f) / 1f);
    }

}
