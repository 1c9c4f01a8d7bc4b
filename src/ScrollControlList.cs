/*
 * Lays out list items in a grid under a parent object and scrolls them by moving that parent's
 * local position, measured relative to a stored default position. Items come either as
 * GameObjects, added with AddNum or collected from the parent's direct children by GetObjectList,
 * or as data objects, added with AddNumObject or SetBaseObjectList and shown through a reused pool
 * of ScrollControlListObject views. GetScrollLimit gives the largest scroll offset, GetRate maps
 * an offset to a 0–1 rate for the scroll bar, and callers step UpdatePosSlide or UpdatePosFocus
 * once per frame until they return false. Each Update rebuilds the GameObject list if it was
 * dropped, and with base objects on, reassigns pool views when the scrolled row changes or after
 * SetPosY or SetPosY_fromRate set the force flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most methods read _obj_parent, and slide, focus, position-setting and height methods also call
/// into _camera, so both references must be assigned before those are used.
/// </summary>
public class ScrollControlList : MonoBehaviour
{
    /// <summary>
    /// スクロールの方向
    /// </summary>
    public enum DIRECTION
    {
        /// <summary>
        /// With NONE, UpdatePosSlide and UpdatePosFocus change no axis, write the same position
        /// back and keep returning true.
        /// </summary>
        NONE,
        VERTICAL,
        HORIZONTAL,
    };

    /// <summary>
    /// 余白
    /// </summary>
    [System.Serializable]
    public struct Margin
    {
        /// <summary>
        /// UpdateObject passes these to Common.IsOutOfScreen in up, down, left, right order.
        /// </summary>
        public float _up;
        public float _down;
        public float _left;
        public float _right;
    };

    /// <summary>
    /// Only stored and returned by SetFocusFlg and GetFocusFlg here.
    /// </summary>
    private bool _focus_flg = false;                          // フォーカスしているか
    [SerializeField]
    private ScrollControlListCamera _camera;                  // コントロールカメラ
    /// <summary>
    /// Origin of the scroll offset; UpdatePosSlide, UpdatePosFocus, SetPosY_fromRate and GetRate
    /// subtract it from the parent position. The ResetDefaultPos methods take it from this
    /// component's own transform, not from the parent that scrolls.
    /// </summary>
    private Vector3 _default_pos = Vector3.zero;              // 初期位置
    [SerializeField]
    private int _num = 0;                                     // 個数
    /// <summary>
    /// Null means not yet built; GetObjectList then fills it from the parent's direct children.
    /// </summary>
    private List<GameObject> _obj_list;                       // オブジェクトが入ったリスト
    /// <summary>
    /// Data items shown by the pool; the index stored on each pool view is a position in this list.
    /// </summary>
    private List<object> _object_list;                        // オブジェクトでインスタンスされたリスト
    private List<Renderer> _renderer_list;                    // レンダーが入ったリスト
    /// <summary>
    /// Becomes true once any added item gives its own x or y spacing, which switches GetListPos and
    /// GetScrollLimit to summing _interval_list; SetNum and ClearObjectList turn it off again.
    /// </summary>
    private bool _interval_flg = false;                       // 間隔フラグ
    /// <summary>
    /// One spacing per added item, in add order, shared by AddNum and AddNumObject; an item with no
    /// override gets a copy of _interval.
    /// </summary>
    private List<Vector2> _interval_list = new List<Vector2>();       // 間隔
    [SerializeField]
    private Vector2 _interval = Vector2.zero;                   // 全体的な間隔
    [SerializeField]
    private int _cols = 1;                                      // 横に並べる数
    [SerializeField]
    private int _rows = 1;                                      // 縦に並べる数
    [SerializeField]
    private ScrollControlListBar _bar;                        // スクロールバー
    [SerializeField]
    private GameObject _obj_parent;                           // 親オブジェクト
    [SerializeField]
    private DIRECTION _direction = DIRECTION.VERTICAL;        // スクロールの方向
    [SerializeField]
    private bool _scroll_limit_flg = false;                   // スクロールの制限を強制するフラグ
    [SerializeField]
    private Vector2 _scroll_limit = Vector2.zero;             // スクロールの制限
    [SerializeField]
    private Vector2 _scroll_limit_offset = Vector2.zero;      // スクロールの制限オフセット
    /// <summary>
    /// Added to the limit in every GetScrollLimit branch, including the case where the default
    /// branch drops _scroll_limit_offset.
    /// </summary>
    private Vector2 _scroll_limit_offset_value = Vector2.zero;// スクロールの制限オフセット値
    /// <summary>
    /// Stored by SetParentOffset, which also moves the parent to it.
    /// </summary>
    private Vector3 _parent_offset = Vector3.zero;            // 親のオフセット
    [SerializeField]
    private bool _out_range_disable = false;                  // スクロールしている際に画面に映っていない領域のオブジェクトを殺すフラグ
    [SerializeField]
    private Margin _out_range_margin;                         // 画面内限界
    /// <summary>
    /// Selects the GetScrollLimit branch based on rounded-up rows and camera height, when neither a
    /// forced limit nor per-item spacing applies.
    /// </summary>
    [SerializeField]
    private bool _new_scroll_flg = false;                     // スクロールのフラグ計算式を変えるフラグ
    [SerializeField]
    private GameObject _obj_list_none;                        // 表示するものがない場合のオブジェクト
    /// <summary>
    /// Set in GetScrollLimit's default branch once the list exceeds _cols * _rows; no method here
    /// clears it.
    /// </summary>
    private bool _scroll_offset_flg = false;                  // スクロールのオフセット適応フラグ
    /// <summary>
    /// Added to limit.y in the default branch; no method here assigns it, so it stays at its zero
    /// start value.
    /// </summary>
    private Vector2 _scroll_offset = Vector2.zero;            // スクロールのオフセット

    // ベースオブジェクトを使用するか
    protected bool _use_base_object;
    /// <summary>
    /// Pool of reusable views; each view's index is the item it currently shows, or -1 when free
    /// during UpdateBaseObject.
    /// </summary>
    protected List<ScrollControlListObject> _list_objcet = new List<ScrollControlListObject>();
    /// <summary>
    /// Last vertical move direction recorded by SetScrollPos: 1 when the parent's y went down, -1
    /// when it went up, 0 before any vertical move.
    /// </summary>
    protected int _dir_y;
    /// <summary>
    /// Row, from the parent's y divided by interval.y and floored, that the pool was last laid out
    /// for.
    /// </summary>
    protected int _focus_pos;
    /// <summary>
    /// Set by SetPosY and SetPosY_fromRate, consumed and cleared by the next Update.
    /// </summary>
    protected bool _force_update_flag;
    /// <summary>
    /// Rows UpdateBaseObject backs off from _focus_pos when _dir_y is not negative.
    /// </summary>
    protected int _reverse_offset;

    public bool new_scroll_flg { get { return this._new_scroll_flg; } }
    /// <summary>
    /// リストがない場合に表示するオブジェクトの設定
    /// </summary>
    public GameObject obj_list_none
    {
        get { return this._obj_list_none; }
        set
        {
            this._obj_list_none = value;
            // Assigning always hides the new placeholder, whatever _num is; it is shown again only
            // by a later count change, RemoveObjectList or Awake.
            this.SetListNoneActive(false);
        }
    }

    /// <summary>
    /// フォーカスフラグの設定
    /// </summary>
    /// <param name="a_flg">フラグ</param>
    public void SetFocusFlg(bool a_flg)
    {
        this._focus_flg = a_flg;
    }

    /// <summary>
    /// フォーカスフラグの取得
    /// </summary>
    /// <returns>フラグ</returns>
    public bool GetFocusFlg()
    {
        return this._focus_flg;
    }

    /// <summary>
    /// カメラの設定
    /// </summary>
    /// <param name="a_camera">カメラ</param>
    public void SetCamera(ScrollControlListCamera a_camera)
    {
        this._camera = a_camera;
    }

    /// <summary>
    /// カメラの取得
    /// </summary>
    /// <returns>カメラ</returns>
    public ScrollControlListCamera GetCamera()
    {
        return this._camera;
    }

    /// <summary>
    /// スクロールの制限を解除
    /// </summary>
    public void ResetScrollLimit()
    {
        // GetScrollLimit falls back to the computed branches, while the stored _scroll_limit value
        // is kept for a later SetScrollLimit.
        this._scroll_limit_flg = false;
    }

    /// <summary>
    /// スクロールの制限を設定
    /// </summary>
    /// <param name="a_x">x</param>
    /// <param name="a_y">y</param>
    public void SetScrollLimit(float a_x, float a_y)
    {
        this._scroll_limit_flg = true;
        this._scroll_limit = new Vector2(a_x, a_y);
    }

    /// <summary>
    /// スクロールの制限オフセットをリセットする
    /// </summary>
    public void ResetScrollOffset()
    {
        // Only the offset is cleared; _scroll_limit_offset_value still applies.
        this._scroll_limit_offset = new Vector2(0, 0);
    }
    /// <summary>
    /// スクロールの制限オフセットを設定
    /// </summary>
    /// <param name="a_x">x</param>
    /// <param name="a_y">y</param>
    public void SetScrollOffset(float a_x, float a_y)
    {
        this._scroll_limit_offset = new Vector2(a_x, a_y);
    }

    /// <summary>
    /// スクロールの制限オフセット値をリセットする
    /// </summary>
    public void ResetScrollOffsetValue()
    {
        this._scroll_limit_offset_value = new Vector2(0, 0);
    }
    /// <summary>
    /// スクロールの制限オフセット値を設定
    /// </summary>
    /// <param name="a_x">x</param>
    /// <param name="a_y">y</param>
    public void SetScrollOffsetValue(float a_x, float a_y)
    {
        this._scroll_limit_offset_value = new Vector2(a_x, a_y);
    }

    /// <summary>
    /// デフォルト位置のリセット
    /// </summary>
    public void ResetDefaultPos()
    {
        // Reads this component's transform, not _obj_parent, so the origin stays fixed while the
        // parent scrolls.
        this._default_pos = this.gameObject.transform.localPosition;
    }

    /// <summary>
    /// デフォルトのｘ位置のリセット
    /// </summary>
    public void ResetDefaultPosX()
    {
        this._default_pos.x = this.gameObject.transform.localPosition.x;
    }

    /// <summary>
    /// デフォルトのｙ位置のリセット
    /// </summary>
    public void ResetDefaultPosY()
    {
        this._default_pos.y = this.gameObject.transform.localPosition.y;
    }

    /// <summary>
    /// デフォルトのｚ位置のリセット
    /// </summary>
    public void ResetDefaultPosZ()
    {
        this._default_pos.z = this.gameObject.transform.localPosition.z;
    }

    /// <summary>
    /// デフォルト位置取得
    /// </summary>
    /// <returns>デフォルト位置</returns>
    public Vector3 GetDefaultPos()
    {
        return this._default_pos;
    }

    /// <summary>
    /// 個数の取得
    /// </summary>
    /// <returns>個数</returns>
    public int GetNum()
    {
        return this._num;
    }

    /// <summary>
    /// 個数の設定
    /// </summary>
    /// <param name="a_num">個数</param>
    public void SetNum(int a_num)
    {
        // Sets the count without adding items, and drops both item lists and all spacings, so the
        // next Update rebuilds the GameObject list from the parent's children.
        this._num = a_num;
        this._interval_list.Clear();
        this._interval_flg = false;
        if (this._obj_list != null)
        {
            this._obj_list.Clear();
            this._obj_list = null;
        }

        if (this._object_list != null)
        {
            this._object_list.Clear();
            this._object_list = null;
        }

        // With zero items, the parent goes back to the top (rate 0) without moving the bar or
        // culling; the bar is handled just below.
        if (a_num == 0)
        {
            this.SetPosY_fromRate(0.0f, true, false);
        }

        // Resetting the row means the next UpdateFocus lays the pool out again unless the parent
        // already sits in row 0.
        this._focus_pos = 0;

        // スクロールバーの有無による表示設定
        if (GetBar())
        {
            // The bar is disabled and reset once everything fits: with 2 columns and 3 rows, 6
            // items disable it and 7 enable it. Each branch changes the bar only when its state
            // differs.
            if (!this.GetBar()._invalid_flg &&
                this._num <= (this._cols * this._rows))
            {
                // スクロールバーを無効化
                this.GetBar()._invalid_flg = true;
                this.GetBar().SetPos_fromRate(0.0f);
            }
            else if (this.GetBar()._invalid_flg &&
                (this._num > (this._cols * this._rows)))
            {
                // スクロールバーを有効化
                this.GetBar()._invalid_flg = false;
            }
        }

        // 表示するものがない場合のオブジェクト
        if (this._obj_list_none != null)
        {
            // Placeholder is visible exactly when the count is zero.
            this.SetListNoneActive(0 == this._num);
        }
    }

    /// <summary>
    /// 個数の追加
    /// </summary>
    /// <param name="a_obj">個数</param>
    public void AddNum(GameObject a_obj, float a_x = -1f, float a_y = -1f)
    {
        // Lazily created; Update normally rebuilds this from the parent's children first, so new
        // items are appended after those children.
        if (this._obj_list == null)
        {
            this._obj_list = new List<GameObject>();
        }

        this._obj_list.Add(a_obj);
        // Count follows the list size, so it includes any children collected earlier by
        // GetObjectList.
        this._num = this._obj_list.Count;

        Vector2 interval = new Vector2(this._interval.x, this._interval.y);
        // -1 means use the default spacing, so a spacing of exactly -1 can't be requested.
        // AddNum(obj, 0.5f) with _interval (1, 2) stores (0.5, 2) and turns on per-item spacing.
        if (a_x != -1f)
        {
            interval.x = a_x;
            _interval_flg = true;
        }
        if (a_y != -1f)
        {
            interval.y = a_y;
            _interval_flg = true;
        }
        // One entry per call, keeping spacing index aligned with item index.
        this._interval_list.Add(interval);

        // スクロールバーの有無による表示設定
        if (GetBar())
        {
            if (!this.GetBar()._invalid_flg &&
                this._num <= (this._cols * this._rows))
            {
                // スクロールバーを無効化
                this.GetBar()._invalid_flg = true;
                this.GetBar().SetPos_fromRate(0.0f);
            }
            else if (this.GetBar()._invalid_flg &&
                (this._num > (this._cols * this._rows)))
            {
                // スクロールバーを有効化
                this.GetBar()._invalid_flg = false;
            }
        }

        // 表示するものがない場合のオブジェクト
        if (this._obj_list_none != null)
        {
            this.SetListNoneActive(0 == this._num);
        }
    }

    /// <summary>
    /// 個数のオブジェクトでのインスタンス追加
    /// </summary>
    /// <param name="a_obj">個数</param>
    public void AddNumObject(object a_obj, float a_x = -1f, float a_y = -1f)
    {
        // Data items share _interval_list and _interval_flg with AddNum, so mixing both kinds of
        // adds interleaves their spacings.
        if (this._object_list == null)
        {
            this._object_list = new List<object>();
        }

        this._object_list.Add(a_obj);
        // Count follows the data list, not the GameObject list.
        this._num = this._object_list.Count;

        Vector2 interval = new Vector2(this._interval.x, this._interval.y);
        if (a_x != -1f)
        {
            interval.x = a_x;
            _interval_flg = true;
        }
        if (a_y != -1f)
        {
            interval.y = a_y;
            _interval_flg = true;
        }
        this._interval_list.Add(interval);

        // スクロールバーの有無による表示設定
        if (GetBar())
        {
            if (!this.GetBar()._invalid_flg &&
                this._num <= (this._cols * this._rows))
            {
                // スクロールバーを無効化
                this.GetBar()._invalid_flg = true;
                this.GetBar().SetPos_fromRate(0.0f);
            }
            else if (this.GetBar()._invalid_flg &&
                (this._num > (this._cols * this._rows)))
            {
                // スクロールバーを有効化
                this.GetBar()._invalid_flg = false;
            }
        }

        // 表示するものがない場合のオブジェクト
        if (this._obj_list_none != null)
        {
            this.SetListNoneActive(0 == this._num);
        }
    }

    /// <summary>
    /// オブジェクトパラメータの設定
    /// </summary>
    /// <param name="a_obj">オブジェクト</param>
    /// <param name="a_index">インデックス</param>
    public void SetObjectParam(ref GameObject a_obj, int a_index = -1)
    {
        // Reparenting makes the object move with the scroll parent; Common.SetLayer is then
        // applied with the parent.
        a_obj.transform.parent = this._obj_parent.transform;
        Common.SetLayer(a_obj, this._obj_parent);

        // With -1 the object keeps the local position produced by reparenting, which preserves its
        // world position in Unity.
        if (a_index != -1)
        {
            a_obj.transform.localPosition = this.GetListPos(a_index);
        }
    }

    /// <summary>
    /// オブジェクトパラメータの設定
    /// </summary>
    /// <param name="a_obj">オブジェクト</param>
    /// <param name="a_index">インデックス</param>
    public void SetObjectParam(ref GameObject a_obj, int a_index, Vector2 a_offset_value)
    {
        a_obj.transform.parent = this._obj_parent.transform;
        Common.SetLayer(a_obj, this._obj_parent);

        // The offset is subtracted from the slot position: slot (2, -3) with offset (0.5, 1) gives
        // (1.5, -4).
        Vector3 pos = this.GetListPos(a_index);
        pos.x -= a_offset_value.x;
        pos.y -= a_offset_value.y;
        a_obj.transform.localPosition = pos;
    }

    /// <summary>
    /// オブジェクトの更新
    /// </summary>
    public void UpdateObject()
    {
        // Culling runs only when enabled and when a camera is assigned.
        if (!this._out_range_disable)
        {
            return;
        }

        if (this._camera == null)
        {
            return;
        }

        // May build the list from the parent's children if it is null.
        List<GameObject> list = this.GetObjectList();
        foreach (GameObject target in list)
        {
            if (target == null)
            {
                continue;
            }

            // An object is switched only when its active state disagrees with the on-screen test,
            // so each call toggles only objects that crossed the margin edges.
            if (target.activeSelf &&
                Common.IsOutOfScreen(
                target,
                this._camera.GetComponent<Camera>(),
                this._out_range_margin._up,
                this._out_range_margin._down,
                this._out_range_margin._left,
                this._out_range_margin._right))
            {
                target.SetActive(false);
            }
            else if (!target.activeSelf &&
                !Common.IsOutOfScreen(
                target,
                this._camera.GetComponent<Camera>(),
                this._out_range_margin._up,
                this._out_range_margin._down,
                this._out_range_margin._left,
                this._out_range_margin._right))
            {
                target.SetActive(true);
            }
        }
    }

    /// <summary>
    /// オブジェクトリストのクリア
    /// </summary>
    public void ClearObjectList()
    {
        // Drops both item lists and spacings but leaves _num unchanged, so limits still use the
        // old count until something resets it.
        this._interval_list.Clear();
        this._interval_flg = false;
        if (this._obj_list != null)
        {
            this._obj_list.Clear();
            this._obj_list = null;
        }

        if (this._object_list != null)
        {
            this._object_list.Clear();
            this._object_list = null;
        }
    }

    /// <summary>
    /// オブジェクトリストの一斉削除
    /// </summary>
    public void RemoveObjectList()
    {
        // Acts only on the GameObject list; data items are untouched. _num is left unchanged while
        // the placeholder is shown.
        if (this._obj_list != null)
        {
            for (int i = 0; i < this._obj_list.Count; ++i)
            {
                // Unity's Destroy removes the object at the end of the frame, not immediately.
                Destroy(this._obj_list[i]);
            }
            this.ClearObjectList();

            if (this._obj_list_none != null)
            {
                this.SetListNoneActive(true);
            }
        }
    }

    /// <summary>
    /// オブジェクトリストの取得
    /// </summary>
    /// <returns>オブジェクトリスト</returns>
    public List<GameObject> GetObjectList()
    {
        // Built once and cached until set to null by SetNum, ClearObjectList or RemoveObjectList.
        if (this._obj_list == null)
        {
            this._obj_list = new List<GameObject>();
            // This overload returns the parent and active descendants only, so children left
            // inactive, such as ones culled by UpdateObject, are not collected on a rebuild.
            Transform[] transforms = this._obj_parent.transform.GetComponentsInChildren<Transform>();

            foreach (Transform transform in transforms)
            {
                // Keeps only direct children, skipping the parent itself and deeper descendants.
                if (transform.parent == this._obj_parent.transform)
                {
                    this._obj_list.Add(transform.gameObject);
                }
            }
        }

        return this._obj_list;
    }

    /// <summary>
    /// レンダーリストのクリア
    /// </summary>
    public void ClearRendererList()
    {
        if (this._renderer_list != null)
        {
            this._renderer_list.Clear();
            this._renderer_list = null;
        }
    }

    /// <summary>
    /// レンダーリストの取得
    /// </summary>
    /// <returns>レンダーリスト</returns>
    public List<Renderer> GetRendererList()
    {
        // Cached until ClearRendererList; collects renderers on the parent and all its active
        // descendants, not just direct children.
        if (this._renderer_list == null)
        {
            this._renderer_list = new List<Renderer>();
            Renderer[] renderers = this._obj_parent.transform.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                this._renderer_list.Add(renderer);
            }
        }

        return this._renderer_list;
    }

    /// <summary>
    /// 間隔の取得
    /// </summary>
    /// <returns>間隔</returns>
    public Vector2 GetInterval()
    {
        return this._interval;
    }

    /// <summary>
    /// 横に並べる数の取得
    /// </summary>
    /// <returns>横に並べる数</returns>
    public int GetCols()
    {
        return this._cols;
    }

    /// <summary>
    /// 縦に並べる数の取得
    /// </summary>
    /// <returns>縦に並べる数</returns>
    public int GetRows()
    {
        return this._rows;
    }

    /// <summary>
    /// スクロールバーの取得
    /// </summary>
    /// <returns>スクロールバー</returns>
    public ScrollControlListBar GetBar()
    {
        return this._bar;
    }

    /// <summary>
    /// スクロールの方向を設定
    /// </summary>
    /// <param name="a_direction">方向</param>
    public void SetScrollDirection(DIRECTION a_direction)
    {
        this._direction = a_direction;
    }

    /// <summary>
    /// スクロールの方向を取得
    /// </summary>
    /// <returns>方向</returns>
    public DIRECTION GetScrollDirection()
    {
        return this._direction;
    }

    /// <summary>
    /// スクロール設定を縦に変更
    /// </summary>
    public void SetScrollVertical()
    {
        this._direction = DIRECTION.VERTICAL;
    }

    /// <summary>
    /// スクロールの方向が縦かを取得
    /// </summary>
    public bool GetScrollVertical()
    {
        return this._direction == DIRECTION.VERTICAL ? true : false;
    }

    /// <summary>
    /// スクロール設定を横に変更
    /// </summary>
    public void SetScrollHorizontal()
    {
        this._direction = DIRECTION.HORIZONTAL;
    }

    /// <summary>
    /// スクロールの方向が横かを取得
    /// </summary>
    public bool GetScrollHorizontal()
    {
        return this._direction == DIRECTION.HORIZONTAL ? true : false;
    }

    /// <summary>
    /// オブジェクトの配置座標を取得
    /// </summary>
    /// <param name="a_index">インデックス</param>
    /// <returns></returns>
    public Vector2 GetListPos(int a_index = -1)
    {
        // -1 gives the slot just after the current count, where the next item would go.
        if (a_index == -1)
        {
            a_index = this._num;
        }

        Vector2 pos = Vector2.zero;
        if (this._interval_flg)
        {
            // Per-item spacing: x sums the x spacings of earlier items in the same row, and y sums
            // the negated y spacings of earlier items in the same column. With 2 columns, index 3
            // gets x from item 2 and y from item 1, giving (s2.x, -s1.y).
            for (int i = 0; i < this._interval_list.Count; i++)
            {
                // Only items before a_index contribute, and the loop also stops at the end of the
                // spacing list.
                if (i >= a_index)
                {
                    break;
                }

                if (Mathf.FloorToInt(a_index / this._cols) == Mathf.FloorToInt(i / this._cols))
                {
                    pos.x += this._interval_list[i].x;
                }

                if (Mathf.FloorToInt(a_index % this._cols) == Mathf.FloorToInt(i % this._cols))
                {
                    pos.y += this._interval_list[i].y * (-1);
                }
            }
        }
        else
        {
            // Uniform grid, rows growing toward negative y: index 5 with 2 columns and interval
            // (1.5, 2) is column 1, row 2, giving (1.5, -4).
            pos.x = Mathf.FloorToInt(a_index % this._cols) * this._interval.x;
            pos.y = Mathf.FloorToInt(a_index / this._cols) * this._interval.y * (-1);
        }

        return pos;
    }

    /// <summary>
    /// 座標更新　スライド用
    /// </summary>
    /// <param name="a_speed">速度</param>
    /// <returns>ドラッグ終了</returns>
    public bool UpdatePosSlide(ref Vector2 a_speed, Vector2 a_margin, float a_deceleration, float a_allowance = 0.0005f)
    {
        // オブジェクトの更新
        this.UpdateObject();

        // True means the slide is still moving; any axis stopping or hitting a limit makes it
        // false.
        bool flg = true;
        // Works on the offset from the default position and adds the default back when writing.
        Vector3 afterPos = GetScrollPos() - this.GetDefaultPos();

        // 縦
        if (GetScrollVertical())
        {
            // 速度の減速
            a_speed.y = a_speed.y * a_deceleration;
            if (Mathf.Abs(a_speed.y) < a_allowance)
            {
                a_speed.y = 0.0f;
                flg = false;
            }

            afterPos.y += a_speed.y;

            // マージンによるリミット値のオフセット
            bool is_off_set = _camera.CheckLimitY(ref afterPos.y, a_margin);
            if (is_off_set)
            {
                a_speed.y = 0.0f;
                flg = false;
            }
            
            ScrollControlListBar bar = this.GetBar();
            if (bar != null)
            {
                // The bar follows the already adjusted position; only vertical sliding moves the
                // bar.
                float value = GetRate(afterPos).y;
                bar.SetPos_fromRate(value);
            }

        }

        // 横
        if (GetScrollHorizontal())
        {
            // 速度の減速
            a_speed.x = a_speed.x * a_deceleration;
            if (Mathf.Abs(a_speed.x) < a_allowance)
            {
                a_speed.x = 0.0f;
                flg = false;
            }

            afterPos.x += a_speed.x;

            // マージンによるリミット値のオフセット
            bool is_off_set = _camera.CheckLimitX(ref afterPos.x, a_margin);
            if (is_off_set)
            {
                a_speed.x = 0.0f;
                flg = false;
            }
        }

        // Written through SetScrollPos so the vertical direction is recorded for the pool layout.
        this.SetScrollPos(afterPos + GetDefaultPos());

        return flg;
    }

    /// <summary>
    /// 座標更新　フォーカス用
    /// </summary>
    /// <param name="a_pos">位置</param>
    /// <returns>ドラッグ終了</returns>
    public bool UpdatePosFocus(Vector2 a_pos, Vector2 a_speed)
    {
        // オブジェクトの更新
        this.UpdateObject();

        // True means the target is not reached yet. a_pos is an offset from the default position
        // and a_speed a positive step size.
        bool flg = true;

        Vector3 afterPos = GetScrollPos() - this.GetDefaultPos();

        // 縦
        if (GetScrollVertical())
        {
            // Moves one step toward the target and snaps on overshoot: from 0 to 1 with step 0.3
            // it goes 0.3, 0.6, 0.9, then snaps to 1 and returns false.
            if (a_pos.y > afterPos.y)
            {
                afterPos.y += a_speed.y;
                if (a_pos.y <= afterPos.y)
                {
                    afterPos.y = a_pos.y;
                    flg = false;
                }
            }
            else if (a_pos.y < afterPos.y)
            {
                afterPos.y -= a_speed.y;
                if (a_pos.y >= afterPos.y)
                {
                    afterPos.y = a_pos.y;
                    flg = false;
                }
            }
            else
            {
                // Already at the target, so focusing ends.
                flg = false;
            }
        }

        // 横
        if (GetScrollHorizontal())
        {
            // Same stepping and snapping as the vertical case, on x.
            if (a_pos.x > afterPos.x)
            {
                afterPos.x += a_speed.x;
                if (a_pos.x <= afterPos.x)
                {
                    afterPos.x = a_pos.x;
                    flg = false;
                }
            }
            else if (a_pos.x < afterPos.x)
            {
                afterPos.x -= a_speed.x;
                if (a_pos.x >= afterPos.x)
                {
                    afterPos.x = a_pos.x;
                    flg = false;
                }
            }
            else
            {
                flg = false;
            }
        }

        this.SetScrollPos(afterPos + this.GetDefaultPos());

        return flg;
    }

    /// <summary>
    /// スクロール制限値を取得
    /// </summary>
    /// <returns>スクロール制限値</returns>
    public Vector2 GetScrollLimit()
    {
        Vector2 limit = Vector2.zero;
        Vector2 scroll_limit_offset = this._scroll_limit_offset;
        Vector2 scroll_limit_offset_value = this._scroll_limit_offset_value;

        // A forced limit has priority over all computed limits.
        if (this._scroll_limit_flg)
        {
            limit = this._scroll_limit;
            limit.x += (scroll_limit_offset.x + scroll_limit_offset_value.x);
            limit.y += (scroll_limit_offset.y + scroll_limit_offset_value.y);
        }
        else if (this._interval_flg)
        {
            // limit_pos.x is 0 here, because every item before index _cols is in row 0, so the x
            // limit comes from the offsets alone.
            Vector2 limit_pos = GetListPos(this._cols);
            // Index of the first item in the last row: 7 items in 2 columns gives 6.
            Vector2 limit_list = GetListPos(this._cols * Mathf.FloorToInt(this._num / this._cols));
            // With y spacing 2 for every item, 7 items and 2 columns, limit_list.y is -6 (items 0,
            // 2, 4), so limit_y = 6 + 2 - 2.61 = 5.39.
            float limit_y = -(limit_list.y - this._interval_list[this._interval_list.Count - 1].y + 2.61f);

            limit = new Vector2(limit_pos.x, limit_y);
            limit.x += (scroll_limit_offset.x + scroll_limit_offset_value.x);
            limit.y += (scroll_limit_offset.y + scroll_limit_offset_value.y);
        }
        else if(_new_scroll_flg)
        {
            // Columns are capped at the item count and rows rounded up: 11 items in 2 columns give
            // 6 rows; 0 items give a zero limit before offsets.
            int cols = Mathf.Min(this.GetCols(), this.GetNum());
            int rows = Mathf.CeilToInt((this.GetNum() / (float)this.GetCols()));

            limit.x = this._interval.x * cols;
            limit.y = this._interval.y * rows;

            // With interval.y 1.5 and 6 rows, the content is 9 high; minus a camera height of 6.4
            // gives 2.6, and anything negative clamps to 0.
            float camera_hight = GetScrollCamearaHight();

            limit.x += (scroll_limit_offset.x + scroll_limit_offset_value.x);
            limit.y += (scroll_limit_offset.y + scroll_limit_offset_value.y);

            // Offsets are added before the camera height is subtracted, and both axes are clamped
            // at 0.
            limit.x = Mathf.Max(0, limit.x);
            limit.y = Mathf.Max(0, limit.y - camera_hight);
        }
        else
        {
            if (this.GetNum() > this.GetCols() * this.GetRows())
            {
                if (!this._scroll_offset_flg)
                {
                    this._scroll_offset_flg = true;
                }
            }
            else
            {
                // When all items fit, the configured offset is dropped, while
                // _scroll_limit_offset_value still applies.
                scroll_limit_offset = Vector2.zero;
            }
            
            // Counts rows or columns beyond the visible ones: 7 items, 2 columns, 3 rows and
            // interval (1, 2) give x = 1 * (2 - 1) = 1 and y = 2 * (3 - 2) = 2. Max(0, ...) keeps
            // this at 0 when the count is 0 or everything fits.
            limit.x = this.GetInterval().x * Mathf.Max(0, Mathf.FloorToInt((this._num - 1) / this.GetRows()) - (this.GetCols() - 1));
            limit.y = this.GetInterval().y * Mathf.Max(0, Mathf.FloorToInt((this._num - 1) / this.GetCols()) - (this.GetRows() - 1)) + this._scroll_offset.y;
            limit.x += (scroll_limit_offset.x + scroll_limit_offset_value.x);
            limit.y += (scroll_limit_offset.y + scroll_limit_offset_value.y);
        }
        return limit;
    }

    /// <summary>
    /// スクロールカメラの高さの取得
    /// </summary>
    /// <returns>カメラの高さ</returns>
    public float GetScrollCamearaHight()
    {
        Camera _camera_1 = _camera.GetComponent<Camera>();
        // The factors reduce to 2 * orthographicSize: size 3.2 gives 6.4, the full vertical extent
        // of an orthographic view.
        return 640.0f * (_camera_1.orthographicSize / 3.2f) / 100.0f;
    }

    /// <summary>
    /// 座標の取得
    /// </summary>
    /// <returns>座標</returns>
    public Vector2 GetPos()
    {
        // Drops z from the parent's local position.
        return new Vector2(this.GetScrollPos().x, this.GetScrollPos().y);
    }

    /// <summary>
    /// 座標の設定
    /// </summary>
    /// <param name="a_pos_y">座標</param>
    public void SetPosY(float a_pos_y, bool a_bar = false, bool a_update = true)
    {
        // The position is set absolutely, not offset by _default_pos, with z 0; y is clamped to
        // the range 0 to limit.y, and x ends at 0 unless limit.x is negative.
        _camera.ResetSlideParam();
        Vector3 pos = Vector3.zero;

        // 座標の設定
        pos.y = a_pos_y;
        Vector2 limit = this.GetScrollLimit();
        if (pos.x > limit.x) { pos.x = limit.x; }
        else if (pos.x < 0.0f) { pos.x = 0.0f; }

        if (pos.y > limit.y) { pos.y = limit.y; }
        else if (pos.y < 0.0f) { pos.y = 0.0f; }

        this.SetScrollPos(pos);

        // オブジェクトの更新
        if (a_update)
        {
            this.UpdateObject();
            // Makes the next Update lay the pool out again even if the row is unchanged.
            _force_update_flag = true;
        }

        // スクロールバー設定
        if (a_bar && this.GetBar())
        {
            // The bar takes the rate of the clamped position.
            Vector2 rate = this.GetRate();
            this.GetBar().SetPos_fromRate(rate.y);
        }
    }

    /// <summary>
    /// 座標の設定(率)
    /// </summary>
    /// <param name="a_rate">率</param>
    public void SetPosY_fromRate(float a_rate = 0, bool a_bar = false, bool a_update = true)
    {
        _camera.ResetSlideParam();
        // Keeps the current x and z and replaces only y. Rate 0 is the top and 1 the bottom:
        // limit.y 10 with rate 0.25 gives 2.5 past the default. The rate is not clamped, so values
        // above 1 go past the limit.
        Vector3 pos = this.GetScrollPos() - this.GetDefaultPos();

        // 座標の設定
        pos.y = this.GetScrollLimit().y * a_rate;
        this.SetScrollPos(pos + this.GetDefaultPos());

        // オブジェクトの更新
        if (a_update)
        {
            this.UpdateObject();
            _force_update_flag = true;
        }

        // スクロールバー設定
        if (a_bar && this.GetBar())
        {
            this.GetBar().SetPos_fromRate(a_rate);
        }
    }

    /// <summary>
    /// 率の取得
    /// </summary>
    /// <returns>率</returns>
    public Vector2 GetRate()
    {
        // Rate of the current parent position relative to the default position.
        return this.GetRate(GetScrollPos() - this.GetDefaultPos());
    }

    /// <summary>
    /// 率の取得
    /// </summary>
    /// <param name="a_pos">位置</param>
    /// <returns>率</returns>
    public Vector2 GetRate(Vector2 a_pos)
    {
        // Mathf.InverseLerp clamps to 0–1 and returns 0 when the limit is 0. x is measured toward
        // the negative limit and y toward the positive one: limit.y 8 and y 2 give 0.25.
        return new Vector2
        {
            x = Mathf.InverseLerp(0.0f, -this.GetScrollLimit().x, a_pos.x),
            y = Mathf.InverseLerp(0.0f, this.GetScrollLimit().y, a_pos.y)
        };
    }

    /// <summary>
    /// 座標の更新
    /// </summary>
    public void UpdatePos()
    {
        // Keeps the same rate after the limit changed: at y 2 of 8 (0.25), a new limit of 12 moves
        // the parent to 3. The bar is rescaled, then placed at that rate.
        float rateY = this.GetRate().y;
        this.SetPosY_fromRate(rateY);

        ScrollControlListBar bar = this.GetBar();
        if (bar != null)
        {
            bar.SetScale();
            bar.SetPos_fromRate(rateY);
        }
    }

    /// <summary>
    /// 親オブジェクトの取得
    /// </summary>
    /// <returns>親オブジェクト</returns>
    public GameObject GetParent()
    {
        return this._obj_parent;
    }

    /// <summary>
    /// オフセットの設定
    /// </summary>
    /// <param name="a_offset"></param>
    public void SetParentOffset(Vector3 a_offset)
    {
        _parent_offset = a_offset;
        // Moves the parent straight to the offset, replacing the current scroll position.
        SetScrollPos(a_offset);
    }

    /// <summary>
    /// オフセットの取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetParentOffset()
    {
        return _parent_offset;
    }

    /// <summary>
    /// 空オブジェクトの表示設定
    /// </summary>
    public void SetListNoneActive(bool a_active)
    {
        if (_obj_list_none != null)
        {
            _obj_list_none.SetActive(a_active);
        }
    }
    /// <summary>
    /// 処理開始有効タイミング
    /// </summary>
    private void Awake()
    {
        // The placeholder starts out matching the inspector count.
        SetListNoneActive(_num == 0);
    }

    /// <summary>
    /// 処理開始直前
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // Rebuilds the GameObject list from the parent's children whenever it was dropped.
        this.GetObjectList();

        UpdateFocus(_force_update_flag);
        // Cleared after use, so a force request affects one frame only.
        _force_update_flag = false;
    }

    /// <summary>
    /// オブジェクトの座標取得
    /// </summary>
    /// <returns>座標</returns>
    public Vector3 GetScrollPos()
    {
        return this._obj_parent.transform.localPosition;
    }

    /// <summary>
    /// オブジェクトの座標設定
    /// </summary>
    /// <param name="a_pos">座標</param>
    public void SetScrollPos(Vector3 a_pos)
    {
        // Direction changes only on a real y change, so horizontal moves keep the last vertical
        // direction.
        if (this._obj_parent.transform.localPosition.y != a_pos.y)
        {
            this._dir_y = this._obj_parent.transform.localPosition.y > a_pos.y ? 1 : -1;
        }
        this._obj_parent.transform.localPosition = a_pos;
    }

    /// <summary>
    /// ベースオブジェクトを使用するかを設定
    /// </summary>
    /// <param name="a_use">使用するか</param>
    public void SetUseBaseObject(bool a_use)
    {
        this._use_base_object = a_use;
    }

    /// <summary>
    /// 上下時にオブジェクトの展開をどれだけずらして処理するか
    /// </summary>
    /// <param name="a_offset">オフセット</param>
    public void SetReverseOffset(int a_offset)
    {
        this._reverse_offset = a_offset;
    }

    /// <summary>
    /// 指定のオブジェクトを生成し積む
    /// </summary>
    /// <param name="a_obj">オブジェクト</param>
    /// <param name="a_num">生成数</param>
    /// <param name="a_init_callback">初期化時のコールバック</param>
    /// <param name="a_update_callback">更新時のコールバック</param>
    public void CreateBaseObject(GameObject a_obj, int a_num, ScrollControlListObject.DelegateFunc a_init_callback, ScrollControlListObject.DelegateFunc a_update_callback)
    {
        for (int i = 0; i < a_num; ++i)
        {
            // Each clone is added to the pool and placed at the slot of its pool position.
            GameObject obj = Instantiate(a_obj);
            this.AddBaseObject(obj, a_init_callback, a_update_callback);
        }
    }

    /// <summary>
    /// 指定のオブジェクトを積む
    /// </summary>
    /// <param name="a_obj">オブジェクト</param>
    /// <param name="a_init_callback">初期化時のコールバック</param>
    /// <param name="a_update_callback">更新時のコールバック</param>
    public void AddBaseObject(GameObject a_obj, ScrollControlListObject.DelegateFunc a_init_callback, ScrollControlListObject.DelegateFunc a_update_callback)
    {
        ScrollControlListObject obj = Common.Add_OR_GetComponent<ScrollControlListObject>(a_obj);
        obj.SetInitCallback(a_init_callback);
        obj.SetUpdateCallback(a_update_callback);
        // The view's index starts as its pool slot, so UpdateBaseObject treats it as already
        // showing that item and only calls its callbacks when forced.
        obj.index = this._list_objcet.Count;
        // Done before Add, so the slot index equals the view's position in the pool.
        this.SetObjectParam(ref a_obj, this._list_objcet.Count);
        this._list_objcet.Add(obj);
    }

    /// <summary>
    /// フォーカスの更新
    /// </summary>
    /// <param name="a_force">強制更新するか</param>
    protected void UpdateFocus(bool a_force = false)
    {
        if (this._use_base_object)
        {
            // Pool views are shown and hidden by UpdateBaseObject, so screen culling is turned
            // off.
            this._out_range_disable = false;
            // Row from the parent's absolute y: y 5.3 with interval.y 2 gives row 2.
            int y = Mathf.FloorToInt(this.GetScrollPos().y / this.GetInterval().y);
            if (a_force || y != this._focus_pos)
            {
                this._focus_pos = y;
                // Not forced, so only views that take a new item get InitData and UpdateData.
                this.UpdateBaseObject(true, false);
            }
        }
    }

    /// <summary>
    /// オブジェクトリストから要素の削除
    /// </summary>
    /// <param name="a_target">削除対象の要素</param>
    public void RemoveBaseObject(object a_target)
    {
        // Removes the first equal item and updates the count, but doesn't lay the pool out again;
        // _object_list must already exist.
        this._object_list.Remove(a_target);
        this._num = this._object_list.Count;

        // 表示するものがない場合のオブジェクト
        if (this._obj_list_none != null)
        {
            this.SetListNoneActive(0 == this._num);
        }
    }

    /// <summary>
    /// オブジェクトリスト原本の設定
    /// </summary>
    /// <param name="a_object_list">オブジェクトリスト</param>
    public void SetBaseObjectList(List<object> a_object_list)
    {
        // Copies the elements into an own list, so later changes to the caller's list are not
        // seen; spacings and the bar are left unchanged.
        if (this._object_list != null)
        {
            this._object_list.Clear();
        }
        else
        {
            this._object_list = new List<object>();
        }

        for (int i = 0; i < a_object_list.Count; ++i)
        {
            this._object_list.Add(a_object_list[i]);
        }

        this._num = this._object_list.Count;
    }

    /// <summary>
    /// オブジェクトの更新
    /// </summary>
    /// <param name="a_init">初期化の命令をするか？</param>
    /// <param name="a_force">強制更新するか？</param>
    public void UpdateBaseObject(bool a_init = true, bool a_force = true)
    {
        // When moving up (_dir_y -1), layout starts at the focus row; otherwise it backs off by
        // _reverse_offset rows, never below row 0.
        int c_pos = 0;
        if (this._dir_y < 0)
        {
            c_pos = this._focus_pos;
        }
        else
        {
            c_pos = Mathf.Max(0, this._focus_pos - this._reverse_offset);
        }

        // 更新後の表示リストを作る
        List<int> between_disp_list = new List<int>();
        // Item indices are consecutive from c_pos * _cols, limited by pool size and list length:
        // pool 8, 2 columns, row 3 and 12 items give indices 6 to 11.
        int c_len = this._object_list != null ? this._object_list.Count : 0;
        for (int i = 0; i < this._list_objcet.Count; ++i)
        {
            int index = c_pos * this.GetCols() + i;
            if (index >= c_len)
            {
                break;
            }

            between_disp_list.Add(index);
        }

        // 追加削除後のリストを作る
        Dictionary<int, int> between_list = new Dictionary<int, int>();
        List<int> after_list = new List<int>();
        for (int i = 0; i < this._list_objcet.Count; ++i)
        {
            // Views already showing a needed item keep it (item index to pool slot); all others
            // are freed with index -1 and queued for reuse.
            if (between_disp_list.Contains(this._list_objcet[i].index))
            {
                between_list.Add(this._list_objcet[i].index, i);
            }
            else
            {
                this._list_objcet[i].index = -1;
                after_list.Add(i);
            }
        }

        int cnt = 0;
        // Displayed indices never outnumber the pool, and each one not already held by a view
        // takes the next free view in queue order.
        for (int i = 0; i < between_disp_list.Count; ++i)
        {
            int index_default = -1;
            bool is_init_obj = true;

            if (between_list.ContainsKey(between_disp_list[i]))
            {
                index_default = between_list[between_disp_list[i]];
                is_init_obj = false;
            }
            else
            {
                index_default = after_list[cnt];
                ++cnt;
            }

            this._list_objcet[index_default].gameObject.SetActive(true);
            this._list_objcet[index_default].index = between_disp_list[i];
            // Every displayed view is repositioned, including views that kept their item.
            this._list_objcet[index_default].gameObject.transform.localPosition = this.GetListPos(between_disp_list[i]);

            // Callbacks run only for newly assigned views unless forced; InitData runs before
            // UpdateData, and only when a_init is true.
            if (a_force || is_init_obj)
            {
                if (a_init)
                {
                    this._list_objcet[index_default].InitData(this._object_list[between_disp_list[i]]);
                }

                this._list_objcet[index_default].UpdateData(this._object_list[between_disp_list[i]]);
            }
        }

        // Free views that were not reused are hidden.
        for (int i = cnt; i < after_list.Count; ++i)
        {
            this._list_objcet[after_list[i]].gameObject.SetActive(false);
        }
    }
}
