/*
 * Queues requests to copy two screen rectangles into two textures and serves them from this
 * camera's post-render step, so the pixels read are the ones just rendered. Capture only enqueues.
 * OnPostRender handles the first queued request, calls its callback and then removes it, so one
 * request is served per rendered frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LJBookCapture : MonoBehaviour
{
    public class LJCaptureParam
    {
        public Rect LeftRect;
        public Texture2D LeftTex;

        public Rect RightRect;
        public Texture2D RightTex;

        public LJBookMaker.OnProcessOk OnCapture;
    }

    List<LJCaptureParam> _allCapture = new List<LJCaptureParam>();

    public void Capture(Rect leftRect, Texture2D leftTex, 
                Rect rightRect, Texture2D rightTex, 
                LJBookMaker.OnProcessOk onCapture)
    {
        LJCaptureParam param = new LJCaptureParam();
        param.LeftRect = leftRect;
        param.LeftTex = leftTex;
        param.RightRect = rightRect;
        param.RightTex = rightTex;
        param.OnCapture = onCapture;

        _allCapture.Add(param);
    }

    void OnPostRender()
    {
        if (_allCapture.Count == 0) return;

        for (int i = 0; i < _allCapture.Count; ++ i )
        {
            LJCaptureParam param = _allCapture[i];

            param.LeftTex.ReadPixels(param.LeftRect, 0, 0);
            param.LeftTex.Apply();

            param.RightTex.ReadPixels(param.RightRect, 0, 0);
            param.RightTex.Apply();
 
            param.OnCapture();

            // Removal comes after the callback, so a request queued inside the callback lands
            // behind this one and waits for a later frame.
            _allCapture.RemoveAt(0);

            break;
        }
    }
}
