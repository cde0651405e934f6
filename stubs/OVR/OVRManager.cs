// Stand-in for the Oculus headset's manager: only the wearer's profile, whose eye distance CenterIPD reads.
public class OVRManager
{
	public static OVRProfile profile = new OVRProfile();
}

public class OVRProfile
{
	public float ipd = 0.064f;
}
