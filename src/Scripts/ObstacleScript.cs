/*
 * Makes a scene obstacle react to the player: on the first hit it gains physics, is knocked away,
 * and can award a pooled coin. Sound and haptic feedback play on that first hit, and the object
 * destroys itself 5 s later. Coin obstacles only respond to the player, while other obstacles also
 * play a sound on physical collision.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObstacleScript : MonoBehaviour
{
    public float obstacle_mass = 1f;
    public bool coin = true;
    private Rigidbody rig;

    private CoinScript rewardedCoin;
    private bool coinSpawned;

    private bool collisionFlag;
    private bool isPlayerHit;

    private Vector3 pos;

    void Start()
    {
        gameObject.tag = "obstacle";
        // Layer 2 is Unity's built-in Ignore Raycast layer.
        gameObject.layer = 2;

        coinSpawned = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (coin && !other.CompareTag("Player"))
            return;

        if (other.CompareTag("Player"))
        {
            if (rig == null)
            {
                // The Rigidbody is added only on the first hit, so the obstacle stays static until
                // struck, and the count, sound and haptic run once.
                rig = gameObject.AddComponent<Rigidbody>();
                rig.mass = obstacle_mass;
                rig.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                if (!other.CompareTag("obstacle"))
                {
                    if (!other.CompareTag("Player"))
                        collisionFlag = true;
                    else
                    {
                        TweenController.countHitCones += 1;
                        SoundManager.PlayConeSfx(SoundManager.instance.Fx_Obstacle[Random.Range(0, SoundManager.instance.Fx_Obstacle.Length)], 0.25f);
                        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                    }
                }
            }

            if (other.CompareTag("Player"))
            {
                Vector3 dir = other.transform.TransformDirection(Vector3.forward);
                rig.AddForce(dir * 20f * obstacle_mass, ForceMode.Impulse);
                // With mass 1 and the player facing (0,0,1), the two impulses are (0,0,20) and
                // (0,12,3), knocking the obstacle forward and up.
                rig.AddForce(new Vector3(dir.x, dir.y + 4f, dir.z) * 3f * obstacle_mass, ForceMode.Impulse);
                // The player's position is saved, and the coin appears above it.
                pos = other.transform.position;

                if (!coinSpawned)
                {
                    collisionFlag = false;
                    StartCoroutine(delayDestroy());
                }
            }
            else
            {
                Destroy(gameObject, 5f);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") && !coin)
        {
            SoundManager.PlayConeSfx(SoundManager.instance.Fx_Obstacle[Random.Range(0, SoundManager.instance.Fx_Obstacle.Length)], 0.25f);
        }
    }

    IEnumerator delayDestroy()
    {
        if (!coinSpawned && !collisionFlag && coin)
        {
            // Set before spawning so further hits cannot award another coin.
            coinSpawned = true;

            // Returns null when the pool is empty or no key matches, and then no coin is shown.
            rewardedCoin = ObjectPoolHandler.instance.activatePoolObject("COIN", pos + new Vector3(0f, 1f, 0f));
            if (rewardedCoin != null)
            {
                rewardedCoin.triggerCoin();
                yield return new WaitForSeconds(1f);
                // The coin goes back to the pool after one second.
                ObjectPoolHandler.instance.deactivatePoolObject("COIN", rewardedCoin);
            }
        }

        Destroy(this.gameObject, 5f);
    }
}
