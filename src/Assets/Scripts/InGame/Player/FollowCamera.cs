/*
 * Places this object behind a followed transform every frame, pulled back along world z, and turns
 * it to look at that transform. Zoom view swaps in the zoom target and the shorter zoom distance.
 * ShakeCamera adds a random x and y offset that halves each frame, and ResetCamera clears the
 * zoom, slow-follow, static and shake modes.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Vector3 lastBulletStartPositon = new Vector3(0.3f, 0.1f, -0.5f);
    public Vector3 startBulletPostion = new Vector3(0, 0.2f, -1f);

    public Transform target;
    public Transform zoomTarget;

    public bool isStaticMove;
    public bool isSlowFollow;
    public bool isZoomView;

    public float followDistance = 1f;
    public float zoomDistance = 0.3f;
    float shakeAmount;

    public void ResetCamera()
    {
        isStaticMove = false;
        isSlowFollow = false;
        isZoomView = false;
        zoomTarget = null;
        shakeAmount = 0;
    }

    public void ShakeCamera(float amount)
    {
        shakeAmount = amount;
    }

    void Update()
    {
        // Zoom view without a zoom target falls back to the normal target.
        Transform followTarget = isZoomView && null != zoomTarget ? zoomTarget : target;
        if (null == followTarget || isStaticMove)
            return;

        float distance = isZoomView ? zoomDistance : followDistance;
        Vector3 goal = followTarget.position - new Vector3(0, 0, distance);
        if (shakeAmount > 0.001f)
        {
            goal += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
            // An amount of 0.1 offsets seven frames (0.1, 0.05 … 0.0016) and then stops once it
            // halves below 0.001.
            shakeAmount *= 0.5f;
        }
        // Slow follow closes half the remaining gap each frame, so its speed depends on frame
        // rate.
        transform.position = isSlowFollow ? Vector3.Lerp(transform.position, goal, 0.5f) : goal;
        transform.LookAt(followTarget);
    }
}
