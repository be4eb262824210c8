using UnityEngine;
using DragonBones;

/// <summary>
/// Tapping-finger hint. boneFinger is the finger armature, set in the scene (usually a child);
/// Show moves it to a world position, activates it and loops its default animation, Close
/// deactivates it. This object itself stays active, so the singleton can always be found.
/// Without a finger in the scene an empty one is made, so callers that read
/// boneFinger.gameObject still work.
/// </summary>
public class TipsFinger : Singleton<TipsFinger>
{
    //手指骨骼动画
    public UnityArmatureComponent boneFinger;

    //Start前是否已被Show或Close控制过
    private bool _controlled;

    private void Awake()
    {
        if (boneFinger == null)
        {
            boneFinger = GetComponentInChildren<UnityArmatureComponent>(true);
        }

        if (boneFinger == null)
        {
            GameObject objFinger = new GameObject("Finger");
            objFinger.transform.SetParent(transform, false);
            boneFinger = objFinger.AddComponent<UnityArmatureComponent>();
            objFinger.SetActive(false);
        }
    }

    private void Start()
    {
        // A finger left visible in the scene is hidden until someone asks for it. Show may already
        // have been called from another Start or Awake, so it is not undone.
        if (!_controlled)
        {
            boneFinger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 在pos位置显示手指提示
    /// </summary>
    public void Show(Vector3 pos)
    {
        _controlled = true;
        boneFinger.transform.position = pos;
        boneFinger.gameObject.SetActive(true);

        // An armature without data has no animation.
        if (boneFinger.animation != null)
        {
            //循环播放默认动画
            boneFinger.animation.Play(null, 0);
        }
    }

    /// <summary>
    /// 关闭手指提示
    /// </summary>
    public void Close()
    {
        _controlled = true;
        boneFinger.gameObject.SetActive(false);
    }
}
