using UnityEngine;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class LJPDtPrefer : MonoBehaviour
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
