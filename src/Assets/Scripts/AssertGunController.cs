using UnityEngine;

/// <summary>
/// Gun with GunBaseController's behaviour unchanged.
/// </summary>
public class AssertGunController : GunBaseController {

	// Use this for initialization
	void Start () {
		// Declaring Start here hides the base one from Unity's message call, so it is invoked
		// explicitly.
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
