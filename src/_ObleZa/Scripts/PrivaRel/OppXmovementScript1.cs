/*
 * Shifts an opponent car's local x each frame so it moves away from nearby race cars and holds a
 * side gap from the player. Update stores the player distance in pathDiff. LateUpdate combines
 * that value with RankingManager's car list, and neither does anything until the player has
 * covered more than 0.5% of the path. The target x is toPoint, a push away from close cars, plus
 * minX, a lane offset that grows as the player approaches and widens near drift zones.
 */
using UnityEngine;

public class OppXmovementScript1 : MonoBehaviour {

	public TweenController.TweenCar playerCar;
	public TweenController.OppCar oppCar;
	float pathDiff;
	private float xPos;
	private float xDriftEffect;
	private float xOppAvoidance;
	private float initXpos;
    private int dir, initialDir;
	private float count;
	private float minX;
    public bool allowPrints;
    Vector3 toPoint;
    Vector3 initLocalPos;
    float finalDir;
    float smoothedMinX;

    // Use this for initialization
    void Start () {
		// A car starting at positive local x gets side 1, any other car gets -1; that sign decides
		// which side minX pushes toward.
		initialDir = transform.localPosition.x > 0 ? 1 : -1;
		dir = initialDir;
		count = 0;
		initXpos = transform.localPosition.x;
		xPos =  initXpos;
		xDriftEffect = 0f;
		
		minX = 6f;
        initLocalPos = transform.localPosition;
        toPoint = initLocalPos;
        finalDir = initialDir;
    }
	
	// Update is called once per frame
	void Update () {
		if(playerCar.pathPercentage > 0.005f){
			setXpos ();
		}
	}

	void setXpos(){
        pathDiff = Vector3.Distance(oppCar.carBody.carMainParent.transform.position, playerCar.carBody.carMainParent.transform.position);

        pathDiff = pathDiff > 0 ? pathDiff : pathDiff*-1f;
    }

    void OnDrawGizmos1()
    {
        if (playerCar.pathPercentage > 0.005f)
        {
            for (int i = 0; i < RankingManager.instance.raceCars.Count - 1; i++)
            {
                if (allowPrints)
                {
                    print(transform.parent.name + " distance from " + RankingManager.instance.raceCars[i].car.name + " is :" + Vector3.Distance(RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position, transform.position));
                }

                if (Vector3.Distance(RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position, transform.position) < 4f && Vector3.Distance(RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position, transform.position) > 0.2f)
                {
                    Vector3 dir = transform.position - RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position;
                    if (allowPrints)
                    {
                        print("Opp Side of " + RankingManager.instance.raceCars[i].carBody.name + " : " + AngleDir(oppCar.lookAtTarget.position - oppCar.car.transform.position, dir, Vector3.up));
                    }
                    if (allowPrints)
                    {
                        Debug.DrawRay(transform.position, dir, Color.red);
                    }
                    if (allowPrints)
                    {
                        Gizmos.DrawSphere(transform.position + dir * 5f, 1f);
                    }
                }
            }

        }
    }

    void LateUpdate()
    {
        if (oppCar.carPos.trackFinished)
        {
            return;
        }

        if (playerCar.pathPercentage > 0.005f)
        {
            //Get how far all other cars are.
            float side = 1f;

            // The loop leaves out the last list entry, which RankingManager adds as the player
            // car. Each pass overwrites toPoint, so the last car checked decides the push.
            for (int i = 0; i < RankingManager.instance.raceCars.Count - 1; i++)
            {
                float dist = Vector3.Distance(RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position, transform.position);
                float width = 6f;
                // Checking opponents who are within 6 Unit distance.

                if (dist < width && dist > 0.2f)
                {
                    Vector3 dir = transform.position - RankingManager.instance.raceCars[i].carBody.carMainParent.transform.position;
                    side = AngleDir(oppCar.lookAtTarget.position - oppCar.car.transform.position, dir, Vector3.up);
                    // The push is side times width over distance along this transform's right,
                    // taken into local space: a car 3 units away gives 2 units, and one 0.3 away
                    // gives 20.
                    toPoint = transform.InverseTransformPoint(transform.position + transform.right * (side * (width / dist)));
                    if (allowPrints)
                    {
                        Debug.DrawLine(transform.position, transform.TransformPoint(toPoint), Color.red);
                    }
                }
                else
                {
                    toPoint = Vector3.Lerp(toPoint, new Vector3(Random.Range(0, 1) * initialDir, initLocalPos.y, initLocalPos.z), 2f * Time.deltaTime);
                }
            }

            if (allowPrints)
            {
                print("PathDiff : " + pathDiff);
            }

            if (!oppCar.lookAtTargetTrigger.isNearDriftZone)
            {
                if (pathDiff < 15f)
                {
                    // pathDiff 0 gives 6, 6 gives 4.2 and 15 gives 1.5; beyond 15, minX eases
                    // toward 0.
                    minX = 6f - pathDiff / 3.33333333f;
                }
                else
                {
                    minX = Mathf.Lerp(minX, 0, Time.unscaledDeltaTime);
                }
            }

            if (oppCar.lookAtTargetTrigger.isNearDriftZone)
            {
                // Near a drift zone, minX eases toward 7 on the finalDir side, past the usual cap
                // of 6, because the clamp below is skipped there.
                minX = Mathf.Lerp(minX, 7f * finalDir, 4f * Time.unscaledDeltaTime);
                smoothedMinX = Mathf.Lerp(smoothedMinX, minX, Time.unscaledDeltaTime * 15f);
            }
            else
            {
                if (pathDiff > 10f)
                {
                    finalDir = Mathf.Lerp(finalDir, initialDir, 2f * Time.unscaledDeltaTime);
                }
            }

            if (allowPrints)
            {
                print(" minX : " + minX);
            }

            if (!oppCar.lookAtTargetTrigger.isNearDriftZone)
            {
                // The clamp runs before the sign is applied, so the size stays within 0..6 and the
                // side comes from finalDir.
                minX = Mathf.Clamp(minX, 0, 6f) * finalDir;
                smoothedMinX = Mathf.Lerp(smoothedMinX, minX, Time.unscaledDeltaTime);
            }

            // At timeScale 1, t is about 0.25, so roughly a quarter of the gap closes each frame.
            // The minX term is scaled by deltaTime and stays small. The z position resets to the
            // starting local z.
            transform.localPosition = Vector3.LerpUnclamped(transform.localPosition, new Vector3(toPoint.x + minX, transform.localPosition.y, initLocalPos.z), 0.25f * Time.timeScale + 0.3f * (minX / 6f) * Time.deltaTime);
        }
    }

    float AngleDir(Vector3 forward_, Vector3 dir_, Vector3 up)
    {
        // The sign of the cross product's up component tells left from right; the 0.05 dead band
        // treats nearly parallel vectors as 0, which gives no push.
        float dir = Vector3.Dot(Vector3.Cross(forward_, dir_), up);
        if (dir > 0.05f)
        {
            return 1f;
        }
        else if (dir < -0.05f)
        {
            return -1f;
        }
        else
        {
            return 0f;
        }
    }
}
