/*
 * Spawns one sushi per container in order, calling NextPhase as each sushi finishes, until all
 * containers are used and the game ends. Start spawns the first sushi, starts the timer, shows the
 * scene and plays the prompt.
 */
using UnityEngine;

public class WrapSushiManager : Singleton<WrapSushiManager>
{
	public GameObject prefSushi;
	public GameObject[] objContainers;
	int curPhase = 0;

	// Use this for initialization
	void Start () 
	{
		//创建寿司
		CreateSushi();

		Singleton<SushiMakeTimer>.Instance.StartTimer ();
		//加载场景
		Singleton<SceneLoader>.Instance.ShowScene();

		VoiceManager.Instance.PlayVoices("按照提示方向滑动屏幕，用紫菜把饭团包起来");
	}

	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void CreateSushi()
	{
		GameObject obj = GameObject.Instantiate (prefSushi);
		// The world position stays, so the sushi starts where the prefab places it.
		obj.transform.SetParent (objContainers[curPhase].transform,true);
	}

	public GameObject GetCurPhaseContainer()
	{
		return objContainers[curPhase];
	}

	public void NextPhase()
	{
		curPhase ++;
		// After the last container, no new sushi is made.
		if (curPhase >= objContainers.Length) 
		{
			Debug.Log ("完成");
			Singleton<SushiMakeTimer>.Instance.RecordTime ();
			Singleton<SushiMakeTimer>.Instance.StopTimer ();
			
			//游戏完成
			Singleton<GameManager>.Instance.GameFinished();
		}
		else
		{
			CreateSushi ();
		}
	}
}
