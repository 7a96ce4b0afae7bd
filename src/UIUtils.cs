/*
 * Static helpers for NGUI objects. They cover parenting and copying objects, converting between
 * screen, world and local coordinates, playing animations, tinting sprites and textures, and
 * parsing hex strings. They also size a background texture to cover the screen.
 * AddFullScreenCollider, CancelFullScreenCollider and AddAutoClose all work on the same child
 * named "backCollider". AddAutoClose builds on AddFullScreenCollider by attaching a
 * UIPanelCloseCtrl to that child.
 */
using UnityEngine;
/// <summary>
/// UI工具类
/// </summary>
public class UIUtils
{

		public UIUtils ()
		{
		}
	
		/// <summary>
		/// 添加复制节点
		/// </summary>
		/// <param name="go">Go.</param>
		public static GameObject CopyObject (GameObject go)
		{
				GameObject child = GameObject.Instantiate (go) as GameObject;
				NGUITools.SetActive (child, true);
		
				// The source object must have a parent, because the copy becomes its sibling.
				// AddChild resets the scale and rotation, so the next lines restore the source's
				// transform values.
				AddChild (go.transform.parent.gameObject, child);
		
				child.transform.position = go.transform.position;
				child.transform.rotation = go.transform.rotation;
				child.transform.localScale = go.transform.localScale;
		
				return child;
		}
	
	
		/// <summary>
		/// 添加子节点
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="child">Child.</param>
		public static void AddChild (GameObject parent, GameObject child)
		{
				if (parent != null && child != null) {
						AddChild (parent.transform, child.transform);
				}
		}
	
		/// <summary>
		/// Creates the UIOb.
		/// </summary>
		/// <returns>The UIOb.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="name">Name.</param>
		public static GameObject CreateChild (GameObject parent, string name)
		{
				if (parent != null) {
						// A null name falls back to "UIObj". A null parent creates nothing and
						// returns null.
						GameObject child = new GameObject (name == null ? "UIObj" : name);
						AddChild (parent.transform, child.transform);
						return child;
				}
				return null;
		}
	
		/// <summary>
		/// 添加子节点
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="child">Child.</param>
		public static void AddChild (Transform parent, Transform child)
		{
				if (parent != null && child != null) {
						child.parent = parent;
						// Reparenting keeps the world transform, so the local scale and rotation
						// are forced back to identity.
						child.localScale = Vector3.one;
						child.localRotation = Quaternion.identity;
				}
		}
	
		/// <summary>
		/// 是否在某个范围中
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="widget">Widget.</param>
		public static bool IsInArea (Vector2 pos, UIWidget widget)
		{
				// Treats the widget as centred on its local position, with edges counted as
				// inside. For example, a 100x50 widget at (0,0) accepts x from -50 to 50 and y
				// from -25 to 25. pos must be in the same parent space, and the widget's scale is
				// not considered.
				Vector2 wpos = widget.transform.localPosition;
				Vector2 size = new Vector2 (widget.width, widget.height);
			
				if (pos.x < wpos.x - size.x / 2) {
						return false;
				}
			
				if (pos.x > wpos.x + size.x / 2) {
						return false;
				}
			
				if (pos.y < wpos.y - size.y / 2) {
						return false;
				}
			
				if (pos.y > wpos.y + size.y / 2) {
						return false;
				}
			
				return true;
		}
	
		/// <summary>
		/// 获取鼠标相对与图片的位置
		/// </summary>
		/// <returns>The mouse local position.</returns>
		/// <param name="mousePos">Mouse position.</param>
		/// <param name="tran">Tran.</param>
		public static Vector2 GetMouseLocalPosition (Vector2 mousePos, Transform tran)
		{
				// Goes through UICamera.currentCamera and returns zero when that camera is
				// missing. GetTouchLocalPosition uses UICamera.mainCamera instead.
				return InverseToLocal (tran, mousePos);
		}
	
		/// <summary>
		/// 获取鼠标相对与图片的位置
		/// </summary>
		/// <returns>The touch local position.</returns>
		/// <param name="touchPos">Touch position.</param>
		/// <param name="tran">Tran.</param>
		public static Vector2 GetTouchLocalPosition (Vector2 touchPos, Transform tran)
		{
				touchPos = UICamera.mainCamera.ScreenToWorldPoint (touchPos);
				touchPos = tran.InverseTransformPoint (touchPos);
			
				return touchPos;
		}

		public static bool IsChild (Transform parent, Transform child)
		{
				if (parent == null || child == null) {
						return false;
				}

				bool isChild = false;
				// Searches depth-first and returns true for any descendant at any depth. The
				// parent itself does not count.
				foreach (Transform tran in parent) {
						if (tran.Equals (child)) {
								return true;
						}
						if (tran.childCount > 0) {
								isChild = IsChild (tran, child);
						}
						if (isChild) {
								return true;
						}
				}

				return false;
		}

		/// <summary>
		/// 转换坐标相对为屏幕坐标
		/// </summary>
		/// <returns>The location to screen.</returns>
		/// <param name="pos">Position.</param>
		public static Vector3 ConvertLocationToScreen (Transform parent, Vector3 pos, bool isLocalPos = false)
		{
				if (parent == null) {
						return Vector3.zero;
				}
				Vector3 worldPos = Vector3.zero;
				// With isLocalPos set, pos is read in parent's local space. Otherwise pos is
				// already a world point and parent is only checked for null.
				if (isLocalPos) {
						worldPos = parent.TransformPoint (pos);
				} else {
						worldPos = pos;
				}
				return UICamera.currentCamera.WorldToScreenPoint (worldPos);
		}
	
		/// <summary>
		/// 转换坐标为相对坐标
		/// </summary>
		/// <returns>The screen to location.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="pos">Position.</param>
		public static Vector3 ConvertScreenToLocal (Transform parent, Vector3 pos)
		{
				Vector3 p = UICamera.currentCamera.ScreenToWorldPoint (pos);
				p = parent.InverseTransformPoint (p);
				return p;
		}
	
		/// <summary>
		/// 设置对象颜色
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="col">Col.</param>
		public static void SetTargetColor (Transform target, Color col)
		{
				if (target != null) {
						// GetComponentsInChildren without includeInactive only finds components on
						// active objects, so widgets under inactive children keep their colour.
						UISprite[] sprites = target.GetComponentsInChildren<UISprite> ();
						foreach (UISprite sp in sprites) {
								sp.color = col;
						}
				
						UITexture[] texs = target.GetComponentsInChildren<UITexture> ();
						foreach (UITexture tex in texs) {
								tex.color = col;
						}
				}
		}
	
		/// <summary>
		/// 将转向成局部坐标
		/// </summary>
		/// <returns>The to local.</returns>
		/// <param name="tran">Tran.</param>
		/// <param name="pos">Position.</param>
		public static Vector2 InverseToLocal (Transform tran, Vector2 pos)
		{
				if (UICamera.currentCamera != null) {
						pos = UICamera.currentCamera.ScreenToWorldPoint (pos);
						pos = tran.transform.InverseTransformPoint (pos);
						return pos;
				}
		
				return Vector2.zero;
		}
	
		/// <summary>
		/// 播放动画
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="animName">Animation name.</param>
		public static void PlayAnimation (Transform tran, string animName)
		{
				if (tran != null && tran.gameObject.animation != null) {
						// The Animation component is enabled before playing. An unknown clip name
						// returns silently.
						tran.gameObject.animation.enabled = true;
						AnimationState state = tran.gameObject.animation [animName];
						if (state == null) {
								return;
						}
						tran.gameObject.animation.Play (animName);
				}
		}
	
		/// <summary>
		/// 播放动画
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="animName">Animation name.</param>
		public static void PlayAnimationMode (Transform tran, string animName, WrapMode mode)
		{
				if (tran != null && tran.gameObject.animation != null) {
						tran.gameObject.animation.enabled = true;
						AnimationState state = tran.gameObject.animation [animName];
						if (state == null) {
								return;
						}
						// The wrap mode is stored on the clip's state, so it persists for later
						// plays of the same clip.
						state.wrapMode = mode;
						tran.gameObject.animation.Play (animName);
				}
		}
	
		/// <summary>
		/// 动画排列
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="animName">Animation name.</param>
		public static void PlayAnimationQueued (Transform tran, string animName)
		{
				if (tran != null) {
						AnimationState state = tran.gameObject.animation [animName];
						if (state == null) {
								return;
						}
						// PlayQueued starts the clip after the animations currently playing
						// finish, rather than interrupting them.
						tran.gameObject.animation.PlayQueued (animName);
				}
		}
	
		/// <summary>
		/// 停止播放指定动画
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="animName">Animation name.</param>
		public static void StopAnimation (Transform tran, string animName)
		{
				if (tran != null) {
						tran.gameObject.animation.Stop (animName);
				}
		}
	
		/// <summary>
		/// 直接重置
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="delay">If set to <c>true</c> delay.</param>
		public static void LayoutChild (Transform tran, bool delay = false)
		{
				UITable table = tran.GetComponent<UITable> ();
				if (table == null) {
						// A UITable is added if none exists. With delay set, the reposition is
						// deferred; otherwise repositionNow is flagged.
						table = tran.gameObject.AddComponent<UITable> ();
				}
				if (delay) {
						table.DelayReposition ();
				} else {
						table.repositionNow = true;
				}
		}
	
		public static void ClearTranformCollider (Transform tran, bool flag = false)
		{
				Collider[] cols = tran.GetComponentsInChildren<Collider> ();
				for (int i=0; i<cols.Length; i++) {
						// With the default flag of false, this disables every collider found below
						// tran. Passing true re-enables them.
						cols [i].enabled = flag;
				}
		}
	
		/// <summary>
		/// 转换16进制字符串为整数
		/// </summary>
		/// <returns>The string to int.</returns>
		/// <param name="hexStr">Hex STR.</param>
		public static int HexStringToInt (string hexStr)
		{
				int num = 0;
		
				int mult = 1;

				hexStr = hexStr.ToUpper ();
				char[] chars = hexStr.ToCharArray (0, hexStr.Length);

				// Reads digits from right to left, multiplying the place value by 16 each step.
				// For example, "1a" becomes "1A", giving 10*1 + 1*16 = 26. Any other character,
				// such as a prefix or a space, returns -1, and an empty string returns 0.
				for (int i=hexStr.Length-1; i >= 0; i--) {
						int k = 0;
						if (chars [i] >= '0' && chars [i] <= '9') {
								k = (chars [i] - '0');
						} else if (chars [i] >= 'A' && chars [i] <= 'F') {
								k = (chars [i] - 'A' + 10);
						} else {
								return -1;
						}

						num += k * mult;

						mult *= 16;
				}

				return num;
		}
	
		/// <summary>
		/// 设置对象是否激活
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="state">If set to <c>true</c> state.</param>
		public static void SetActive (GameObject go, bool state)
		{
				if (go == null)
						return;
		
				// NGUITools.SetActive is called only when the requested state differs from
				// activeSelf.
				if (state) {
						if (!go.activeSelf) {
								NGUITools.SetActive (go, state);
						}
				} else if (go.activeSelf) {
						NGUITools.SetActive (go, state);
				}
		}
	

		/// <summary>
		/// 分割字符
		/// </summary>
		/// <returns>The str.</returns>
		/// <param name="str">String.</param>
		/// <param name="ch">Ch.</param>
		/// <param name="index">Index.</param>
		public static string SpliteStr (string str, char ch, int index)
		{
				string[] ss = str.Split (ch);
				// An out-of-range index returns null. For example, ("a,b,c", ',', 1) gives "b" and
				// index 3 gives null.
				if (index >= 0 && index < ss.Length) {
						return ss [index];
				}
			
				return null;
		}
	
		public static string[] SpliteStr (string str, char ch)
		{
				return str.Split (ch);
		}
	
		public static Transform AddFullScreenCollider (Transform tran)
		{
				string name = "backCollider";


				// Reuses an existing "backCollider" child, so repeated calls do not stack
				// colliders.
				Transform t = tran.Find (name);

				if (t == null) {
						t = CreateChild (tran.gameObject, name).transform;

						// The child is put on the parent's layer, so the same UI camera that
						// handles the parent also sees the collider.
						NGUITools.SetLayer (t.gameObject, tran.gameObject.layer);
				
						UIAnchor anchor = t.gameObject.AddComponent<UIAnchor> ();
						UIWidget widget = t.gameObject.AddComponent<UIWidget> ();
						widget.depth = -10;
						anchor.uiCamera = UICamera.currentCamera;
						anchor.side = UIAnchor.Side.Center;
						// The widget sits at depth -10, and the anchor keeps it centred on the
						// current UI camera. runOnlyOnce is false, so the anchor keeps updating
						// rather than running once.
						anchor.runOnlyOnce = false;
				}
			
				BoxCollider bc = t.gameObject.collider as BoxCollider;
				if (bc == null) {
						bc = t.gameObject.AddComponent<BoxCollider> ();
						bc.isTrigger = true;
				}
				bc.enabled = true;
				bc.center = Vector3.zero;
				// The trigger box is 5000 by 5000 units around the centre. It is re-enabled on
				// every call, which undoes CancelFullScreenCollider.
				bc.size = new Vector2 (5000, 5000);
		
				return t;
		}

		public static void CancelFullScreenCollider (Transform tran)
		{
				string name = "backCollider";
				
				
				Transform t = tran.Find (name);
				
				if (t != null) {		
						BoxCollider bc = t.gameObject.collider as BoxCollider;
						if (bc != null) {		
								// Only the collider is disabled. The child stays in place, so a
								// later AddFullScreenCollider reuses it.
								bc.enabled = false;
						}
				}
		}

		public static UIPanelCloseCtrl AddAutoClose (Vector2 size, Transform tran, UIWidgetContainer.MessageListener handler)
		{
				Transform colTran = AddFullScreenCollider (tran);
				UIPanelCloseCtrl pPanel = colTran.gameObject.GetComponent<UIPanelCloseCtrl> ();
				if (pPanel == null) {
						pPanel = colTran.gameObject.AddComponent<UIPanelCloseCtrl> ();
		
						// A UIWidget is added only when the controller is first attached and the
						// reused child has none.
						if (colTran.gameObject.GetComponent<UIWidget> () == null) {
								colTran.gameObject.AddComponent<UIWidget> ();
						}
				}
		
				// The size, the tran and the handler are passed to the controller on every call,
				// even when it already existed.
				pPanel.SetBoundsTran (size, tran, handler);
		
				pPanel.enabled = true;

				return pPanel;
		}
	
		/// <summary>
		/// Sets the button grey.
		/// </summary>
		/// <param name="tran">Tran.</param>
		/// <param name="isGrey">If set to <c>true</c> is grey.</param>
		public static void SetWidgetGrey (Transform tran, bool isGrey)
		{
				Color col;
				if (isGrey) {
						// Grey here means black at alpha 0.01, which makes widgets almost
						// invisible. The other branch sets opaque white. Either way, any earlier
						// tint on every active sprite and texture below tran is replaced.
						col = new Color (0, 0, 0, 0.01f);
				} else {
						col = new Color (1, 1, 1, 1);
				}
		
				UISprite[] sprites = tran.GetComponentsInChildren<UISprite> ();
				if (sprites != null) {
						for (int i=0; i<sprites.Length; i++) {
								sprites [i].color = col;
						}
				}
		
				UITexture[] texs = tran.GetComponentsInChildren<UITexture> ();
				if (texs != null) {
						for (int i=0; i<texs.Length; i++) {
								texs [i].color = col;
						}
				}
		}
	

		/// <summary>
		/// RGB编码字符串
		/// </summary>
		/// <returns>The encode color string.</returns>
		/// <param name="rgbStr">RGB string.</param>
		/// <param name="str">String.</param>
		public static string MakeEncodeColorString (string rgbStr, string str)
		{
				// Wraps text in NGUI colour markup. For example, ("FF0000", "Hi") gives
				// "[FF0000]Hi[-]".
				string s = string.Format ("[{0}]{1}[-]", rgbStr, str);
				return s;
		}
	

		/// <summary>
		/// Makes the full back image.
		/// </summary>
		/// <param name="backImage">Back image.</param>
		public static void MakeFullBackImage (UITexture backImage)
		{
				float imageWidth = backImage.width;
		
				float imageHeight = backImage.height;
		
				float stanterWidthHeightRatio = UICameraAdjustor.StanderWidth / UICameraAdjustor.StanderHeith;
		
				float curWidthHeightRatio = (float)Screen.width / (float)Screen.height;
		
				float ratio = 1;
		
				float pixelToUnits = 1;
		
				float temp = (float)1;
		
				// Despite its name, this holds the visible width in standard units: the standard
				// height times the screen aspect ratio.
				float viewHeight = UICameraAdjustor.StanderHeith * curWidthHeightRatio;
		
				if (curWidthHeightRatio < stanterWidthHeightRatio) {
						// When the screen is narrower than the standard aspect, both the visible
						// width and the visible height are scaled up by the same ratio.
						ratio = (float)stanterWidthHeightRatio / curWidthHeightRatio;
				} 
		
				viewHeight = viewHeight * ratio;
		
				temp = (float)viewHeight / imageWidth;
		
				pixelToUnits = (float)UICameraAdjustor.StanderHeith * ratio / (float)imageHeight;
		
				// The larger of the width fit and the height fit is used, so the image covers both
				// dimensions, with 15 extra pixels to avoid gaps. For example, with a standard
				// aspect of 1.5, a screen aspect of 2.0 and a standard height of 640, a 1024x768
				// image gives a ratio of 1, temp = 1280/1024 = 1.25 and pixelToUnits = 640/768 ≈
				// 0.83. The image becomes 1295x975.
				if (temp > pixelToUnits) {
						backImage.width = (int)(imageWidth * temp) + 15;
						backImage.height = (int)(imageHeight * temp) + 15;
				} else {
						backImage.width = (int)(imageWidth * pixelToUnits) + 15;
						backImage.height = (int)(imageHeight * pixelToUnits) + 15;
				}
		
		}
}
