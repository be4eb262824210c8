/*
 * Handles DragonBones animation-complete events for each sushi after the first, since
 * Manager.Update adds this component to every newly activated sushi. When Fill2 finishes and no
 * cucumber has been counted yet, it hides the current sauce and spawns the cucumber prefabs under
 * cucumbersPos for the player to drag.
 */
using UnityEngine;
using DragonBones;

public class AddEventListener : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityArmatureComponent>().AddEventListener(EventObject.COMPLETE, MoveToBox);
    }
    void MoveToBox(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObj.animationState.name)
                {
                    case "Fill2":
                        // Spawning happens only while Manager's cucumber counter is 0, so
                        // cucumbers already counted for this sushi are not spawned again.
                        if (Manager.Instance().doCucumberNum == 0)
                        {
                            Manager.Instance().sauce[Manager.Instance().sushiIndex].SetActive(false);
                            for (int i = 0; i < Manager.Instance().cucumbers.Length; i++)
                            {
                                GameObject cucumber = Instantiate(Manager.Instance().cucumbers[i]);
                                // Each copy is offset by its index, so index 1 goes to (0.5, 0.2,
                                // 1). Because SetParent below uses worldPositionStays false, these
                                // values end up as local offsets from cucumbersPos.
                                cucumber.transform.position = new Vector3(0 + i * 0.5f, 0 + i * 0.2f, 1);
                                cucumber.transform.SetParent(Manager.Instance().cucumbersPos, false);
                            }
                            Manager.Instance().toDest = 1;
                            Debug.Log("AddEventListener_MoveToBox");
                        }
                        break;
                    case "Fill3":
                    case "Fill4":
                        // Completion of Fill3 or Fill4 marks the cucumber animation as done.
                        Manager.Instance().nowShouldPlayAnim = false;
                        break;
                }
                break;
        }

    }
}
