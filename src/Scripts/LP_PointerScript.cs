/*
 * Shows one level marker on the progression map as completed, locked or open, and animates its
 * change of state. Its public flags are meant to be set before Start runs, which turns them into
 * visible stamp and lock objects. The two transition methods are then called in turn by the
 * progression handler to replay a completion.
 */
using UnityEngine;

public class LP_PointerScript : MonoBehaviour
{
    public SpriteRenderer locationPic;
    public TextMesh locationLevelNumber;
    public GameObject completeStamp, lockImg, shatteredLock;

    public bool isCompleted, isLocked;

    void Start()
    {
        // A completed marker is forced unlocked before the lock check below, so completed wins
        // when both flags are set.
        if (isCompleted)
        {
            completeStamp.SetActive(true);
            isLocked = false;
        }
        else
            completeStamp.SetActive(false);

        if (isLocked)
        {
            // Locked hides the stamp even if the completed branch just showed it.
            completeStamp.SetActive(false);
            lockImg.SetActive(true);
        }
        else
            lockImg.SetActive(false);
    }

    public void transitionToCompleted()
    {
        // MoveFrom places the stamp at the camera holder at once and tweens it back to its own
        // spot over 0.75 s, then calls playStampSound on arrival.
        iTween.MoveFrom(completeStamp,
                            iTween.Hash(
                                    "position", LevelProgressionHandler.instance.camHolder.position,
                                    "time", 0.75f,
                                    "easetype", iTween.EaseType.easeInCirc,
                                    "oncomplete", "playStampSound",
                                    "oncompletetarget", this.gameObject
                        ));
        // The 0.75 s delay starts the picture shake just as the stamp lands.
        iTween.ShakePosition(locationPic.gameObject, iTween.Hash("x", 0.5f, "z", 0.5f, "time", 0.5f, "delay", 0.75f));
        completeStamp.SetActive(true);
        isCompleted = true;
    }

    void playStampSound()
    {
        SoundManager.PlaySfx(SoundManager.instance.Fx_Stamp, 0.5f);
        print("stamp");
    }

    public void transitionToUnlocked()
    {
        lockImg.SetActive(false);
        // The lock is swapped for a shattered lock instead of simply hidden.
        shatteredLock.SetActive(true);
        isLocked = false;
    }
}
