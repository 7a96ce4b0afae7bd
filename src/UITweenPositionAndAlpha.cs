/*
 * Drives a position tween plus optional alpha-fade and scale-to-zero tweens on this object, and
 * calls SendMessage once every active tween has reported completion. Set IsAlphaTween and
 * IsScaleTween first, then call SetTweenPosition, then call Play. SetTweenPosition computes the
 * shared duration and configures the alpha and scale tweens. OnPlayDone collects the completion
 * flags.
 */
using UnityEngine;
/// <summary>
/// UI动画
/// </summary>
public class UITweenPositionAndAlpha : UIWidgetContainer
{
		TweenPosition tp;

		TweenAlpha ap;
		TweenScale sp;

		bool isTpDone;
		bool isApDone;
		bool isScaleDone;

		bool isAlphaTween;

		bool isScaleTween;

		float delay = 0.5f;

		public bool IsAlphaTween {
				get {
						return isAlphaTween;
				}
				// Setting this to false only drops the reference; the TweenAlpha component stays
				// on the object.
				set {
						//默认带组件了
						ap = value ? this.gameObject.GetComponent<TweenAlpha> () : null;
						isAlphaTween = value;
						if (isAlphaTween && ap == null) {
								ap = this.gameObject.AddComponent<TweenAlpha> ();
						}
				}
		}

		public bool IsScaleTween {
				get {
						return isScaleTween;
				}
				set {
						sp = value ? this.gameObject.GetComponent<TweenScale> () : null;
						isScaleTween = value;
						if (isScaleTween && sp == null) {
								sp = this.gameObject.AddComponent<TweenScale> ();
						}
				}
		}
	
		void Awake ()
		{
				tp = gameObject.AddComponent<TweenPosition> ();
		}

		public void SetTweenAlpha (float fromAphla, float toAlpha)
		{
				if (ap == null) {
						return;
				}
				ap.from = fromAphla;
				ap.to = toAlpha;
				// The duration is whatever SetTweenPosition last computed, so all tweens finish
				// together.
				ap.duration = delay;
				ap.AddMessageListener (this, OnPlayDone);
		}

		void SetTweenScale (Vector3 fromScale, Vector3 toScale)
		{
				if (sp == null) {
						return;
				}
				sp.from = fromScale;
				sp.to = toScale;
				sp.duration = delay;
		
				sp.AddMessageListener (this, OnPlayDone);
		}

		public void SetTweenPosition (Vector3 fromPos, Vector3 toPos, float speed)
		{
				tp.from = fromPos;
				tp.to = toPos;
				// The duration is the 2D distance divided by speed, so z is ignored. For example,
				// a distance of 100 at speed 200 gives 0.5 seconds. Speed must be positive.
				delay = Mathf.Abs (Vector2.Distance (fromPos, toPos)) / speed;
				tp.duration = delay;
		
		
		
				// These calls only take effect if IsAlphaTween or IsScaleTween was enabled before
				// this method runs.
				SetTweenAlpha (1f, 0.001f);

		
				SetTweenScale (Vector3.one, Vector3.zero);
		
				tp.AddMessageListener (this, OnPlayDone);
		}
	
		public void Play ()
		{
				isTpDone = false;
				isApDone = false;
				isScaleDone = false;

		
				tp.Play ();
				if (ap != null) {
						ap.Play ();
				} else {
						// A tween that is absent counts as already finished, so the completion
						// check in OnPlayDone only waits for tweens that exist.
						isApDone = true;
				}

				if (sp != null) {
						sp.Play ();
				} else {
						isScaleDone = true;
				}
		}

		void OnPlayDone (object obj)
		{
				if (obj is TweenPosition)
						isTpDone = true;
				else if (obj is TweenAlpha)
						isApDone = true;
				else if (obj is TweenScale) {
						isScaleDone = true;
				}
		
		
				if (isTpDone && isApDone && isScaleDone) {
						SendMessage ();	
				}
		}
}
