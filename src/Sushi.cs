/*
 * Animates one nigiri through a pinch sequence. MoveTo slides it toward a point at moveSpeed units
 * per second, and on arrival it tells SushiController it is ready and waits. A mouse release, or
 * an outside Pinch call, asks SushiController whether a pinch is allowed. If so, it plays the next
 * name in animationsName once. When that animation's COMPLETE event fires, it either waits for the
 * next pinch or, after the last name, advances NigiriSushiManager to its next phase.
 */
using UnityEngine;
using DragonBones;

public class Sushi : MonoBehaviour
{
	public UnityArmatureComponent boneSushi;
	public string[] animationsName;

	enum SushiState
    {
		wait,
		move,
		waitToPinch,
		pinching,
    }
	SushiState sushiState;
	float moveSpeed = 10;

	Vector2 destPos = Vector2.zero;

	int pinchCount = 0;

	// Start is called before the first frame update
	void Start()
    {
		boneSushi.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
    }

    // Update is called once per frame
    void Update()
    {
		switch(sushiState)
        {
			case SushiState.move:
				UpdateMove();
				break;
			case SushiState.waitToPinch:
				UpdatePinch();
				break;
		}
    }

	void UpdateMove()
    {
		Vector2 from = boneSushi.transform.position;
		Vector2 to = destPos;
		Vector2 next = Vector2.MoveTowards(from, to, Time.deltaTime * moveSpeed);
		boneSushi.transform.position = next;

		// Arrival is tested against the position before this frame's step, within 0.1 units, and
		// then snapped exactly to destPos.
		if ((from-destPos).magnitude <= 0.1f)
        {
			boneSushi.transform.position = destPos;
			
			Singleton<SushiController>.Instance.Ready();
			Singleton<TipsFinger>.Instance.Show(destPos + Vector2.right*2);
			sushiState = SushiState.waitToPinch;
		}
	}

	void UpdatePinch()
    {
		if (Input.GetMouseButtonUp(0))
		{
			Pinch();
		}
	}

	public void MoveTo(Vector2 destPos)
    {
		this.destPos = destPos;
		sushiState = SushiState.move;
    }

	public void Pinch()
    {
		if (sushiState != SushiState.waitToPinch)
        {
			return;
        }

		if (Singleton<SushiController>.Instance.Pinch(this))
        {
			pinchCount++;
			// pinchCount is incremented first, so the first pinch plays animationsName[0], the
			// second plays [1], and so on.
			boneSushi.animation.Play(animationsName[pinchCount - 1], 1);
			Singleton<AudioManager>.Instance.PlayEffect("捏寿司");
			Singleton<SushiCamera>.Instance.BiggerAndSmaller();
			// Moving to wait blocks further pinches until FinishedAnimation restores waitToPinch.
			sushiState = SushiState.wait;
		}
	}

	void FinishedAnimation(string type, EventObject eventObj)
	{
		if (type == EventObject.COMPLETE)
		{
			if (pinchCount >= animationsName.Length)
			{
				Singleton<NigiriSushiManager>.Instance.NextPhase();
				Singleton<SushiController>.Instance.PinchOver();
			}
			else
			{
				Singleton<SushiController>.Instance.WaitToPinch();
				sushiState = SushiState.waitToPinch;
			}
		}
	}
}
