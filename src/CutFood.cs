/*
 * Runs a multi-phase cutting step, with one cutPhaseData entry per phase. ReadyToCut places the
 * phase's tool, resets the progress bar and shows a direction hint, then Update dispatches on
 * cutState. A press on the tool (fromTo) or on the food (peel) starts a drag. Movement along the
 * phase's direction adds to cutLength, which scrubs the food's DragonBones animation and the
 * progress bar. When cutLength reaches the phase length, the cut-over animation plays while the
 * tool can still be dragged, and its COMPLETE event moves curPhase on or ends the step. cutState
 * starts as disable, so Init must run before any input is read.
 */
using UnityEngine;
using DragonBones;

public class CutFood : MonoBehaviour
{
	/// <summary>
	/// Integer parameter "state" is set to 0 at Start, and to 1 after the last phase when
	/// CutFoodData is not yet on its last prefab.
	/// </summary>
	public Animator animator;
	/// <summary>
	/// Its animation is scrubbed while cutting, its collider is the press target in peel phases,
	/// and it raises the COMPLETE event that ends each phase.
	/// </summary>
	public UnityArmatureComponent food;
	/// <summary>
	/// Indexed by curPhase, so ReadyToCut needs at least one entry.
	/// </summary>
	public CutPhaseData[] cutPhaseData;
	/// <summary>
	/// 切的状态
	/// </summary>
	enum CutState
	{
		/// <summary>
		/// 准备
		/// </summary>
		wait,
		/// <summary>
		/// 切
		/// </summary>
		cutting,
		/// <summary>
		/// 切完
		/// </summary>
		cutOver,
		/// <summary>
		/// 阶段完成
		/// </summary>
		finished,
		/// <summary>
		/// 切换到下一个阶段禁用
		/// </summary>
		disable,

		/// <summary>
		/// Like wait, but a press on the target returns to cutOver instead of cutting; used while
		/// the cut-over animation is still running.
		/// </summary>
		cutOverWait
	}
	
	/// <summary>
	/// 当前阶段
	/// </summary>
	int curPhase;
	/// <summary>
	/// Drag distance in world units gathered in the current phase, clamped to data.cutLength and
	/// reset to 0 when a cut completes.
	/// </summary>
	float cutLength;
	/// <summary>
	/// 操作对象
	/// </summary>
	GameObject objTouch;
	/// <summary>
	/// 操作工具
	/// </summary>
	GameObject objWith;
	/// <summary>
	/// 手和点击对象的距离
	/// </summary>
	Vector2 disToObjTouch = Vector2.zero;
	/// <summary>
	/// 手指的最后一次操作位置
	/// </summary>
	Vector2 lastCutPos = Vector2.zero;
	/// <summary>
	/// 切的当前状态
	/// </summary>
	CutState cutState = CutState.disable;

	//语音配置
	public string Voice;
	/// <summary>
	/// Played at most once, after the first completed phase, as guarded by _isPlayStepVoice.
	/// </summary>
	public string StepVoice;
	private bool _isPlayStepVoice = false;

	// Use this for initialization
	void Start () {
		animator.SetInteger("state",0);
		
	}

	/// <summary>
	/// Arms phase curPhase (0 on first use) and then plays Voice if one is set.
	/// </summary>
	public void Init()
	{
		ReadyToCut();

		if (!string.IsNullOrEmpty(Voice))
		{
			VoiceManager.Instance.PlayVoices(Voice);
		}
	}
	
	/// <summary>
	/// 准备切东西
	/// </summary>
	public void ReadyToCut()
	{
		//切的数据
		CutPhaseData data = cutPhaseData[curPhase];
		//刀和鼠标的位置在两个游戏对象间切换
		if (objWith != null)
		{
			// Only the current phase's tool stays visible.
			objWith.SetActive(false);
		}
		objWith = data.objWith;
		objWith.SetActive(true);
		//摆放刀位置
		objWith.transform.localRotation = Quaternion.Euler ( data.knifeAngle);
		// knifePos is local; the hints below add transform.position to get the world point.
		objWith.transform.localPosition = data.knifePos;
		//显示刀进度条
		Singleton<CutFoodCharge>.Instance.SetValue (cutLength,data.cutLength);
		//提示操作方向
		switch (data.cutDirection)
		{
			case CutDirection.upDown:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.upDown);
				break; //上下
			case CutDirection.leftRight:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.leftRight);
				break; //左右
			case CutDirection.up:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.up);
				break; //上
			case CutDirection.down:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.down);
				break; //下
			case CutDirection.left:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.left);
				break;//左
			case CutDirection.right:
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position, TipsDirectionType.right);
				break; //右
			case CutDirection.unlimited:
				// The unlimited cut only counts while the pointer is left of the knife, so its
				// hint sits two units to the left.
				Singleton<TipsDirection>.Instance.Show(data.knifePos + (Vector2)transform.position + Vector2.left * 2, TipsDirectionType.upDown);
				break;//无限制
		}

		// Vector2.zero marks "no previous sample", so the first drag frame yields a zero delta.
		lastCutPos = Vector2.zero;
		cutState = CutState.wait;
	}
	
	void Update () 
	{
		// The finished and disable states read no input. cutOver still moves the tool through
		// UpdateKnife, but it adds no progress.
		switch (cutState)
		{
			case CutState.wait:
				UpdateWait ();
                break;
			case CutState.cutting:
				UpdateCutting ();
                break;
			case CutState.cutOver:
			{
				UpdateKnife ();
				break;
			}
			case CutState.finished:
				break;
			case CutState.disable:
				break;
			case CutState.cutOverWait:
				UpdateWait ();
				break;
			default:
				break;
            }
	}

	/// <summary>
	/// 等待点击的更新
	/// </summary>
	void UpdateWait()
	{
		// The ray hits at most one 2D collider, so the target must be the topmost collider under
		// the pointer. The stored offset keeps the dragged object from snapping its origin to the
		// finger.
		if (Input.GetMouseButtonDown (0)) 
		{
			    Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
			if (hit) 
			{
				    switch (cutPhaseData [curPhase].cutType) 
				    {
				    	case CutType.fromTo:
					{
						if (hit.collider.gameObject == objWith.gameObject) 
						{
							Debug.Log ("点中" + objWith.gameObject.name);
							objTouch = objWith;
							//距离
							disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)objTouch.transform.position;
							// A press during the cut-over animation resumes progress-free dragging
							// rather than cutting.
							cutState = (cutState == CutState.cutOverWait) ? CutState.cutOver : CutState.cutting;
                                }
					}
						break;
					case CutType.peel:
						{
							if (hit.collider.gameObject == food.gameObject)
							{
								Debug.Log("点中" + food.gameObject.name);
								objTouch = food.gameObject;
								//距离
								disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)objTouch.transform.position;
								cutState = (cutState == CutState.cutOverWait) ? CutState.cutOver : CutState.cutting;
							}
						}
						break;
                    }
                }
		}
	}

	/// <summary>
	/// 切的更新
	/// </summary>
	void UpdateCutting()
	{
		//当前切阶段的数据
		CutPhaseData data = cutPhaseData [curPhase];
		//鼠标位置
        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if(lastCutPos == Vector2.zero)
        {
	        lastCutPos = touchPos;
        }
        
        // The per-frame pointer movement; each direction case uses only its axis component.
        Vector2 deltaTouchPos = touchPos - lastCutPos;
        lastCutPos = touchPos;
        
        //不同的切法
        switch (data.cutDirection)
		{
			case CutDirection.leftRight :
			{
				        //计算位置（左右）
				        Vector2 pos = objTouch.transform.position;
				// Only x follows the pointer; y is kept from objTouch.
				pos.x = touchPos.x - disToObjTouch.x;
				objWith.transform.position = pos;
				//计算距离
				Vector2 originPos = data.knifePos + (Vector2)transform.position;
				// Beyond cutRange from the knife's start point, movement adds no progress and the
				// offset is taken again from the current pointer.
				if (Mathf.Abs(pos.x - originPos.x) >= data.cutRange)
				{
					disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)objTouch.transform.position;
				}
				else
				{
					// Both directions count; for example, moving 0.3 left and then 0.3 right adds
					// 0.6.
					cutLength += Mathf.Abs(deltaTouchPos.x);
				}
					
				break;
			}
			    case CutDirection.upDown:
					{
						//计算位置(上下)
						Vector2 pos = objWith.transform.position;
						pos.y = touchPos.y - disToObjTouch.y;
						objWith.transform.position = pos;
						//计算距离
						Vector2 originPos = data.knifePos + (Vector2)transform.position;
						if (Mathf.Abs (pos.y - originPos.y) >= data.cutRange) {
							disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)objTouch.transform.position;
						} else {
							cutLength += Mathf.Abs(deltaTouchPos.y);
						}
					}
				break;
				case CutDirection.up:
					{
						//计算位置(上)
						Vector2 pos = objTouch.transform.position;
						// Only upward motion moves the tool and counts. Any other frame, including
						// a still one with zero delta, goes through IsOutControlArea, which may
						// drop back to wait.
						if (deltaTouchPos.y > 0) 
						{
							pos.y = touchPos.y - disToObjTouch.y;
							objWith.transform.position = pos;
							cutLength += Mathf.Abs(deltaTouchPos.y);
						}
						else
						{
							//脱离手部
							IsOutControlArea();
						}
					}
					break;
				case CutDirection.down:
					{
						//计算位置(下)
						Vector2 pos = objTouch.transform.position;
						// Mirrors the up case: only a downward delta counts.
						if (deltaTouchPos.y < 0)
						{
							pos.y = touchPos.y - disToObjTouch.y;
							objWith.transform.position = pos;
							cutLength += Mathf.Abs(deltaTouchPos.y);
						}
						else
						{
							IsOutControlArea();
						}
					}
					break;
				case CutDirection.left:
					{
						//计算位置(左)
						Vector2 pos = objTouch.transform.position;
						// Only a leftward (negative x) delta moves the tool and counts.
						if (deltaTouchPos.x < 0)
						{
							pos.x = touchPos.x - disToObjTouch.x;
							objWith.transform.position = pos;
							cutLength += Mathf.Abs(deltaTouchPos.x);
						}
						else
						{
							IsOutControlArea();
						}
					}
					break;
				case CutDirection.right:
					{
						//计算位置(右)
						Vector2 pos = objTouch.transform.position;
						// Only a rightward (positive x) delta moves the tool and counts.
						if (deltaTouchPos.x > 0)
						{
							pos.x = touchPos.x - disToObjTouch.x;
							objWith.transform.position = pos;
							cutLength += Mathf.Abs(deltaTouchPos.x);
						}
						else
						{
							IsOutControlArea();
						}
					}
					break;
                }
		
		// Clamping lets progress reach exactly 1 for the animation and the bar.
		cutLength = (cutLength >= data.cutLength)?data.cutLength:cutLength;
		if (data.cutDirection != CutDirection.unlimited) 
		{
			DragonBones.AnimationState animState = food.animation.Play (data.cutAnimationName, 1);
			// The animation is held at the progress fraction. For example, cutLength 1.5 of 3 on a
			// 2 s animation stops at 1 s.
			float playTime = cutLength / data.cutLength * animState.totalTime;
			food.animation.GotoAndStopByTime (data.cutAnimationName,playTime);
		}
		else
		{
			// In the unlimited case the animation frame follows the pointer's angle around the
			// knife, and progress still comes from vertical movement.
			Vector2 vec = touchPos - (data.knifePos + (Vector2)transform.position);
			if (vec.x < 0)
			{
				// The angle from Atan is clamped to [-45,45], shifted to [-90,0] and scaled to
				// [0,1]. For example, vec (-1,1) gives -45, then -90, then frame fraction 1.
				// Straight left gives 0.5, and down-left at 45 degrees gives 0.
				float angle = Mathf.Atan (vec.y / vec.x) * 180 / Mathf.PI;
				angle = (angle < -45)?-45:angle;
				angle = (angle > 45)?45:angle;
				angle -= 45;
				float value = Mathf.Abs(angle / 90);
				DragonBones.AnimationState animState = food.animation.Play (data.cutAnimationName, 1);
				float playTime = value * animState.totalTime;
				food.animation.GotoAndStopByTime (data.cutAnimationName,playTime);
				
				cutLength += Mathf.Abs(deltaTouchPos.y);					
			}
			else
			{
				IsOutControlArea();
			}
		}

		//判断是否取消操作
		if (Input.GetMouseButtonUp (0)) 
		{
			// Release cancels the drag but keeps cutLength, so progress carries over to the next
			// press.
			lastCutPos = Vector2.zero;
			cutState = CutState.wait;
		}

		//设置进度值
		Singleton<CutFoodCharge>.Instance.SetValue (cutLength,data.cutLength);
		// Checked after the release test, so a cut that completes on the release frame still
		// finishes.
		if (cutLength >= data.cutLength) 
		{
			Debug.Log ("切完");
			Singleton<TipsDirection>.Instance.Close();
			//切完音效
			switch (data.cutType) 
			{
				case CutType.fromTo:
					AudioManager.Instance.PlayEffect ("切");
					break;
				case CutType.peel:
					AudioManager.Instance.PlayEffect ("切");
					break;
            }

            // Reset here so the next phase starts from an empty bar.
            cutLength = 0;
            // The listener is removed again in FinishedAnimation, so it does not stack across
            // phases.
            food.AddEventListener(EventObject.COMPLETE,FinishedAnimation);
            food.animation.Play(data.cutOverAnimationName,1);
            // From here, input only moves the tool until the cut-over animation completes.
            cutState = CutState.cutOver;
        }
	}
    /// <summary>
    /// Repeats UpdateCutting's tool movement with no progress, no animation scrubbing and no
    /// unlimited case. Release leads to cutOverWait, where a new press on the target resumes
    /// dragging.
    /// </summary>
    public void UpdateKnife()
    {
	    //当前切阶段的数据
	    CutPhaseData data = cutPhaseData [curPhase];
	    //鼠标位置
	    Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	    
	    // Same no-previous-sample rule as in UpdateCutting.
	    if(lastCutPos == Vector2.zero)
	    {
		    lastCutPos = touchPos;
	    }
	    Vector2 deltaTouchPos = touchPos - lastCutPos;
	    lastCutPos = touchPos;
	    
	    switch (data.cutDirection)
	    {
		    case CutDirection.leftRight:
		    {
			    Vector2 pos = objTouch.transform.position;
			    pos.x = touchPos.x - disToObjTouch.x;
			    objWith.transform.position = pos;
			    Vector2 originPos = data.knifePos + (Vector2)transform.position;
			    if (Mathf.Abs(pos.x - originPos.x) >= data.cutRange)
			    {
				    disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)objTouch.transform.position;
			    }
		    }
			    break;
		    case CutDirection.upDown:
			    {
				    Vector2 pos = objWith.transform.position;
				    pos.y = touchPos.y - disToObjTouch.y;
				    objWith.transform.position = pos;
				    Vector2 originPos = data.knifePos + (Vector2)transform.position;
				    if (Mathf.Abs(pos.y - originPos.y) >= data.cutRange)
				    {
					    disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Vector2)objTouch.transform.position;
				    }
			    }
			    break;
		    case CutDirection.up:
			    {
				    Vector2 pos = objTouch.transform.position;
				    if (deltaTouchPos.y > 0) 
				    {
					    pos.y = touchPos.y - disToObjTouch.y;
					    objWith.transform.position = pos;
				    }
				    else
				    {
					    //脱离手部
					    IsOutControlArea();
				    }
			    }
			    break;
		    case CutDirection.down:
			    {
				    Vector2 pos = objTouch.transform.position;
				    if (deltaTouchPos.y < 0)
				    {
					    pos.y = touchPos.y - disToObjTouch.y;
					    objWith.transform.position = pos;
				    }
				    else
				    {
					    IsOutControlArea();
				    }
			    }
			    break;
		    case CutDirection.left:
			    {
				    Vector2 pos = objTouch.transform.position;
				    if (deltaTouchPos.x < 0)
				    {
					    pos.x = touchPos.x - disToObjTouch.x;
					    objWith.transform.position = pos;
				    }
				    else
				    {
					    IsOutControlArea();
				    }
			    }
			    break;
		    case CutDirection.right:
			    {
				    Vector2 pos = objTouch.transform.position;
				    if (deltaTouchPos.x > 0)
				    {
					    pos.x = touchPos.x - disToObjTouch.x;
					    objWith.transform.position = pos;
				    }
				    else
				    {
					    IsOutControlArea();
				    }
			    }
			    break;
	    }

	    if (Input.GetMouseButtonUp (0)) 
	    {
		    lastCutPos = Vector2.zero;
		    cutState = CutState.cutOverWait;
	    }
        
    }
    /// <summary>
    /// Re-takes the finger offset so the tool does not jump, and drops back to wait (cutOverWait
    /// after the cut is done) when the ray misses objTouch.
    /// </summary>
    public void IsOutControlArea()
    {
        //脱离手部
        disToObjTouch = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)objTouch.transform.position;
        //并且判断位置是否合理
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        if (hit)
        {
            if (hit.collider.gameObject != objTouch)
            {
                lastCutPos = Vector2.zero;
                // Called from both cutting and cutOver, so the fallback state depends on which
                // drag was active.
                cutState = (cutState == CutState.cutOver) ? CutState.cutOverWait : CutState.wait;
            }
        }
        else
        {
            lastCutPos = Vector2.zero;
            cutState = (cutState == CutState.cutOver) ? CutState.cutOverWait : CutState.wait;
        }
    }

    #region ActionEvent
    /// <summary>
    /// Moves CutFoodData to its next prefab, or ends the game, then removes this object.
    /// </summary>
    public void FinishedCut()
    {
        Singleton<CutFoodData>.Instance.NextCutPhase();
        Destroy(gameObject);
    }
	/// <summary>
	/// 完成动画事件
	/// </summary>
	private void FinishedAnimation(string type,EventObject eventObj)
	{
		// The handler also checks the event type passed in.
		if (type == EventObject.COMPLETE)
		{
			Debug.Log("完成");
			food.RemoveEventListener(EventObject.COMPLETE,FinishedAnimation);
			
			// Once curPhase passes the last entry, the last-prefab case calls NextCutPhase at
			// once. Otherwise, animator state 1 plays the exit animation, and its Disappear event
			// leads to FinishedCut.
			curPhase ++;

			if (!_isPlayStepVoice)
			{
				if (!string.IsNullOrEmpty(StepVoice))
				{
					VoiceManager.Instance.PlayVoices(StepVoice);
				}

				_isPlayStepVoice = true;
			}

			//切食物
			if (curPhase >= cutPhaseData.Length)
			{
				//是否为最后一个操作
				if (Singleton<CutFoodData>.Instance.IsTheLast())
				{
					//直接调用下一步
					Singleton<CutFoodData>.Instance.NextCutPhase();
				}
				else
				{
					//先播放动画处理
					animator.SetInteger("state",1);
				}
				// Pinned to Length with the finished state, so Update never reads cutPhaseData
				// past its end.
				curPhase = cutPhaseData.Length;
				cutState = CutState.finished;
			}
			else
			{
				// The next phase begins in wait with its own tool and hint.
				ReadyToCut();
			}
		}
	}
	#endregion
}
