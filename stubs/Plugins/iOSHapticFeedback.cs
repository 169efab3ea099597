// Stand-in for the iOS haptic feedback plug-in: no device here, so each impact writes "haptic: TYPE".
using UnityEngine;

public class iOSHapticFeedback
{
	public enum iOSFeedbackType { ImpactLight, ImpactMedium, ImpactHeavy }

	public static readonly iOSHapticFeedback Instance = new iOSHapticFeedback();

	public void Trigger(iOSFeedbackType type)
	{
		Debug.Log("haptic: " + type);
	}
}
