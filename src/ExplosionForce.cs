/*
 * A barrel that explodes when struck with relative speed above explosionImpuls, or when
 * DoExplosion is called. The explosion waits for the next physics step, plays particles and sound,
 * breaks destructible objects and ragdolls zombies within the radius. It then pushes each
 * rigidbody found in range away from the centre and hides the barrel graphics.
 */
#pragma warning restore 649
using System.Collections;
using UnityEngine;

public class ExplosionForce : MonoBehaviour {

  public GameObject barelGraphics;
  public GameObject explosionGameObject;
  public ParticleSystem explosionParticles;
  public float force = 50.0f;
  public float radius = 5.0f;
  public float upliftModifer = 5.0f;
  public float explosionImpuls = 5f;

  public AudioSource explosionAudioSource;
  public AudioClip explosionAudio1;
  public AudioClip explosionAudio2;

  void OnCollisionEnter2D (Collision2D collision) {
    // Compared against the relative speed of the collision, not its impulse.
    if (collision.relativeVelocity.magnitude > explosionImpuls) {
      DoExplosion ();
    }
  }

  private void PlayExplosionSound () {
    if (!GameProperties.isSoundsEnabled) {
      return;
    }
    float explosionVolume = UnityEngine.Random.Range (0.6f, 0.75f);
    // The integer overload excludes its maximum, so each clip gets an even 0 or 1 pick.
    int randomExplosion = UnityEngine.Random.Range (0, 2);
    if (randomExplosion == 0) {
      explosionAudioSource.PlayOneShot (explosionAudio1, explosionVolume);
    } else {
      explosionAudioSource.PlayOneShot (explosionAudio2, explosionVolume);
    }
  }

  public void DoExplosion () {
    StartCoroutine (WaitAndExplode ());
  }

  IEnumerator WaitAndExplode () {
    // Waits one fixed update before acting.
    yield return new WaitForFixedUpdate ();
    // A second query is made after the breaking pass instead of reusing this list for the push.
    Collider2D[] collidersBeforeDestruction = Physics2D.OverlapCircleAll (transform.position, radius);
    explosionGameObject.transform.position = transform.position;
    explosionParticles.Play ();
    PlayExplosionSound ();

    int collidersCount = collidersBeforeDestruction.Length;
    for (int i = 0; i < collidersCount; i++) {
      if (collidersBeforeDestruction[i].gameObject.layer == GameController.destObjLayerID) {
        collidersBeforeDestruction[i].gameObject.GetComponent<DestructableBase> ().BrakeObject ();
      }
      if (collidersBeforeDestruction[i].gameObject.layer == GameController.zombieLayerID) {
        var zombie = collidersBeforeDestruction[i].gameObject.GetComponent<Zombie> ();
        if (zombie != null) {
          // A zero force turns the zombie into a ragdoll without pushing it.
          zombie.ApplyRagdol (Vector2.zero);
        }
      }
    }
    Collider2D[] colliders = Physics2D.OverlapCircleAll (transform.position, radius);
    for (int i = 0; i < colliders.Length; i++) {
      if (colliders[i].GetComponent<Rigidbody2D> ()) {
        AddExplosionForce (colliders[i].GetComponent<Rigidbody2D> (), force, transform.position, radius, upliftModifer);
      }
    }
    barelGraphics.SetActive (false);
  }

  private void AddExplosionForce (Rigidbody2D body, float explosionForce,
    Vector3 explosionPosition, float explosionRadius, float upliftModifier = 0.0f) {
    var dir = (body.transform.position - explosionPosition);
    // The force falls off linearly. For example, with radius 5 and a body 2 away, wearoff is 0.6
    // and the impulse is 50 * 0.6 = 30.
    float wearoff = 1.0f - dir.magnitude / explosionRadius;
    Vector3 baseForce = dir.normalized * explosionForce * wearoff;
    baseForce.z = 0;
    body.AddForce (baseForce, ForceMode2D.Impulse);

    if (upliftModifier != 0.0f) {
      // Depends only on upliftModifier and the radius, not on distance. With the defaults, 1 - 5/5
      // = 0, so there is no uplift. It is added in the default Force mode.
      float upliftWearoff = 1.0f - upliftModifier / explosionRadius;
      Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;
      upliftForce.z = 0;
      body.AddForce (upliftForce);
    }
  }
}
