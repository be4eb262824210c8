/*
 * When a trigger overlaps an object carrying the matched tag, calls the manager's HiddenCollider
 * and deactivates that object.
 */
using UnityEngine;

public class BrushCollider : MonoBehaviour
{

	private void OnTriggerEnter2D(Collider2D collision)
	{
		Debug.Log(collision.gameObject.name);
		switch (collision.tag)
		{
			
			case "摊米点":
				Singleton<BrushColliderManager>.Instance.HiddenCollider();
				collision.gameObject.SetActive(false);
				break;
		}
	}
}
