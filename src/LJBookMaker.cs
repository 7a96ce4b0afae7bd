/*
 * Plays a page-flip effect with 3D page and cover objects shown over the UI. Start caches child
 * objects, cameras and materials, sizes the capture rectangles and the book from marker objects,
 * then hides the book. CaptureOldTex and CaptureNewTex fill two texture pairs from the screen, and
 * the flip in Update shows both pairs. The new-capture callback sets a prepare state, Update turns
 * it into a running animation, and when the animation stops OnAnimOver hides the book and calls
 * the stored callback.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;

public class LJBookMaker : MonoBehaviour
{
    public delegate void OnProcessOk();

    const string LeftAnimName = "Take 002";
    const string RightAnimName = "Take 001";

    /// <summary>
    /// Set in Awake to the last instance awakened; nothing here clears it.
    /// </summary>
    static public LJBookMaker Instance = null;

    GameObject _pageObj;
    GameObject _coverObj;

    GameObject _topMark;
    GameObject _downMark;

    Camera _cameraUI;
    Camera _cameraPage;

    LJBookCapture _capture;

    Material _material1;
    Material _material2;

    Material _matLeftCover;
    Material _matRightCoever;

    Animation _anim;

    Texture2D _leftOldTex;
    Texture2D _rightOldTex;

    Texture2D _leftNewTex;
    Texture2D _rightNewTex;

    /// <summary>
    /// A Prepare state is set from the capture callback and consumed by the next Update, which
    /// starts the animation and moves to the matching Doing state; Doing lasts until the animation
    /// stops.
    /// </summary>
    enum BooKState
    {
        Idle,
		LeftAnimPrepare,
		LeftAnimDoing,
		RightAnimPrepare,
		RightAnimDoing,
    }

    BooKState _bookState;

    Rect _rightRect;
    Rect _leftRect;

    /// <summary>
    /// Holds only the most recent CaptureNewTex callback, because that method assigns it rather
    /// than adding to it.
    /// </summary>
    event OnProcessOk _onAnimOver;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _pageObj = FindChild("Page", transform, false).gameObject;
		_coverObj = FindChild("Cover", transform, false).gameObject;

        _topMark = FindChild("TopMark", transform, false).gameObject;
        _downMark = FindChild("DownMark", transform, false).gameObject;

        // The UI camera is looked up from the scene root and the others under this object; the
        // marker screen positions below are measured with these cameras.
        _cameraUI = FindChild("UICamera", transform.root, false).GetComponent<Camera>();
        _cameraPage = FindChild("PageCamera", transform, false).GetComponent<Camera>();
        _capture = FindChild("CaptureCamera", transform, false).GetComponent<LJBookCapture>();

        // set material
        Renderer bookRender = FindChild("Book01_Shuye", transform, false).GetComponent<Renderer>();
        Renderer leftRender = FindChild("LeftCover", transform, false).GetComponent<Renderer>();
        Renderer rightRender = FindChild("RightCover", transform, false).GetComponent<Renderer>();

        _material1 = bookRender.materials[0];
        _material2 = bookRender.materials[1];

        _matLeftCover = leftRender.materials[0];
        _matRightCoever = rightRender.materials[0];

        _anim = _pageObj.GetComponent<Animation>();

        // layer
        NGUITools.SetLayer(_pageObj, 14);
		NGUITools.SetLayer(_coverObj, 14);

        // Height in page-camera pixels between the two marks. SetCaptureMark divides the UI
        // capture height by it to scale the book, so it must be computed before the SetCaptureMark
        // call below.
        Vector3 top2D = _cameraPage.WorldToScreenPoint(_topMark.transform.position);
        Vector3 down2D = _cameraPage.WorldToScreenPoint(_downMark.transform.position);
        _matchHeight = (int)(top2D.y - down2D.y);

        Transform markParent = FindChild("BookMark", transform.root, false);
        SetCaptureMark(markParent);

        // The book stays hidden until a capture callback activates the cover or the page.
        _pageObj.SetActive(false);
		_coverObj.SetActive(false);
    }

    bool _isSetMark = false;
    int _matchHeight;

    void Update()
    {
        // Nothing runs before the capture rectangles and textures exist.
        if (!_isSetMark) return;

        if (_bookState == BooKState.Idle) return;

        // Left flip: the page materials show the new right and old left captures, and the covers
        // show the new left and old right; the right flip below uses the opposite pairing.
        if (_bookState == BooKState.LeftAnimPrepare)
        {
            _bookState = BooKState.LeftAnimDoing;

            _anim.Play(LeftAnimName);
            _material1.SetTexture("_MainTex", _rightNewTex);
            _material2.SetTexture("_MainTex", _leftOldTex);

            _matLeftCover.SetTexture("_MainTex", _leftNewTex);
            _matRightCoever.SetTexture("_MainTex", _rightOldTex);
        }

        if (_bookState == BooKState.RightAnimPrepare)
        {
            _bookState = BooKState.RightAnimDoing;
            _anim.Play(RightAnimName);

            _material1.SetTexture("_MainTex", _rightOldTex);
            _material2.SetTexture("_MainTex", _leftNewTex);

            _matLeftCover.SetTexture("_MainTex", _leftOldTex);
            _matRightCoever.SetTexture("_MainTex", _rightNewTex);
        }

        // The flip ends once Animation.isPlaying turns false after the clip; both Doing states
        // finish the same way.
        if (_bookState == BooKState.LeftAnimDoing
            && !_anim.isPlaying)
        {
            OnAnimOver();
        }

        if (_bookState == BooKState.RightAnimDoing
            && !_anim.isPlaying)
        {
            OnAnimOver();
        }        
    }

    /// <summary>
    /// Measures the left and right capture rectangles in UI-camera screen pixels from marker pairs
    /// under markParent, creates old and new textures of matching size, and rescales the cover and
    /// page to the captured height. The flag lets only the first call take effect.
    /// </summary>
    public void SetCaptureMark(Transform markParent)
    {
        if (_isSetMark) return;
        _isSetMark = true;

        // 左翻
        Transform leftTopMark = LJUIUtils.Instance.FindChild("LeftTopMark", markParent, false);
        Transform leftDownMark = LJUIUtils.Instance.FindChild("LeftDownMark", markParent, false);

        Vector3 leftTop2D = _cameraUI.WorldToScreenPoint(leftTopMark.position);
        Vector3 leftDown2D = _cameraUI.WorldToScreenPoint(leftDownMark.position);

        // Down is the lower-left corner and Top the upper-right: down (100,50) and top (400,450)
        // give Rect(100,50,300,400) and 300x400 textures, with any fractions dropped in the
        // texture size.
        float leftWidth = leftTop2D.x - leftDown2D.x;
        float leftHeight = leftTop2D.y - leftDown2D.y;

        float leftX = leftDown2D.x;
        float leftY = leftDown2D.y;

        _leftRect = new Rect(
            leftX, leftY, leftWidth, leftHeight);

        _leftOldTex = new Texture2D((int)leftWidth, (int)leftHeight, TextureFormat.ARGB32, false);
        _leftNewTex = new Texture2D((int)leftWidth, (int)leftHeight, TextureFormat.ARGB32, false);

        // 校正页面及封皮缩放
        float scale = leftHeight / _matchHeight;

        Vector3 coverScale = _coverObj.transform.localScale;
        Vector3 pageScale = _pageObj.transform.localScale;

        _coverObj.transform.localScale = new Vector3(coverScale.x * scale, coverScale.y * scale, coverScale.z *scale);
        _pageObj.transform.localScale = new Vector3(pageScale.x * scale, pageScale.y * scale, pageScale.z * scale);

        // 右翻
        Transform rightTopMark = LJUIUtils.Instance.FindChild("RightTopMark", markParent, false);
        Transform rightDownMark = LJUIUtils.Instance.FindChild("RightDownMark", markParent, false);

        Vector3 rightTop2D = _cameraUI.WorldToScreenPoint(rightTopMark.position);
        Vector3 rightDown2D = _cameraUI.WorldToScreenPoint(rightDownMark.position);

        float rightWidth = rightTop2D.x - rightDown2D.x;
        float rightHeight = rightTop2D.y - rightDown2D.y;

        float rightX = rightDown2D.x;
        float rightY = rightDown2D.y;

        _rightRect = new Rect(
            rightX, rightY, rightWidth, rightHeight);

        _rightOldTex = new Texture2D((int)rightWidth, (int)rightHeight, TextureFormat.ARGB32, false);
        _rightNewTex = new Texture2D((int)rightWidth, (int)rightHeight, TextureFormat.ARGB32, false);
    }

    /// <summary>
    /// Queues a capture of the current screen into the old textures. Once the pixels are read, the
    /// cover is shown with them and the caller's callback runs.
    /// </summary>
    public void CaptureOldTex(OnProcessOk onCaptureOk)
    {
        _capture.Capture(_leftRect, _leftOldTex, _rightRect, _rightOldTex, () =>
           {
               _coverObj.SetActive(true);
               _matLeftCover.SetTexture("_MainTex", _leftOldTex);
               _matRightCoever.SetTexture("_MainTex", _rightOldTex);

               if (onCaptureOk != null) onCaptureOk();
           });
    }

    /// <summary>
    /// Queues a capture into the new textures and stores onAnimOver for OnAnimOver. The callback
    /// only picks the flip direction and activates the page; Update applies the textures and starts
    /// the animation on a later frame.
    /// </summary>
    public void CaptureNewTex(OnProcessOk onCaptureOk, OnProcessOk onAnimOver, bool isLeftAnim)
    {
        _onAnimOver = onAnimOver;

        _capture.Capture(_leftRect, _leftNewTex, _rightRect, _rightNewTex, () =>
        {
            if (isLeftAnim)
                _bookState = BooKState.LeftAnimPrepare;
            else
                _bookState = BooKState.RightAnimPrepare;

            _pageObj.SetActive(true);
            if (onCaptureOk != null) onCaptureOk();
        });
    }

    /// <summary>
    /// Resets to Idle before calling back, so a new flip set up inside the callback is not
    /// overwritten here.
    /// </summary>
    void OnAnimOver()
    {
        _bookState = BooKState.Idle;

        _pageObj.SetActive(false);
        _coverObj.SetActive(false);

        if (_onAnimOver != null) _onAnimOver();
    }

    /// <summary>
    /// Depth-first search by exact name that also tests root itself. With active true, root must be
    /// activeSelf, and children inactive in the hierarchy are skipped together with their subtrees.
    /// Each child's name is tested before searching inside it, the first match wins, and null means
    /// no match. Start dereferences every result, so those names must exist.
    /// </summary>
    Transform FindChild(string name, Transform root, bool active = false)
    {
        if (root != null)
        {
            if (root.name.CompareTo(name) == 0)
            {
                if (active && !root.gameObject.activeSelf)
                    return null;
                else
                    return root;
            }

            foreach (Transform chav in root.transform)
            {
                if (active && chav != null && !chav.gameObject.activeInHierarchy)
                    continue;

                if (chav != null && chav.name.CompareTo(name) == 0)
                    return chav;

                Transform child = null;
                if (chav != null && chav.childCount != 0)
                {
                    child = FindChild(name, chav, active);
                }

                if (child != null)
                    return child;
            }
        }

        return null;
    }
}
