/*
 * A breakable prop that hides its own mesh and collider and releases pre-placed fragment objects.
 * This happens when the car hits it fast enough, when it falls fast onto ground, or when
 * BrakeObject is called. Start stores each fragment's local position. Fragments with
 * Indestructible count themselves as they leave view, and the last one calls RestoreGameObject,
 * which deactivates this object and puts the fragments back.
 */
#pragma warning restore 649
using System;
using UnityEngine;

public class DestructableBase : MonoBehaviour {
  public GameObject[] fragments;
  /// <summary>
  /// Indexed in step with fragments, so it must have at least as many entries.
  /// </summary>
  public Rigidbody2D[] fragmentRigidBodies;
  [Header ("Audio")]
  public AudioSource audioSource;
  public AudioClip audioClip;

  [Header ("Destruction Settings")]
  public float destructionImpulse = 10000f;

  [Header ("Components")]
  public Rigidbody2D _rigidbody2D;
  public BoxCollider2D _boxCollider2D;
  public MeshRenderer _meshRenderer;

  [Header ("fragment")]
  public int fragmentsCount;
  public int disabledFragmentsOnScene;

  public CarControll carController;
  private Vector2 relativeVelocity;
  private Vector2[] fragmentsLocalPosition;

  // Use this for initialization
  void Start () {
    // Needs an object tagged LevelController in the scene when Start runs.
    carController = GameObject.FindGameObjectWithTag ("LevelController").GetComponent<LevelController> ().carController;
    fragmentsCount = fragments.Length;
    disabledFragmentsOnScene = 0;
    fragmentsLocalPosition = new Vector2 [fragmentsCount];
    for (int i = 0; i < fragments.Length; ++i) {
      fragmentsLocalPosition[i] = fragments[i].transform.localPosition;
    }
  }

  void OnCollisionEnter2D (Collision2D collision) {
    if (collision.gameObject.layer != GameController.groundLayerID) {
      // Stored for BrakeObject, which uses it to aim the fragments.
      relativeVelocity = collision.otherRigidbody.velocity;
      if (relativeVelocity.magnitude > destructionImpulse &&
        collision.gameObject.layer == GameController.carAndCarPartsLayerID) {
        // For example, slowCoef 0.5 leaves the car 60% of its velocity. Any slowCoef of 0.9 or
        // more leaves it unchanged.
        float accumulateSlowCoef = Mathf.Clamp01 (carController.slowCoef + 0.1f);
        carController._rigidbody2D.velocity *= accumulateSlowCoef;
        BrakeObject ();
      }
    } else if (collision.gameObject.layer == GameController.groundLayerID) {
      // A ground impact needs three times the threshold, e.g. 30000 with the default 10000.
      if (_rigidbody2D.velocity.magnitude > destructionImpulse * 3f) {
        BrakeObject ();
      }
    }
  }

  public void BrakeObject () {

    // Hidden rather than destroyed, so RestoreGameObject can reuse the object.
    _meshRenderer.enabled = false;
    _boxCollider2D.enabled = false;

    if (GameProperties.isSoundsEnabled) {
      audioSource.PlayOneShot (audioClip, UnityEngine.Random.Range (0.35f, 0.5f));
    }

    for (int i = 0; i < fragments.Length; i++) {
      fragments[i].gameObject.SetActive (true);
      // Unity multiplies the two vectors component by component. For example, a direction of (1,0)
      // with an arc of (0.5,0.87) gives (2.5,0). A zero stored velocity gives the fragments zero
      // velocity.
      fragmentRigidBodies[i].velocity = relativeVelocity.normalized * 5f * InsideArc ();
      fragmentRigidBodies[i].angularVelocity = UnityEngine.Random.Range (20f, 30f);
    }
    // Static keeps the hidden body from moving after it breaks.
    _rigidbody2D.bodyType = RigidbodyType2D.Static;
  }

  private Vector2 InsideArc () {
    // The angle runs from 0 to 60 degrees, in radians.
    var angle = UnityEngine.Random.Range (0, Mathf.PI / 3f);
    return new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle));
  }

  public void RestoreGameObject () {
    gameObject.SetActive (false);
    _meshRenderer.enabled = true;
    _boxCollider2D.enabled = true;
    _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;

    for (int i = 0; i < fragments.Length; i++) {
      fragments[i].transform.localPosition = fragmentsLocalPosition[i];
    }
  }

  /// <summary>
  /// Sleeps the body while it is off-screen and wakes it when it comes back into view.
  /// </summary>
  public void OnBecameVisible () {
    if (_rigidbody2D.IsSleeping ()) {
      _rigidbody2D.WakeUp ();
    }
  }

  public void OnBecameInvisible () {
    if (_rigidbody2D.IsAwake ()) {
      _rigidbody2D.Sleep ();
    }
  }
}
