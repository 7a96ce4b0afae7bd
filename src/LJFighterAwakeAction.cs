using UnityEngine;

/// <summary>
/// Holds data only; Start and Update are empty.
/// </summary>
public class LJFighterAwakeAction : MonoBehaviour {

	/// <summary>
	/// Action id played on awaken; defaults to 0.
	/// </summary>
	public int AwakeActionId = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
