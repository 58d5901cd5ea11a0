/*
 * Chooses a graphics quality level from the GPU name the device reports and passes it to the game
 * controller when the object wakes. Awake runs the name matching first and then copies the result
 * into GameController.qualityMode. Every branch of the matching assigns quality, so the value set
 * in the inspector is always replaced.
 */
using UnityEngine;

public class DeviceGraphicsController : MonoBehaviour
{
    public enum QualityMode { HIGH = 1, LOW = 2}
    public GameController gameController;
    public QualityMode quality = QualityMode.LOW;

    void Awake()
    {
        SetGraphicsFilter();
        // gameController must be assigned in the inspector. Awake runs before Start on scene
        // objects, so the mode is in place before their Start methods run.
        gameController.qualityMode = quality;
    }

    void SetGraphicsFilter()
    {
        // Names are lower-cased and matched as substrings, so a listed number matches wherever it
        // appears in the name.
        if (SystemInfo.graphicsDeviceName.ToLower().Contains("adreno"))
        {
            if (
                SystemInfo.graphicsDeviceName.ToLower().Contains("320") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("130") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("200") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("203") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("205") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("302") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("304") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("305") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("306") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("308")) 
            {
                quality = QualityMode.LOW;
            }
            else
            {
				quality = QualityMode.HIGH;
            }
        }
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("mali"))
        {
            if (
                SystemInfo.graphicsDeviceName.ToLower().Contains("604") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("624") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("200") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("300") ||
                SystemInfo.graphicsDeviceName.ToLower().Contains("400") &&
                                           !SystemInfo.graphicsDeviceName.ToLower().Contains("mp4") &&
                                           !SystemInfo.graphicsDeviceName.ToLower().Contains("mp2"))
            {
                quality = QualityMode.LOW;
            }
            else
            {
				quality = QualityMode.HIGH;
            }
        }
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("powervr"))
        {
            // PowerVR and any unrecognised GPU both fall back to LOW.
            quality = QualityMode.LOW;
        }
        else
		{
            quality = QualityMode.LOW;
		}
    }
}
