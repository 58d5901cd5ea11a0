// Plain stand-in of the 2D Toolkit renderers, camera and UI items: state only (sprite name, colour, scale,
// sorting order, bounds from the size the scene gives); a tk2dUIItem sends its messages when the host taps it.
using System.Linq;
using UnityEngine;

public class tk2dBaseSprite : Renderer
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public string spriteName = "";
    public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }
    public void SetSprite(string name) { spriteName = name; }
    internal override Vector2 WorldSize { get { return base.WorldSize * (Vector2)scale; } }
    /// <summary>Local bounds: the sprite's size times its scale, centred on the object.</summary>
    public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, 0)); }
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dTiledSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipTopRight = new Vector2(1, 1);
}

public class tk2dCamera : Behaviour
{
    /// <summary>The view around the camera, in world units, from its Camera and the screen's aspect.</summary>
    public Rect ScreenExtents
    {
        get
        {
            var cam = GetComponent<Camera>();
            float h = cam.orthographicSize, w = h * cam.aspect;
            return new Rect(-w, -h, 2 * w, 2 * h);
        }
    }
}

public class tk2dCameraAnchor : Behaviour
{
    public Vector2 AnchorOffsetPixels;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
    public float lineHeight = 0.3f;
    /// <summary>The height of the texts below it: their lines times the line height.</summary>
    public float MeasureContentLength()
    {
        return GetComponentsInChildren<TMPro.TextMeshPro>().Sum(t => (t.text ?? "").Split('\n').Length) * lineHeight;
    }
}

public class tk2dUITweenItem : MonoBehaviour { }

/// <summary>A button: on press, release and click it sends the named message to its target, with itself
/// as the argument where the handler takes one.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";

    void Send(string method) { if (sendMessageTarget != null && method != "") sendMessageTarget.SendMessage(method, this); }
    public void Press() { Send(SendMessageOnDownMethodName); }
    public void Release() { Send(SendMessageOnUpMethodName); }
    public void Click() { Send(SendMessageOnClickMethodName); }
}
