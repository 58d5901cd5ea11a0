/*
 * StartTyping takes the current text as the full text. A coroutine then shows longer prefixes of
 * it every delayPerCharacter seconds. SkipWriting stops the coroutine and puts back the full text.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Types the text of the TextMeshPro beside it in, one character at a time.
/// </summary>
public class TypeWriterEffect : MonoBehaviour
{
    public float delayPerCharacter = 0.04f;

    private TextMeshPro textMesh;
    private string fullText;

    public void StartTyping()
    {
        textMesh = GetComponent<TextMeshPro>();
        fullText = textMesh.text;
        // Stops a typing run that is still going, so two coroutines never write the text at once.
        StopAllCoroutines();
        StartCoroutine(Type());
    }

    public void SkipWriting()
    {
        StopAllCoroutines();
        // Called before any StartTyping, this leaves the text as it is.
        if (textMesh != null)
        {
            textMesh.text = fullText;
        }
    }

    IEnumerator Type()
    {
        // The <= makes the last step show the whole text; "Hi" goes "", "H", "Hi".
        for (int i = 0; i <= fullText.Length; i++)
        {
            textMesh.text = fullText.Substring(0, i);
            yield return new WaitForSeconds(delayPerCharacter);
        }
    }
}
