/*
 * Passes clicks on 3D scene objects to handlers registered by camera name. On mouse release,
 * Update raycasts through each enabled registered camera. OnClick, received as NGUI's generic
 * event handler, passes on the hovered non-UI object. Cameras are looked up by object name each
 * time they are used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.CameraManager
{
	/// <summary>
	/// 3D场景相机管理: 按相机名登记点击事件, 点击时从该相机射线检测并回调被点中的物体
	/// </summary>
	public class LJCameraManager : MonoBehaviour
	{
		private const string CityCameraName = "CityMainCamera";

		public static LJCameraManager Instance { get; private set; }

		private Dictionary<string, ClickHandler> clickEvents = new Dictionary<string, ClickHandler>();

		void Awake()
		{
			Instance = this;
			// Makes this object NGUI's generic event handler, so its OnClick receives clicks from
			// the UI camera.
			UICamera.genericEventHandler = gameObject;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			if (UICamera.genericEventHandler == gameObject)
			{
				UICamera.genericEventHandler = null;
			}
		}

		/// <summary>
		/// 城市相机是否开着
		/// </summary>
		public bool isCityCamerEnable
		{
			get
			{
				Camera camera = FindCamera(CityCameraName);
				return camera != null && camera.enabled;
			}
		}

		public void Register3DUIClickEvent(string cameraName, ClickHandler handler)
		{
			ClickHandler handlers;
			clickEvents.TryGetValue(cameraName, out handlers);
			// A missing name gives null, and null plus the handler is just the handler; adding the
			// same handler twice calls it twice.
			clickEvents[cameraName] = handlers + handler;
		}

		public void UnRegister3DUIClickEvent(string cameraName, ClickHandler handler)
		{
			ClickHandler handlers;
			if (clickEvents.TryGetValue(cameraName, out handlers))
			{
				// Removing the last handler leaves a null entry, which the loops skip.
				clickEvents[cameraName] = handlers - handler;
			}
		}

		public void SetVisible(string cameraName, bool visible)
		{
			Camera camera = FindCamera(cameraName);
			if (camera != null)
			{
				camera.enabled = visible;
			}
		}

		private Camera FindCamera(string cameraName)
		{
			GameObject go = GameObject.Find(cameraName);
			return go == null ? null : go.GetComponent<Camera>();
		}

		void Update()
		{
			if (!Input.GetMouseButtonUp(0))
			{
				return;
			}
			// Loops over a copy, so handlers may register or unregister while being called.
			foreach (KeyValuePair<string, ClickHandler> pair in new List<KeyValuePair<string, ClickHandler>>(clickEvents))
			{
				Camera camera = FindCamera(pair.Key);
				if (camera == null || !camera.enabled || pair.Value == null)
				{
					continue;
				}
				RaycastHit hit;
				// Only the nearest collider hit under the mouse is passed on.
				if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
				{
					pair.Value(hit.collider.gameObject);
				}
			}
		}

		/// <summary>
		/// 界面相机(通用事件)送来的点击: 点中的是场景物体(不在界面面板下)时, 交给开着的相机登记的回调
		/// </summary>
		void OnClick()
		{
			GameObject go = UICamera.hoveredObject;
			// Objects under a UIPanel belong to the interface, not the scene, and are ignored.
			if (go == null || NGUITools.FindInParents<UIPanel>(go) != null)
			{
				return;
			}
			foreach (KeyValuePair<string, ClickHandler> pair in new List<KeyValuePair<string, ClickHandler>>(clickEvents))
			{
				Camera camera = FindCamera(pair.Key);
				if (camera != null && camera.enabled && pair.Value != null)
				{
					pair.Value(go);
				}
			}
		}
	}
}
