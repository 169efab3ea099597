/*
 * On any collision, plays a quiet crash sound and a heavy haptic pulse, at most once per second,
 * using a flag that the coroutine clears after its wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrashSoundEffect : MonoBehaviour
{
    bool playingSound;

    void Start()
    {
        playingSound = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        StartCoroutine(crashSoundController());
    }

    IEnumerator crashSoundController()
    {
        // Collisions during the one-second window start a coroutine that ends at once, so sounds
        // don't stack.
        if(!playingSound)
        {
            playingSound = true;
            SoundManager.PlaySfx(SoundManager.instance.Fx_CrashThud, 0.1f);
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
            yield return new WaitForSeconds(1f);
            playingSound = false;
        }
    }
}
