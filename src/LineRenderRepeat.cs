using UnityEngine;

/// <summary>
/// One dotted map segment from startPos to endPos; when animate is set it grows from the start over
/// animationTime.
/// </summary>
public class LineRenderRepeat : MonoBehaviour
{
    public LineRenderer line;
    public Vector3 startPos;
    public Vector3 endPos;
    public bool animate;
    public float animationTime;

    public void Draw()
    {
        if (!animate)
        {
            line.SetPositions(new Vector3[] { startPos, endPos });
            return;
        }

        line.SetPositions(new Vector3[] { startPos, startPos });
        LeanTween.value(gameObject, 0f, 1f, animationTime).setOnUpdate((float a) =>
        {
            line.SetPosition(1, Vector3.Lerp(startPos, endPos, a));
        });
    }
}
