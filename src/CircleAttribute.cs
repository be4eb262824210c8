/*
 * Rescales its object every frame from the game manager's difficulty, using 1 - 0.02 × (difficulty
 * - 1) on x and y, so difficulty 6 gives 0.9.
 */
using UnityEngine;

public class CircleAttribute : MonoBehaviour
{
    public Vector3 scale;
    public float radius;

    void Update()
    {
        int difficulty = KillFoodGameManager.Instance().difficulty;
        SetCircle(difficulty);
    }

    void SetCircle(int difficulty)
    {
        scale = new Vector3((float)(1.0 - (0.02 * (difficulty - 1))), (float)(1.0 - (0.02 * (difficulty - 1))), 0);

        gameObject.transform.localScale = scale;
    }

    public Vector3 GetCircle()
    {
        return scale;
    }

    public float ShowCircleRadius()
    {
        // Half the sprite's width times the current x scale, so a 2-unit sprite at scale 0.9 gives
        // 0.9.
        radius = gameObject.transform.localScale.x * gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2;
        return radius;
    }
}
