/*
 * Shifts this object left by half the OVR profile's interpupillary distance at start.
 */
using UnityEngine;

public class CenterIPD : MonoBehaviour
{
    void Start()
    {
        Vector3 pos = transform.localPosition;
		float ipd = OVRManager.profile.ipd;
		pos.x -= ipd * 0.5f;
		transform.localPosition = pos;
    }
}
