/*
 * Swaps box and plank objects for pooled copies when they enter this object's 2D trigger. Start
 * reads the GameController's quality mode and gives the ten box pools either the high or the low
 * prefabs as templates. It then builds those pools. OnTriggerEnter2D matches the entering object's
 * name against the pool names and takes an object from the matching pool. That object is placed at
 * the entering object's position and rotation under the same parent, and the entering object is
 * then deactivated.
 */
using UnityEngine;

public class CameraPoolTrigger : MonoBehaviour
{
    [Header("LOW")]
    [Space(15)]
    public GameObject box1_c1_b_low;
    public GameObject box1_c1_f_low;

    public GameObject box1_c2_b_low;
    public GameObject box1_c2_f_low;

    public GameObject box2_c1_b_low;
    public GameObject box2_c1_f_low;

    public GameObject box2_c2_b_low;
    public GameObject box2_c2_f_low;

    public GameObject box3_c1_b_low;
    public GameObject box3_c1_f_low;

    [Header("HIGH")]
    [Space(15)]
    public GameObject box1_c1_b_high;
    public GameObject box1_c1_f_high;

    public GameObject box1_c2_b_high;
    public GameObject box1_c2_f_high;

    public GameObject box2_c1_b_high;
    public GameObject box2_c1_f_high;

    public GameObject box2_c2_b_high;
    public GameObject box2_c2_f_high;

    public GameObject box3_c1_b_high;
    public GameObject box3_c1_f_high;

    [Header("EZ Obj Pool")]
    [Space(15)]
    public EZObjectPools.EZObjectPool op_box1_c1_b;
    public EZObjectPools.EZObjectPool op_box1_c1_f;

    public EZObjectPools.EZObjectPool op_box1_c2_b;
    public EZObjectPools.EZObjectPool op_box1_c2_f;

    public EZObjectPools.EZObjectPool op_box2_c1_b;
    public EZObjectPools.EZObjectPool op_box2_c1_f;

    public EZObjectPools.EZObjectPool op_box2_c2_b;
    public EZObjectPools.EZObjectPool op_box2_c2_f;

    public EZObjectPools.EZObjectPool op_box3_c1_b;
    public EZObjectPools.EZObjectPool op_box3_c1_f;

    public EZObjectPools.EZObjectPool op_WoodPlank_1;
    public EZObjectPools.EZObjectPool op_WoodPlank_2;
    public EZObjectPools.EZObjectPool op_WoodPlank_3;

    /// <summary>
    /// Receives the object from TryGetNextObject; it is overwritten on each call and read only
    /// right after a call that returned true.
    /// </summary>
    GameObject outObject;

    public GameController gameController;

    private void Start()
    {
		// Replaces any inspector value; an object tagged GameController carrying a GameController
		// component must exist when Start runs, or the quality check below has nothing to read.
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		if (gameController.qualityMode == DeviceGraphicsController.QualityMode.HIGH)
        {
            //SD models
            //High object pool templates 
            op_box1_c1_b.Template = box1_c1_b_high;
            op_box1_c1_f.Template = box1_c1_f_high;

            op_box1_c2_b.Template = box1_c2_b_high;
            op_box1_c2_f.Template = box1_c2_f_high;

            op_box2_c1_b.Template = box2_c1_b_high;
            op_box2_c1_f.Template = box2_c1_f_high;

            op_box2_c2_b.Template = box2_c2_b_high;
            op_box2_c2_f.Template = box2_c2_f_high;

            op_box3_c1_b.Template = box3_c1_b_high;
            op_box3_c1_f.Template = box3_c1_f_high;
        }
        else
        {
            //Mobile models
            //Low object pool templates 
            op_box1_c1_b.Template = box1_c1_b_low;
            op_box1_c1_f.Template = box1_c1_f_low;

            op_box1_c2_b.Template = box1_c2_b_low;
            op_box1_c2_f.Template = box1_c2_f_low;

            op_box2_c1_b.Template = box2_c1_b_low;
            op_box2_c1_f.Template = box2_c1_f_low;

            op_box2_c2_b.Template = box2_c2_b_low;
            op_box2_c2_f.Template = box2_c2_f_low;

            op_box3_c1_b.Template = box3_c1_b_low;
            op_box3_c1_f.Template = box3_c1_f_low;
		}

		//Make boxes 
		op_box1_c1_b.InstantiatePool();
		// Every pool is instantiated only after its template was assigned above, so each one is
		// built with the prefab chosen for the current quality mode.
		op_box1_c1_f.InstantiatePool();

		op_box1_c2_b.InstantiatePool();
		op_box1_c2_f.InstantiatePool();

		op_box2_c1_b.InstantiatePool();
		op_box2_c1_f.InstantiatePool();

		op_box2_c2_b.InstantiatePool();
		op_box2_c2_f.InstantiatePool();

		op_box3_c1_b.InstantiatePool();
		op_box3_c1_f.InstantiatePool();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // TransformPoint of the local origin is the entering object's world position, so the copy
        // lands where the original stood and also takes its rotation.
        Vector3 spawnPosition = collision.gameObject.transform.TransformPoint(Vector2.zero);
        Quaternion rotation = collision.gameObject.transform.rotation;

        // Matching is by substring, so names such as "box2_c1_f (3)" or "box2_c1_f(Clone)" still
        // select op_box2_c1_f; the first test in the chain that matches wins, and a name matching
        // none spawns nothing.
        var colisionName = collision.gameObject.name;

        if (colisionName.Contains("box1_c1_b"))
        {
            if (op_box1_c1_b.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                // Reparenting to the original's parent keeps the copy in the same part of the
                // hierarchy; when the pool returns false no copy appears.
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box1_c1_f"))
        {
            if (op_box1_c1_f.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box1_c2_b"))
        {
            if (op_box1_c2_b.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box1_c2_f"))
        {
            if (op_box1_c2_f.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box2_c1_b"))
        {
            if (op_box2_c1_b.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box2_c1_f"))
        {
            if (op_box2_c1_f.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box2_c2_b"))
        {
            if (op_box2_c2_b.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box2_c2_f"))
        {
            if (op_box2_c2_f.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box3_c1_b"))
        {
            if (op_box3_c1_b.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("box3_c1_f"))
        {
            if (op_box3_c1_f.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("WoodPlank_1"))
        {
            if (op_WoodPlank_1.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("WoodPlank_2"))
        {
            if (op_WoodPlank_2.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }
        else if (colisionName.Contains("WoodPlank_3"))
        {
            if (op_WoodPlank_3.TryGetNextObject(spawnPosition, rotation, out outObject))
            {
                outObject.transform.SetParent(collision.gameObject.transform.parent);
            }
        }

		// Runs for every entering object, matched or not and whether or not a copy was produced,
		// so the original always disappears.
		collision.gameObject.SetActive(false);
	}
}
