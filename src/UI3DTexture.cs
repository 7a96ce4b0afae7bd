/*
 * Renders a child camera into a RenderTexture sized from the attached UITexture and shows it on
 * that UITexture, so 3D models parented under the camera's BindPoint appear inside the UI. Setting
 * isReload makes the next Update rebuild the texture, for example after a resize.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UITexture))]
public class UI3DTexture : MonoBehaviour {
    private Camera cam;
    private RenderTexture texture;
    private UITexture nguiTexture;
    private Transform bindPointTran;    //3D模型的绑定点
    public bool isReload = false;

    void Awake() {
        bindPointTran = transform.Find("Camera/BindPoint");
        cam = GetComponentInChildren<Camera>();
        Initial();
    }

    //初始化
    void Initial() {
        if (nguiTexture == null) {
            nguiTexture = GetComponent<UITexture>();
        }

        if (nguiTexture != null) {
            texture = new RenderTexture(nguiTexture.width, nguiTexture.height, 16, RenderTextureFormat.ARGB32);
        }

        if (cam == null || nguiTexture == null) return;
        cam.targetTexture = texture;
        nguiTexture.mainTexture = texture;
        cam.ResetAspect();
    }

    void Reload() {
        Initial();
        // Cleared after rebuilding so the texture is recreated once per request, not every frame.
        isReload = false;
    }

    //绑定模型
    public void BindModel(Transform model) {
        if (bindPointTran != null && model != null) {
            model.parent = bindPointTran;
        }
    }

    void Update() {
        if (isReload == true) {
            Reload();
        }
    }
}
