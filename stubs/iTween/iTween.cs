// Stand-in for iTween (the tweening script, not rebuilt here): a fade moves the alpha of the
// target's materials (its own renderer and its children's, as iTween does by default) to the value
// asked for over the time asked for, on the frame loop; the tween component then stops. Nothing is
// drawn: the alpha is kept on the materials and on the tween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The alpha of the fade now.
	public float alpha = 1f;

	public string type;
	public float time;
	public bool isRunning;

	float from;
	float to;
	float elapsed;

	// Fades the target to args["alpha"] over args["time"] seconds (iTween's default of 1 second
	// when no time is given), from the alpha that its material has now.
	public static void FadeTo(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.FadeTo: no target to fade");
			return;
		}
		foreach (iTween running in target.GetComponents<iTween>())
		{
			running.isRunning = false;
			Destroy(running);
		}
		float start = 1f;
		Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
		if (renderers.Length > 0 && renderers[0].sharedMaterial != null)
		{
			start = renderers[0].sharedMaterial.color.a;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = "fade";
		tween.from = start;
		tween.alpha = start;
		tween.to = args != null && args.ContainsKey("alpha") ? Convert.ToSingle(args["alpha"]) : 0f;
		tween.time = args != null && args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.isRunning = true;
	}

	void Update()
	{
		if (!isRunning)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		alpha = from + (to - from) * t;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.materials)
			{
				if (m != null)
				{
					Color c = m.color;
					c.a = alpha;
					m.color = c;
				}
			}
		}
		if (t >= 1f)
		{
			isRunning = false;
		}
	}
}
