using UnityEngine;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

/// <summary>
/// 野外宝箱
/// </summary>
public class LJCityBox : MonoBehaviour
{
	/// <summary>
	/// 宝箱Mesh填这个,而不是父物体
	/// </summary>
	public GameObject goSelf;
	public Animation ani;
	public int boxKey;
	/// <summary>
	/// 宝箱盖是否已打开
	/// </summary>
	private bool boxOpen = false;
	/// <summary>
	/// 开始打开宝箱的时间
	/// </summary>
	private float openTime;
	/// <summary>
	/// Starts this instance.
	/// </summary>
	void Start()
	{
		ani["stand"].wrapMode = WrapMode.Loop;
		ani.CrossFade("stand");
	}

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Runs once the open clip has had its full length to play, so the reward request waits for
        // the lid animation.
        if (boxOpen && Time.time - openTime > ani["open"].length)
        {
            LJDtPlayerMe.OPGetCityBoxInfo p = new LJDtPlayerMe.OPGetCityBoxInfo();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(184, new LJDtOperationParam[] { p }));

            LJGame.Instance.SendMessage (this, MsgTarget.UI, new LJMsgUIDisable (false, false));

            // Clearing boxOpen means the request and UI re-enable are sent only once.
            boxOpen = false;
            Destroy (goSelf);
        }
    }

	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void OnClick()
	{
		if(ani!=null)
		{
			// Once, not Loop, so the lid stays open instead of replaying while the timer runs.
			ani["open"].wrapMode=WrapMode.Once;
			ani.CrossFade("open");
		}

		// Set even when ani is null; Update still reads ani["open"], so a box with no Animation
		// will fail there.
		boxOpen = true;
		openTime = Time.time;

		// Input is disabled until Update re-enables it, blocking taps on other boxes
		// mid-animation.
		LJGame.Instance.SendMessage (this, MsgTarget.UI, new LJMsgUIDisable (true, false));
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy()
	{
		goSelf = null;
		ani = null;
	}
}
