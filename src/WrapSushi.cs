/*
 * Drives rolling a sushi with pointer arcs, one phase per phaseNames entry. In wait, a tip
 * animation loops on the phase's side, and a press on this object on that side (left for phase 0,
 * right for phase 1) starts wrapping. While held, pointer angle changes around the sushi
 * accumulate in angleMove, which scrubs the phase animation until the phase completes. After the
 * last phase, a coroutine waits 0.5 s before the object moves and shrinks into the manager's
 * current container, then calls the manager's NextPhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class WrapSushi : MonoBehaviour
{
	enum WrapSushiState
	{
		wait,
		wrapping,
		finished,
		waitToUse,
		waitForAnimation
	}

	public UnityArmatureComponent tips;
	public UnityArmatureComponent sushi;
	public string leftRotateName;
	public string rightRotateName;
	public string[] phaseNames;
	public Animator animator;

	/// <summary>
	/// 点击时的角度
	/// </summary>
	float touchAngle = 0;
	/// <summary>
	/// Degrees turned in the current phase. Reaching 70 snaps it to 90, which completes the phase.
	/// </summary>
	float angleMove = 0;
	/// <summary>
	/// 当前阶段
	/// </summary>
	int curPhase = 0;
	GameObject objParent;
	public float moveSpeed = 10f;
	Vector2 originDis = Vector2.zero;
	WrapSushiState wrapSushiState = WrapSushiState.wait;

	// Use this for initialization
	void Start () 
	{
		tips.animation.Stop ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (wrapSushiState)
		{
			case WrapSushiState.wait:
				UpdateWait();
				break;
			case WrapSushiState.wrapping:
				UpdateWrapping();
				break;
			case WrapSushiState.finished:
				UpdateFinished();
				break;
		}
	}

	void UpdateWait()
	{
		switch (curPhase) 
		{
			case 0:
				if (!tips.animation.isPlaying) 
				{
					tips.animation.Play (leftRotateName, 0);
					// Tip positions are fixed world points, one per side.
					tips.transform.position = new Vector3 (-5.8f,-3.3f,0f);
				}
				break;
			case 1:
				if (!tips.animation.isPlaying) 
				{
					tips.animation.Play (rightRotateName, 0);
					tips.transform.position = new Vector3 (5.8f, -3.3f, 0f);
				}
				break;
		}
			
		if (Input.GetMouseButtonDown (0)) 
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
			if (hit) 
			{
				if (hit.collider.gameObject == this.gameObject) 
				{
					Debug.Log ("点中" + gameObject.name);
					//获取点击的角度
					Vector2 vec = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)sushi.transform.position;
					// Atan of the slope lies in (-90,90), so the side is judged separately by the
					// sign of vec.x.
					touchAngle = Mathf.Atan (vec.y / vec.x) * 180 / Mathf.PI;
					//判断寿司当前阶段准备的操作
					switch (curPhase) 
					{
						case 0:
							{
								if (vec.x < 0) 
								{
									animator.SetInteger ("state",2);
									wrapSushiState = WrapSushiState.wrapping;
								}
							}
							break;
						case 1:
							{
								if (vec.x > 0) 
								{
									animator.SetInteger ("state",2);
									wrapSushiState = WrapSushiState.wrapping;
								}
							}
							break;
					}
				}
			}
		}
	}

	void UpdateWrapping()
	{
		Vector2 vec = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)sushi.transform.position;
		float angle = Mathf.Atan (vec.y / vec.x) * 180 / Mathf.PI;
		switch (curPhase) 
		{
			case 0:
				{
					// In phase 0, only a rising angle with the pointer left of the sushi counts.
					// For example, touchAngle 10 and angle 25 add 15.
					if (vec.x < 0) 
					{
						if (touchAngle > 0) 
						{
							if (angle > touchAngle) 
							{
								angleMove += (angle - touchAngle);
							}
						}
						else
						{
							if (touchAngle < angle) 
							{
								angleMove += Mathf.Abs (angle - touchAngle);
							}
						}
						CalcMoveAngle (angle);
					}
				}
				break;
			case 1:
				{
					// In phase 1, only a falling angle with the pointer right of the sushi counts.
					if (vec.x > 0) 
					{
						if (touchAngle > 0) 
						{
							if (angle < touchAngle) 
							{
								angleMove += (touchAngle -  angle);
							}
						}
						else
						{
							if (touchAngle > angle) 
							{
								angleMove += Mathf.Abs (touchAngle - angle);
							}
						}
						CalcMoveAngle (angle);
					}
				}
				break;
		}

		// Release returns to wait but keeps angleMove, so the roll resumes where it stopped.
		if (Input.GetMouseButtonUp (0)) 
		{
			wrapSushiState = WrapSushiState.wait;
		}
	}

	void UpdateFinished()
	{
		Vector2 pos = transform.position;
		Vector2 nextPos = Vector2.MoveTowards (pos, objParent.transform.position, Time.deltaTime * moveSpeed);
		transform.position = nextPos;
		//变小
		float curDisMag = ((Vector2)objParent.transform.position - pos).magnitude;
		// Scale is the remaining distance over the start distance, then pulled 20% toward 1. A
		// ratio of 0.5 gives 0.6, and arrival gives 0.2.
		float value = curDisMag / originDis.magnitude;
		value += (1 - value) * 0.2f;
		Vector3 origScale = transform.localScale;
		origScale.y = origScale.z = origScale.x = value;
		transform.localScale = origScale;

		// Nothing in Update handles waitToUse, so the sushi stays idle after this.
		if ((pos - nextPos).magnitude <= 0.01f) 
		{
			Singleton<WrapSushiManager>.Instance.NextPhase ();
			wrapSushiState = WrapSushiState.waitToUse;
		}
	}


	public void CalcMoveAngle(float angle)
	{
		//当前位置角度
		touchAngle = angle;
		// The animation is held at angleMove/90 of its length, so 45 degrees shows the midpoint.
		angleMove = (angleMove >= 70) ? 90 : angleMove;
		DragonBones.AnimationState anim = sushi.animation.Play (phaseNames[curPhase],1);
		float currentTime = angleMove / 90 * anim.totalTime;
		sushi.animation.GotoAndStopByTime (phaseNames[curPhase],currentTime);
		if (angleMove >= 90) 
		{
			curPhase ++;
			Debug.Log ("完成当前阶段" + (curPhase).ToString ());
			//播放动画
			animator.SetInteger ("state",0);
			//切换指引
			tips.animation.Stop();
			//音效
			AudioManager.Instance.PlayEffect ("刷东西");
			//是否完成
			if (curPhase >= phaseNames.Length) 
			{
				// waitForAnimation is not handled in Update, so input stops until the coroutine
				// switches to finished.
				animator.SetInteger ("state",0);
				wrapSushiState = WrapSushiState.waitForAnimation;
				tips.gameObject.SetActive (false);
				StartCoroutine (Finished (0.5f));
			}
			else
			{
				angleMove = 0;
				wrapSushiState = WrapSushiState.wait;
			}
		}
	}
	IEnumerator Finished(float seconds)
	{
		yield return new WaitForSeconds (seconds);
        animator.enabled = false;
		//cal originDis
		objParent = Singleton<WrapSushiManager>.Instance.GetCurPhaseContainer ();
		// Taken once as the start offset, so the shrink ratio in UpdateFinished falls from about 1
		// toward 0.
		originDis = objParent.transform.position - this.transform.position;
		wrapSushiState = WrapSushiState.finished;
	}
}
