//因为MonoBehaviour这个类是不能new的，所以自己写了一个singleton的基类
//会继承这个Singleton类的所有子类都是可以通过Instance方法来获取到单例的实例
using UnityEngine;
/// <summary>
/// Subclasses pass themselves as T. The first read of Instance finds an existing component of that
/// type in the scene, or else creates a new GameObject named after the type to hold one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    //单例的实例
    private static T instance;

    //可以在别的地方通过'className'.Instance来调用单例的方法，注意这个方法是public的static方法
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }

            if (instance == null)
            {
                instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
            }

            // Outside play mode in the editor, the found or created component is destroyed and
            // null is returned.
            if (Application.isEditor && !Application.isPlaying)
            {
                Destroy(instance);
                instance = null;
            }

            //返回单例的实例
            return instance;
        }
    }

    protected void RemoveInstance()
    {
        Destroy(instance);
        instance = null;
    }

    /// <summary>
    /// Reads only the cached field and never searches or creates; the setter discards any value.
    /// </summary>
    public static bool exists
    {
        get
        {
            return instance != null;
        }
        set
        {
            //should not be able to set runner actived/inactived
        }
    }
}
