using UnityEngine;

/// <summary>
/// A big zombie: walks to its goal until RemoveGoal. Run over by the car, it counts as three hits
/// and falls as a ragdoll. Not a Zombie subclass, as Gun looks for a Zombie first.
/// </summary>
public class BigZombie : MonoBehaviour
{
    public Transform goal;
    public float speed = 0.6f;
    public Rigidbody2D _rigidbody2D;

    private bool isRagdoll;

    void Update()
    {
        if (goal != null && !isRagdoll)
        {
            float step = Mathf.Clamp(goal.position.x - transform.position.x, -speed * Time.deltaTime, speed * Time.deltaTime);
            transform.position += new Vector3(step, 0f, 0f);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isRagdoll && collision.gameObject.layer == GameController.carAndCarPartsLayerID)
        {
            collision.otherRigidbody.GetComponent<CarControll>().zombiesHit += 3;
            RemoveGoal();
            ApplyRagdol(collision.otherRigidbody.velocity);
        }
    }

    public void RemoveGoal()
    {
        goal = null;
    }

    public void ApplyRagdol(Vector2 force)
    {
        isRagdoll = true;
        gameObject.layer = GameController.ragdollLayerID;
        _rigidbody2D.AddForce(force, ForceMode2D.Impulse);
    }
}
