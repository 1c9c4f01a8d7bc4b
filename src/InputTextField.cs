/*
 * Draws an IMGUI text field over the screen area covered by this object's BoxCollider2D. Start
 * caches the collider and builds a font style sized to the screen. Each OnGUI call works out the
 * collider's corners in world space, converts them to GUI coordinates and draws the field there.
 * It draws nothing while another collider lies in front. The edited text is kept in _text, which
 * GetText and SetText expose.
 */
using UnityEngine;

public class InputTextField : MonoBehaviour {
    /// <summary>
    /// Cached in Start; every position helper reads it, so the object must carry a BoxCollider2D.
    /// </summary>
    private BoxCollider2D _collider;
    private GuiScaler _scaler;
    [SerializeField]
    private string _text;

    public void SetMaxLengh(int max)
    {
       // A value of zero or less, including the default -1, means no length limit in OnGUI.
       _max_len = max;
    }

    public string GetText()
    {
        return _text;
    }
    public void SetText(string text)
    {
        _text = text;
    }
    private GUIStyle _font_style;
    [SerializeField]
    private int _font_size = 32;
    [SerializeField]
    private Color _font_color = Color.white;
    [SerializeField]
    private TextAnchor _font_alignment = TextAnchor.UpperCenter;
    [SerializeField]
    private int _max_len = -1;
    // Use this for initialization
    void Start () {
        _collider = this.gameObject.GetComponent<BoxCollider2D>();
        _scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        GUIStyle font = new GUIStyle();
        // Example: at a scale rate of 1.5, the default 32 becomes 48.
        font.fontSize    = (int)(_font_size * _scaler.GetScaleRate());
        font.normal.textColor = _font_color;
        font.alignment = _font_alignment;
        font.font = Resources.Load("FOT-NEWRODINPRON-DB") as Font;
        _font_style = font;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    private Vector2 GetLeftTopWorldPos()
    {
        Vector2 pos = (Vector2)_collider.transform.position;
        Vector2 ret = pos;
        // Uses the collider's unscaled size. Example: position (2,1), size (1,0.5) and no offset
        // give a top-left of (1.5,1.25).
        ret.x -= _collider.size.x * 0.5f;
        ret.y += _collider.size.y * 0.5f;
        ret += _collider.offset;

        return ret;
    }
    private Vector2 GetRightBottomWorldPos()
    {
        Vector2 ret = GetLeftTopWorldPos();
        // Continuing the example, the bottom-right is (2.5,0.75).
        ret.x += _collider.size.x;
        ret.y -= _collider.size.y;

        return ret;
    }

    private Vector2 GetScreenColliderPos(Camera cam)
    {
        Vector2 pos = (Vector2)_collider.transform.position;
        pos += _collider.offset;

        return (Vector2)cam.WorldToScreenPoint((Vector3)pos);
    }

    private Vector2 GetScreenColliderSize(Camera cam)
    {
        Vector2 size = _collider.size;
        size.x *= _collider.transform.lossyScale.x;
        size.y *= _collider.transform.lossyScale.y;
        return (Vector2)cam.WorldToScreenPoint((Vector3)size);
    }


    /// <summary>
    /// Box-casts the collider's area once per camera, filtered by that camera's culling mask. It
    /// returns true as soon as any other collider's screen depth is smaller than this collider's,
    /// meaning it lies nearer the camera.
    /// </summary>
    private bool IsNearHitCollider()
    {
        Camera[] cameras = Camera.allCameras;
        for (int i = 0; i < cameras.Length; i++)
        {
            Camera cam = cameras[i];
            Vector3 pos = GetScreenColliderPos(Camera.main);
            Vector2 size = GetScreenColliderSize(Camera.main);
            pos = cam.ScreenToWorldPoint(pos);
            Vector3 srccol_pos = Camera.main.WorldToScreenPoint(_collider.transform.position);
            size = Camera.main.ScreenToWorldPoint(size);
            bool hit = false;

            var hits = Physics2D.BoxCastAll(pos, size, 0.0f, Vector2.zero, 0.0f, cam.cullingMask);
            foreach (var h in hits)
            {
                // The cast always finds this collider itself, so it is skipped.
                if (h.collider == _collider)
                {
                    continue;
                }

                Vector3 dstcol_pos = Camera.main.WorldToScreenPoint(h.transform.position);

                if (dstcol_pos.z < srccol_pos.z)
                {
                    hit = true;
                }
            }
            if (hit)
            {
                return true;
            }
        }
        return false;
    }
    private bool IsSelfTopHitCollider_old()
    {
        Camera[] cameras = Camera.allCameras;
        for (int i = cameras.Length - 1; i >= 0; i--)
        {
            Camera cam = cameras[i];
            Vector3 pos = GetScreenColliderPos(Camera.main);
            Vector2 size = GetScreenColliderSize(Camera.main);
            pos = cam.ScreenToWorldPoint(pos);
            Vector3 srccol_pos = cam.ScreenToWorldPoint(_collider.transform.position);
            size = Camera.main.ScreenToWorldPoint(size);

            var hit = Physics2D.BoxCast(pos, size, 0.0f, Vector2.zero, 0.0f, cam.cullingMask, _collider.transform.position.z);
            if (hit.collider != null)
            {
                if (hit.collider == _collider)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
 
        }
        return false;
    }

    void test2()
    {
        Camera[] cameras = Camera.allCameras;
        for (int i = cameras.Length - 1; i >= 0; i--)
        {
            Camera cam = cameras[i];
            Vector2 pos = (Vector2)cam.ScreenToWorldPoint(Input.mousePosition);
            var hit = Physics2D.Raycast(pos, Vector2.zero, 0.0f, cam.cullingMask);
            if (hit.collider != null)
            {
                Debug.Log("mouse:  " + cam + " : " + hit.collider + " : " + pos);
                return;
            }
        }
        Debug.Log("mousse:null");
    }
    private void OnGUI()
    {

        _scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        Camera cam = Camera.main;
        Vector2 left_top = GetLeftTopWorldPos(); ;
        Vector2 right_bottom = GetRightBottomWorldPos();
        if (IsNearHitCollider())
        {
            // Nothing is drawn this frame, which hides the field while it is covered.
            return;
        }

        left_top = RectTransformUtility.WorldToScreenPoint(cam, left_top);
        right_bottom = RectTransformUtility.WorldToScreenPoint(cam, right_bottom);
        // World-to-screen results put the origin at the bottom-left, but GUI coordinates put it at
        // the top-left, so y is flipped.
        left_top.y = Screen.height - left_top.y;
        right_bottom.y = Screen.height - right_bottom.y;

        Vector2 rate = new Vector2(Screen.width / 1138.0f, Screen.height / 640.0f);
        Vector2 size = right_bottom - left_top;
        Rect rect = new Rect(left_top.x, left_top.y, size.x, size.y);

        if (_max_len > 0)
        {
            // Assigned back every frame; this is how keystrokes persist between IMGUI calls.
            _text = ObretiaGUIText.TextField(rect, _text, _max_len, _font_style);
        }
        else
        {
            _text = ObretiaGUIText.TextField(rect, _text, _font_style);
        }
    }
}
