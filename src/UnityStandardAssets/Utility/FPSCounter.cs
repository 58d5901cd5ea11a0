/*
 * Shows a smoothed frame time and frame rate as black text near the top left of the screen.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FPSCounter : MonoBehaviour
    {
        float deltaTime = 0.0f;

        void Update()
        {
            // A moving average that moves 10% toward each new frame time. At a steady 0.02 s it
            // settles to 20.0 ms (50 fps).
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            // Sizes scale with screen height: at 1000 px the label starts at y 100 with 40 px
            // text.
            Rect rect = new Rect(0, h / 10, w, h * 2 / 50);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 50;
            style.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
