/*
 * Exposes this object's GraphicRaycaster through a static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIObjectMask : MonoBehaviour {
    public static UIObjectMask Instance;

    private GraphicRaycaster _graphicRaycaster;
    public GraphicRaycaster GraphicRaycaster
    {
        get
        {
            // Looked up on first use and cached; if absent it stays null and is looked up again
            // next access.
            if (_graphicRaycaster == null)
            {
                _graphicRaycaster = GetComponent<GraphicRaycaster>();
            }
            return _graphicRaycaster;
        }
    }

    void Awake ()
    {
        Instance = this;
    }

}
