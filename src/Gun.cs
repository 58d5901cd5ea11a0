/*
 * A car-mounted gun whose trigger collider shoots zombies that enter it while ammunition remains.
 * Each shot uses one round, shows a short muzzle flash with sound, updates the ammo text, turns
 * the target into a ragdoll and adds to the car's gun-hit count.
 */
#pragma warning restore 649
using UnityEngine;

/// <summary>
/// Start makes the required collider a trigger so that OnTriggerEnter2D fires.
/// </summary>
[RequireComponent (typeof (BoxCollider2D))]
public class Gun : MonoBehaviour {
  public int ammunation;
  public Transform firePoint;
  public Transform muzzleFlashPrefab;
  public LevelUIController levelUIController;
  public CarControll carController;
  public AudioSource gunAudioSource;
  public AudioClip gunFireAudio;

  private BoxCollider2D _boxCollider2D;
  private Vector2 shotForce;
  // Start is called before the first frame update
  void Start () {
    _boxCollider2D = GetComponent<BoxCollider2D> ();
    _boxCollider2D.isTrigger = true;
  }

  private void OnTriggerEnter2D (Collider2D collision) {
    // The round is spent before the zombie type is checked. An object on the zombie layer with
    // neither component still uses ammo.
    if (collision.gameObject.layer == GameController.zombieLayerID && ammunation > 0) {
      --ammunation;
      Effect ();
      levelUIController.UpdateAmmunationText (ammunation);
      if (collision.gameObject.GetComponent<Zombie> ()) {
        Zombie zombie = collision.gameObject.GetComponent<Zombie> ();
        zombie.RemoveGoal ();
        // Both force components are positive, which pushes the zombie right and up in world space.
        // A big zombie gets less push but counts as 3 hits.
        shotForce = new Vector2 (Random.Range (65f, 85f), Random.Range (60f, 80f));
        zombie.ApplyRagdol (shotForce);
        ++carController.zombiesGunHit;
      } else if (collision.gameObject.GetComponent<BigZombie> ()) {
        shotForce = new Vector2 (Random.Range (45f, 65f), Random.Range (35f, 70f));
        var bigzombie = collision.gameObject.GetComponent<BigZombie> ();
        bigzombie.RemoveGoal ();
        bigzombie.ApplyRagdol (shotForce);
        carController.zombiesGunHit += 3;
      }
    }
  }

  private void Effect () {
    // Parented to the fire point so the flash moves with the car. It is destroyed after 0.05
    // seconds.
    Transform flash = Instantiate<Transform> (muzzleFlashPrefab, firePoint.position, firePoint.rotation);
    flash.parent = firePoint;
    if (GameProperties.isSoundsEnabled) {
      float gunFireVolume = Random.Range (0.9f, 1f);
      float pitchCoef = Random.Range (1f, 1.7f);
      // The pitch stays set on the source for later sounds it plays.
      gunAudioSource.pitch = pitchCoef;
      gunAudioSource.PlayOneShot (gunFireAudio, gunFireVolume);
    }
    Destroy (flash.gameObject, 0.05f);
  }

}
