/*
 * Darkens the screen for a timed pause by fading a camera-attached quad from clear to translucent
 * black, holding it, then fading back, and separately shows a preloaded effect for a set duration.
 * Init (run from Awake) builds the quad and starts loading the effect, so it must run before
 * TimeStop or UseBossSkill. TimeStop starts or extends the pause, Update drives the phases from
 * Time.time and notifies the battle when they finish, and DestroyResource tears both down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Logic.Battle;

public class LJTimeStopManager : MonoBehaviour {
		private const float fadeTime = 0.2f;
		public static LJTimeStopManager Instance;

		private MeshFilter meshFilter;
		private MeshRenderer meshRenderer;
		private Mesh mesh;
		private GameObject go;

		private bool IsTimeStop = false;
		private float startTime;
		private float stopTime;
		private float bossSkillEffectTime;


		private Cymevel.Mercenary2.Effect.LJEffect bossSkillEffect;
		/// <summary>
		/// MaxValue means no effect is timed, so the expiry check in Update cannot pass until
		/// UseBossSkill sets a real start.
		/// </summary>
		private float bossSkillEffectStartTime = float.MaxValue;

		private TimeStopState state = TimeStopState.None;

		private enum TimeStopState{
			None,
			Start,
			Stop,
			End
		}

		private static Color clearColor = Color.clear;
		private static Color targetColor = new Color(0, 0, 0, 0.7f);

		void Awake(){
				Init ();
		}

		public void Init() {
				Instance = this;
				List<Vector3> verts = new List<Vector3>();
				List<Vector2> uvs = new List<Vector2>();
				List<int> tris = new List<int>();
				// Two triangles forming a unit quad centred on the origin, with UVs spanning 0 to
				// 1.
				verts.Add(new Vector3(-0.5f, 0.5f, 0));
				verts.Add(new Vector3(0.5f, -0.5f, 0));
				verts.Add(new Vector3(-0.5f, -0.5f, 0));

				verts.Add(new Vector3(-0.5f, 0.5f, 0));
				verts.Add(new Vector3(0.5f, 0.5f, 0));
				verts.Add(new Vector3(0.5f, -0.5f, 0));

				uvs.Add(new Vector2(0, 1));
				uvs.Add(new Vector2(1, 0));
				uvs.Add(new Vector2(0, 0));

				uvs.Add(new Vector2(0, 1));
				uvs.Add(new Vector2(1, 1));
				uvs.Add(new Vector2(1, 0));

				tris.Add(0);
				tris.Add(1);
				tris.Add(2);
				tris.Add(3);
				tris.Add(4);
				tris.Add(5);

				go = new GameObject("TimeStopPlane");
				go.layer = 15;
				// Layer 15 is added to the main camera's mask so the plane is rendered.
				Camera.main.cullingMask |= (1 << go.layer);
				meshRenderer = go.AddComponent<MeshRenderer>();
				meshRenderer.sharedMaterial = new Material(Shader.Find("Cymevel/LJTimeStopPlane"));
				meshRenderer.sharedMaterial.SetColor("_Color", clearColor);
				meshRenderer.castShadows = false;
				meshRenderer.receiveShadows = false;
				mesh = new Mesh();
				meshFilter = go.AddComponent<MeshFilter>();
				meshFilter.sharedMesh = mesh;
				mesh.vertices = verts.ToArray();
				mesh.uv = uvs.ToArray();
				mesh.triangles = tris.ToArray();
				mesh.RecalculateNormals();
				// Parenting to the camera keeps the plane moving with the view.
				go.transform.parent = Camera.main.transform;
				go.transform.localPosition = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one * 50;
				go.SetActive(false);
				bossSkillEffect = new Cymevel.Mercenary2.Effect.LJEffect ();
				bossSkillEffect.Load (148117, OnLoadBossSkillEffect, true);

			
		}

		void Update(){
						if (IsTimeStop) 
								if (go != null) {
										// Phases are measured from startTime, and stopTime
										// includes the fade-in: with stopTime 2, fade-in runs 0 to
										// 0.2s, hold to 2s, fade-out to 2.2s, then the pause ends.
										if (Time.time - startTime < fadeTime) {
												state = TimeStopState.Start;
												go.renderer.sharedMaterial.SetColor("_Color", Color.Lerp(clearColor, targetColor,(Time.time - startTime) / fadeTime));
										} else if (Time.time - startTime < stopTime) {
												state = TimeStopState.Stop;
										} else if (Time.time - startTime < stopTime + fadeTime) {
												state = TimeStopState.End;
												go.renderer.sharedMaterial.SetColor("_Color", Color.Lerp(targetColor, clearColor,(Time.time - startTime - stopTime) / fadeTime));

										} else {
												state = TimeStopState.None;
												IsTimeStop = false;
												go.SetActive(false);
												OnEndTimeStop();
										}
								}


				if (Time.time > bossSkillEffectStartTime + bossSkillEffectTime) {
						if(  bossSkillEffect.entity != null && bossSkillEffect.entity.GameObj != null ){
								bossSkillEffect.entity.GameObj.SetActive(false);
								bossSkillEffectStartTime = float.MaxValue;
						}
				}

		}
    
		/// <summary>
		/// A call during an active pause extends it instead of restarting, re-basing startTime and
		/// stopTime so the hold ends time seconds from now without a jump in colour.
		/// </summary>
		public void TimeStop(float time){
				if (state == TimeStopState.None) {
						startTime = Time.time;
						stopTime = time ;

				} else if (state == TimeStopState.Start) {
                // During fade-in the end only moves later, never earlier.
                if( (startTime + stopTime) < (Time.time + time)){
                    stopTime = time + Time.time - startTime;  
                    }
				} else if (state == TimeStopState.Stop) {
                if(startTime + stopTime< Time.time + time ){
                    // Pretends the fade-in just finished, so the hold ends at now plus time.
                    startTime = Time.time - fadeTime;
                    stopTime = time + fadeTime; 
          }
				} else if (state == TimeStopState.End) {
						// subTime is the fade-out left; placing elapsed time at subTime inside the
						// fade-in gives the same alpha, e.g. subTime 0.05 yields 0.175 both ways.
						float subTime = fadeTime - (Time.time - startTime - stopTime);
						startTime = Time.time - subTime;
						stopTime = time  + subTime; 
				}
				go.SetActive (true);
				IsTimeStop = true;
		}

		public void DestroyResource(){
				if (go != null) {
						UnityEngine.Object.Destroy (go);
						go = null;
				}
				bossSkillEffect.Unload (false);
			Instance = null;
		}

		private void OnEndTimeStop(){
				if (LJSingleBattle.Instance != null)
				LJSingleBattle.Instance.OnEndTimeStop ();
		}
    
				private void OnLoadBossSkillEffect(){
						// Kept hidden once loaded until UseBossSkill shows it.
						bossSkillEffect.entity.GameObj.SetActive (false);

				}

				public void UseBossSkill(float time){

						bossSkillEffectStartTime = Time.time;
						bossSkillEffectTime = time;
						// If the effect has not loaded yet it is not shown, though its timer still
						// runs.
						if (bossSkillEffect.entity != null && bossSkillEffect.entity.GameObj != null) {
								bossSkillEffect.entity.GameObj.SetActive(true);
						}
		
				}
				

}
