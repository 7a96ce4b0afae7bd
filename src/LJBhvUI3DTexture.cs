/*
 * Binds a child camera to a render texture shown on two UITexture objects found by name, so one
 * render appears in both. ExecuteInEditMode lets Awake and Update also run in the editor. Setting
 * isReload makes the next Update call Initial again and then clear the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LJBhvUI3DTexture:MonoBehaviour {

	private const string leftTextureName 		= "3DTextureRight";
	private const string rightTextureName 		= "3DTextureLeft";
	
	private Camera 			cam;
	private RenderTexture 	texture;
	private UITexture 		leftTexture;
	private UITexture 		rightTexture;
	
	public bool isReload = false;
	
	void Awake() {
		cam = GetComponentInChildren<Camera>();
		Initial();
	}
	
	void Initial() {
		if (leftTexture == null)
			leftTexture 	= GameObject.Find(leftTextureName).GetComponent<UITexture>();
		
		if (rightTexture == null)
			rightTexture 	= GameObject.Find(rightTextureName).GetComponent<UITexture>();
		
		// The render texture takes its size from leftTexture with a 16-bit depth buffer, and each
		// call to Initial creates a new one.
		if (leftTexture != null)
			texture = new RenderTexture(leftTexture.width, leftTexture.height, 16, RenderTextureFormat.ARGB32);
		
		if (texture == null || leftTexture == null || rightTexture == null ) {
			return;
		}

		// The camera, leftTexture and rightTexture all share this one texture object.
		cam.targetTexture = texture;
		leftTexture.mainTexture = texture;
		rightTexture.mainTexture = texture;
		cam.ResetAspect();
	}
	
	void Reload() {
		Initial();
		isReload = false;
	}
	
	void Update() {
		if (isReload) {
			Reload();
		}
	}
}
