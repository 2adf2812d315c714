using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a message into the Text on this object, one character per frame.
/// </summary>
public class AutoText : MonoBehaviour
{
    /// <summary>
    /// Stops any message still being typed and starts typing this one from an empty text.
    /// </summary>
    public void WriteText(string text)
    {
        StopAllCoroutines();
        StartCoroutine(TypeText(text));
    }

    private IEnumerator TypeText(string text)
    {
        Text label = GetComponent<Text>();
        label.text = string.Empty;
        foreach (char letter in text)
        {
            label.text += letter;
            yield return null;
        }
    }
}
