/*
 * Sets the attached camera's aspect to the target UITexture's width over height once each time
 * isReload is set; a 512×256 texture gives 2.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UICamerAspect : MonoBehaviour {
    public UITexture targetTexture;
    public bool isReload = false;

    void Start() {

    }

    void Update() {
        if (isReload == true) {
            if (targetTexture != null) {
                camera.aspect = (float)targetTexture.width / (float)targetTexture.height;
            }
            isReload = false;
        }
    }
}
