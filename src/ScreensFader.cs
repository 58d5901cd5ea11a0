/*
 * Static helper that loads the named scene directly, with no step in between.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreensFader : MonoBehaviour
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
