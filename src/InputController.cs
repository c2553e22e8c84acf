/*
 * Turns touch swipes into four-direction swipe events. StartGame blocks input for 0.1s through a
 * coroutine on GamePlayController, and GameOver blocks it until the next StartGame. HandleInput
 * reads Input.touches on each call, tracks movement from the start point, and raises a swipe once
 * movement along one axis passes the threshold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputController : GamePlayStateBaseController
{
	private Vector2 endTouch;
	private Vector2 startTouch;

	private float SWIPE_THRESHOLD = 20F;
	private bool detectSwipeOnlyAfterRelease = false;
	private bool isInputRestricted;
	private float restrictionLiftDelay = 0.1F;
	private WaitForSeconds restrictionLiftWait;

	public InputController ()
	{
		// The constructor replaces the field's initial 20 with 100 pixels.
		SWIPE_THRESHOLD = 100;
		restrictionLiftWait = new WaitForSeconds (restrictionLiftDelay);
	}

	public void StartGame ()
	{
		Input.simulateMouseWithTouches = true;
		Singleton<GamePlayController>.Instance.StartCoroutine (RestrictInput ());
	}

	public void GameOver ()
	{
		isInputRestricted = true;
		Input.simulateMouseWithTouches = false;
	}

	IEnumerator RestrictInput ()
	{
		isInputRestricted = true;
		yield return restrictionLiftWait;
		isInputRestricted = false;
	}

	public void HandleInput ()
	{
		if (isInputRestricted)
			return;
		// Every touch writes the same start and end fields, so a second finger overwrites the
		// first one's data.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				startTouch = touch.position;
				endTouch = touch.position;
			}
			if (touch.phase == TouchPhase.Moved) {
				Debug.Log ("TouchPhase.Moved");
				// With this flag false, swipes fire while the finger is still moving, not only on
				// release.
				if (!detectSwipeOnlyAfterRelease) {
					endTouch = touch.position;
					checkSwipe ();
				}
			}
			if (touch.phase == TouchPhase.Ended) {
				endTouch = touch.position;
				checkSwipe ();
			}
		}
	}

	void checkSwipe ()
	{
		//Check if Vertical swipe
		if (verticalMove () > SWIPE_THRESHOLD && verticalMove () > horizontalValMove ()) {
			if (endTouch.y - startTouch.y > 0) {
				OnSwipeUp ();
			} else if (endTouch.y - startTouch.y < 0) {
				OnSwipeDown ();
			}
			// Moving the start point to the end point lets one long drag fire a new swipe for
			// every further 100 pixels.
			startTouch = endTouch;
		}
		//Check if Horizontal swipe
		else if (horizontalValMove () > SWIPE_THRESHOLD && horizontalValMove () > verticalMove ()) {
			if (endTouch.x - startTouch.x > 0) {
				OnSwipeRight ();
			} else if (endTouch.x - startTouch.x < 0) {
				OnSwipeLeft ();
			}
			startTouch = endTouch;
		}
	}

	float verticalMove ()
	{
		return Mathf.Abs (endTouch.y - startTouch.y);
	}

	float horizontalValMove ()
	{
		return Mathf.Abs (endTouch.x - startTouch.x);
	}

	void OnSwipeUp ()
	{
		Debug.Log ("Swipe UP");
		EventManager.DoFirePlayerSwipeEvent (Direction.Up);
	}

	void OnSwipeDown ()
	{
		Debug.Log ("Swipe Down");
		EventManager.DoFirePlayerSwipeEvent (Direction.Down);
	}

	void OnSwipeLeft ()
	{
		Debug.Log ("Swipe Left");
		EventManager.DoFirePlayerSwipeEvent (Direction.Left);
	}

	void OnSwipeRight ()
	{
		Debug.Log ("Swipe Right");
		EventManager.DoFirePlayerSwipeEvent (Direction.Right);
	}
}
