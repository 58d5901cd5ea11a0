/*
 * Sits on each fragment. When the fragment leaves view, it puts the body to sleep, deactivates the
 * fragment and adds one to the parent's off-screen count. The last fragment to leave triggers
 * RestoreGameObject.
 */
#pragma warning restore 649
using UnityEngine;

public class Indestructible : MonoBehaviour {
  public DestructableBase destructableBase;
  public Rigidbody2D _rigidbody2D;

  void OnBecameInvisible () {
    destructableBase.disabledFragmentsOnScene++;
    _rigidbody2D.Sleep ();
    // For example, with 4 fragments, the restore runs when the fourth one leaves view.
    if (destructableBase.fragmentsCount == destructableBase.disabledFragmentsOnScene) {
      destructableBase.RestoreGameObject ();

    }
    gameObject.SetActive (false);
  }

  /// <summary>
  /// Wakes the body when the fragment comes back into view.
  /// </summary>
  public void OnBecameVisible () {
    if (_rigidbody2D.IsSleeping ()) {
      _rigidbody2D.WakeUp ();
    }
  }
}
