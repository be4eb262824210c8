/*
 * Turns a click on this ingredient source into a new sushi piece inside the current sushi group.
 * It then closes the current phase's object, pointer and camera zoom; if isDestory is set, the
 * source removes itself after one use.
 */
using UnityEngine;

public class SushiMaker : MonoBehaviour
{
    public GameObject prefSushi;
    public bool isDestory;

    public string Voice;
    // Use this for initialization
    void Start()
    {
        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    //需要捏结果时
                    Singleton<AudioManager>.Instance.PlayEffect("按钮", false);

                    // The narration plays for every source whose name lacks this text.
                    if (!hit.collider.gameObject.name.Contains("米饭"))
                    {
                        VoiceManager.Instance.PlayVoices("把他们捏在一起");
                    }
 
                    GameObject curSushi = Instantiate(prefSushi);

                    curSushi.transform.SetParent(Singleton<NigiriSushiManager>.Instance.GetCurSushiGroup().transform,false);

                    // Set after parenting, since SetParent with false keeps local values; this
                    // places the piece at the source's world position.
                    curSushi.transform.position = transform.position;

                    curSushi.GetComponent<Sushi>().MoveTo(new Vector2(0, 0));
                    Singleton<TipsFinger>.Instance.Close();

                    // Raised by the phase index: phase 3, for example, adds 3 to the piece's
                    // sorting order.
                    curSushi.GetComponent<Sushi>().boneSushi.sortingOrder += Singleton<NigiriSushiManager>.Instance.GetCurPhase();

                    Singleton<SushiCamera>.Instance.SmallerAndBack();
                    Singleton<NigiriSushiManager>.Instance.ClosePhaseObj();

                    if (isDestory)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
