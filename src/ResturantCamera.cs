/*
 * Camera that stays still until Follow gives it a target. From then on, each frame it eases its x
 * toward the target's x, keeps its own y and z, and clamps x to the range minX to maxX.
 */
using UnityEngine;

public class ResturantCamera : Singleton<ResturantCamera>
{
    public float maxX = 57.6f;
    public float minX;

    private GameObject objFollow;
    private CameraState cameraState;
    void Start()
    {
    }
    void Update()
    {
        if (cameraState == CameraState.follow)
        {
            UpdateFollow();
        }
    }

    void UpdateFollow()
    {
        Vector2 selfPos = transform.position;


        Vector2 targetPos = objFollow.transform.position;
        targetPos.y = selfPos.y;

        // With a factor of deltaTime × 5, at 60 fps the camera closes about 8% of the remaining
        // gap each frame.
        Vector3 pos = Vector2.Lerp(selfPos, targetPos, Time.deltaTime * 5);
        pos.z = transform.position.z;
        if (pos.x <= minX) {
            pos.x = minX;
        }

        if (pos.x >= maxX) {
            pos.x = maxX;
        }

        transform.position = pos;
    }

    public void Follow(GameObject objFollow)
    {
        this.objFollow = objFollow;
        cameraState = CameraState.follow;
    }

    private enum CameraState
    {
        wait,
        follow
    }
}
