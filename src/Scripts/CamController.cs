/*
 * Caches a CustomFollow in Start and passes landing air time to its landEffect. finishCam eases
 * the camera transform and Time.timeScale over the last 5% of the path: from 0.95 to 0.98 toward
 * one pose with time scale 0.5, and past 0.98 toward a side pose with time scale 0.95.
 */
using System.Collections;
using UnityEngine;

public class CamController : MonoBehaviour
{
    CustomFollow customFollow;

    private float targetTimeScale = 1;

    public Transform camTransform;

    IEnumerator Start()
    {
        customFollow = GetComponent<CustomFollow>();

        yield return new WaitForSeconds(0.5f);

    }

    void LandCameraEffect(float airTime)
    {
        customFollow.landEffect(airTime);
    }

    void Update()
    {
        float pathPercentage = TweenController.instance.playerCar.pathPercentage;

    }

    void finishCam(float pathPercentage)
    {
        if (pathPercentage > 0.95f)
        {
            if (pathPercentage > 0.98f)
            {
                // The blend factor grows across the last stretch, e.g. at 0.99 it is
                // 0.25*0.01/0.019 ≈ 0.13.
                camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, new Vector3(12f, 0f, 7f), 0.25f * (pathPercentage - 0.98f) / 0.019f);
                camTransform.localRotation = Quaternion.Slerp(camTransform.localRotation, Quaternion.Euler(0, -90f, 12.8f), 0.25f * (pathPercentage - 0.98f) / 0.019f);
                targetTimeScale = Mathf.MoveTowards(targetTimeScale, 0.95f, 0.25f * (pathPercentage - 0.98f) / 0.019f);
            }
            else
            {
                // At 0.965 the factor is 0.3*0.015/0.03 = 0.15.
                camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, new Vector3(7f, 0f, 3.5f), 0.3f * (pathPercentage - 0.95f) / 0.03f);
                camTransform.localRotation = Quaternion.Slerp(camTransform.localRotation, Quaternion.Euler(0, -52f, 0f), 0.3f * (pathPercentage - 0.95f) / 0.03f);
                targetTimeScale = Mathf.MoveTowards(targetTimeScale, 0.5f, 0.3f * (pathPercentage - 0.95f) / 0.03f);
            }
            // Unscaled time keeps this easing at the same pace while the time scale it sets drops.
            Time.timeScale = Mathf.Lerp(Time.timeScale, targetTimeScale, Time.unscaledDeltaTime);
        }
    }

    void OnDestroy()
    {

    }
}
