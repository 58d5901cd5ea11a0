/*
 * Brings the car to a stop the first time it enters this trigger, then reports the section's
 * distance and moves the game on to the next section.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public LevelController levelController;
    GameController gameController;

    bool entered;

    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	private void OnTriggerEnter2D(Collider2D collision)
	{
        // The entered flag lets this fire only once, so a second car collider or a re-entry cannot
        // start another slow-down.
        if (collision.gameObject.tag == "Car" && !entered)
        {
            entered = true;
            Rigidbody2D rb2D = collision.gameObject.GetComponent<Rigidbody2D>();
            StartCoroutine(SlowCar(rb2D));
        }
	}
	
	IEnumerator SlowCar(Rigidbody2D rb2D)
	{
		levelController.LockControlls();
		// Each frame scales the velocity by 0.95 until its magnitude is at most 1. Starting from
		// 20, this takes 59 frames.
		while(rb2D.velocity.magnitude > 1)
		{
			rb2D.velocity = rb2D.velocity * 0.95f;
			yield return null;
		}

		// This is read before FinishSection increments actualSection, so the distance belongs to
		// the section just driven.
		float carDistance = Utils.GetSectionDistance(gameController.actualLevel, gameController.actualSection);
		levelController.CallResultScreenFromSectionEnd(carDistance);
		levelController.carController.ApplyBrakes();
		gameController.FinishSection();
	}
}
