using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data.ProtectedData;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class LJDtPrefer : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

}
