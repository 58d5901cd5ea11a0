/*
 * Keeps a tk2d camera trailing a target Transform and recycles a row of background layers so the
 * scene seems to repeat without end. SetupCameraFollow must run before the first Update, because
 * it places the left wall and left trigger and fetches the Rigidbody2D that Update reads. Each
 * frame, Update first moves the camera, then the parallax object, and then moves one layer across
 * if the camera has passed the outermost layer.
 */
using UnityEngine;

public class CameraFollows : MonoBehaviour
{
    public tk2dCamera _camera;
    public Vector3 cameraOffSet;
    public Transform objectToFollow;
    public Transform leftWall;
    public Transform leftTrigger;
    public Transform parallax;
    /// <summary>
    /// Horizontal gap between two neighbouring layers, used whenever a layer is moved from one end
    /// of the row to the other.
    /// </summary>
    public float backgroundSize;
    /// <summary>
    /// Start treats element 0 as the leftmost layer and the last element as the rightmost, so the
    /// array must not be empty.
    /// </summary>
    public Transform[] layers;

    Vector3 _position;
    Vector2 _cameraLeftBound;
    float leftWallOfset;
    float leftTriggerOffset;
    Rigidbody2D objectsRigidbody2D;

    float cameraLeftBoundX;
    float lastFollowX;
    int leftIndex;
    int rightIndex;

    public void SetupCameraFollow ()
    {        
        // If xMin were -4, the wall would sit 6 units and the trigger 8 units left of the camera
        // centre.
        leftWallOfset = _camera.ScreenExtents.xMin * 1.5f;
        leftTriggerOffset = _camera.ScreenExtents.xMin * 2;
        leftWall.position = new Vector2(leftWallOfset, objectToFollow.position.y);
        leftTrigger.position = new Vector2(leftTriggerOffset, objectToFollow.position.y);
        
        objectsRigidbody2D = objectToFollow.GetComponent<Rigidbody2D>();
        // Update overwrites this value every frame, so it only matters until the first Update
        // runs.
        cameraLeftBoundX = _camera.transform.position.x - _camera.ScreenExtents.xMin;
	}	
	
	void Update ()
    {        
        float distanceToMove = Mathf.Abs(objectToFollow.position.x - _camera.transform.position.x);          
        // While the target moves right within the horizontal offset, the wall and trigger keep
        // their offsets behind the camera; otherwise the wall stays in place and only its height
        // and the camera's height follow the target.
        if ((objectsRigidbody2D.velocity.x > 0) && distanceToMove <= cameraOffSet.x)
        {            
            leftWall.position = new Vector2(_camera.transform.position.x + leftWallOfset, objectToFollow.position.y);                 
            lastFollowX = _camera.transform.position.x; // to be used on the next transition   
            leftTrigger.position = new Vector2(_camera.transform.position.x + leftTriggerOffset, objectToFollow.position.y);
        }
        else
        {
            Vector3 _vecWall = leftWall.position;
            _vecWall.y = objectToFollow.position.y;
            leftWall.position = _vecWall;
            Vector3 _vecCam = _camera.transform.position;
            _vecCam.y = objectToFollow.position.y + cameraOffSet.y;
            _camera.transform.position = _vecCam;
        }

        cameraLeftBoundX = _camera.transform.position.x + _camera.ScreenExtents.xMin;
        
        // These lines show up only in the editor's Scene view and have no effect on gameplay.
        Debug.DrawLine(new Vector2(cameraLeftBoundX, -5f), new Vector2(cameraLeftBoundX, 5f), Color.blue);
        Debug.DrawLine(new Vector2(lastFollowX, -5f), new Vector2(lastFollowX, 5f), Color.red);
        Debug.DrawLine(new Vector2(leftWall.position.x, -5f), new Vector2(leftWall.position.x, 5f), Color.green);
        // The camera jumps to target plus offset only once its left edge has moved past the wall.
        if (cameraLeftBoundX > leftWall.position.x)
        {
            _position = objectToFollow.transform.position + cameraOffSet;
            _camera.transform.position = _position;
        }
        //BACKGROUND PARALAX
        parallax.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y - 2, _camera.transform.position.z) * 0.9f;
        // Moving at most one layer per frame handles a crossing of up to one layer per frame.
        if (_camera.transform.position.x < layers[leftIndex].transform.position.x)
            ScrollLeft();

        if (_camera.transform.position.x > layers[rightIndex].transform.position.x)
            ScrollRight();        
    }

    void Start()
    {
        leftIndex = 0;
        rightIndex = layers.Length - 1;
        // Moves this component's own object, not the camera, to 1.5 below the camera's height at
        // depth 7.
        transform.position = new Vector3(transform.position.x, _camera.transform.position.y - 1.5f, 7);
    }


    void ScrollLeft()
    {
        // With 3 layers, leftIndex 0 and rightIndex 2, layer 2 moves to the left of layer 0,
        // giving leftIndex 2 and rightIndex 1.
        layers[rightIndex].position = new Vector3(layers[leftIndex].position.x - backgroundSize, layers[leftIndex].position.y, layers[leftIndex].position.z);
        leftIndex = rightIndex;
        rightIndex--;
        if (rightIndex < 0)
        {
            rightIndex = layers.Length - 1;
        }
    }

    void ScrollRight()
    {
        // With 3 layers, leftIndex 0 and rightIndex 2, layer 0 moves to the right of layer 2,
        // giving rightIndex 0 and leftIndex 1.
        layers[leftIndex].position = new Vector3(layers[rightIndex].position.x + backgroundSize, layers[rightIndex].position.y, layers[rightIndex].position.z);
        rightIndex = leftIndex;
        leftIndex++;
        if (leftIndex == layers.Length)
        {
            leftIndex = 0;
        }
    }
}
