/*
 * Holds a 2D position, an offset, a scale, a rotation and a colour as plain fields, and animates
 * them by starting iTween ValueTo tweens whose update callbacks write those fields. Move, offset
 * move, scale, rotate and fade each follow the same pattern. A core method takes a Hashtable,
 * records the target, adds the tween name and callback keys, and starts the tween. Thin overloads
 * build that hash, using the current _wait_time as the delay. A Stop method kills the tween by
 * name, and a completion handler clears the flag and calls a user delegate. Shake and flip are not
 * tweened; they are applied when GetPos and GetScale read the fields. When _self_flg is set,
 * Update writes the composed values onto this object's transform every frame; otherwise callers
 * pull them through the Get methods.
 */
using System.Collections;
using UnityEngine;


public class TransUnit2D : MonoBehaviour
{
    public delegate void DelegateFunc();

    /// <summary>
    /// Set in the Inspector or through SetSelf. When true, Awake seeds the fields from this
    /// object's transform and Update writes them back each frame.
    /// </summary>
    [SerializeField]
    protected bool _self_flg;

    /// ====================================================================
    /// wait

    private float    _wait_time;

    /// ====================================================================
    /// move

    private bool     _move_flg;
    
    /// <summary>
    /// Target of the current move. SetPosX and SetPosY keep it equal to _pos, so that MoveStop can
    /// tell a move still under way from a settled position.
    /// </summary>
    private Vector2  _move_to;

    private DelegateFunc _move_on_complete;
    private DelegateFunc _move_on_start;

    /// ====================================================================
    /// moveoffset

    private bool     _move_offset_flg;

    /// <summary>
    /// Value that MoveOffsetStop restores _pos_offset to. MoveOffset fills it from the hash's
    /// "from" entry.
    /// </summary>
    private Vector2  _move_offset_to;

    private DelegateFunc _move_offset_on_complete;

    /// <summary>
    /// Counts every completion callback of the offset tween. _move_offset_loop below is derived
    /// from it and compared against _move_offset_loop_num, where -1 means finish at the first
    /// completion.
    /// </summary>
    private int _move_offset_comp_count;
    private int _move_offset_loop;
    private int _move_offset_loop_num = -1;
    private iTween.LoopType _move_offset_loop_type;

    /// ====================================================================
    /// shake

    private bool     _shake_flg;

    /// <summary>
    /// Jitter added by GetPos while shaking. Each component is the shake power times the base power
    /// times a factor from the pattern in Update.
    /// </summary>
    private Vector2  _shake_offset;
    private float    _shake_pow;
    private float    _shake_base_pow;
    /// <summary>
    /// Stored as a float but only ever stepped by whole numbers, so the exact comparisons in Update
    /// hold.
    /// </summary>
    private float    _shake_frame_count;

    /// ====================================================================
    /// flip

    private bool     _flip_flg;

    /// ====================================================================
    /// scale

    private bool     _scale_flg;

    private Vector2  _scale_to;

    private DelegateFunc _scale_on_complete;
    
    /// ====================================================================
    /// rotate

    private bool     _rotate_flg;
    
    private Vector3  _rotate_to;

    private DelegateFunc _rotate_on_complete;
    
    /// ====================================================================
    /// fade

    private bool     _fade_flg;
    
    private float    _fade_to;
    
    private DelegateFunc _fade_on_complete;

    /// ====================================================================
    /// postion property

    public  Vector2  _pos        = Vector2.zero;
    /// <summary>
    /// GetPos adds this to _pos, so an offset tween moves the object without disturbing the base
    /// position or a running Move.
    /// </summary>
    public  Vector2  _pos_offset = Vector2.zero;
    
    /// <summary>
    /// Only x and y are stored. GetScale takes z from the transform and negates x while flipped.
    /// </summary>
    public  Vector2  _scale = Vector2.one;
    
    public  Vector3  _rotate = Vector3.zero;
    
    /// <summary>
    /// Only the alpha is tweened, by Fade. Update never applies this colour to anything, so readers
    /// must pull it with GetColor.
    /// </summary>
    public  Color    _color = Color.white;

    /// ====================================================================
    /// class method

    public void Awake()
    {
        /// ----------------------------------------------------------------
        /// wait

        _wait_time = 0;
        
        /// ----------------------------------------------------------------
        /// move

        _move_flg = false;
        
        // Empty delegates let the handlers call the callbacks without a null check. Passing null
        // to a Set...Function method would make the next call throw NullReferenceException.
        _move_on_complete = delegate() { };
        _move_on_start = delegate() { };
        
        /// ----------------------------------------------------------------
        /// moveoffset
        
        _move_offset_flg = false;
        
        _move_offset_on_complete = delegate() { };
        
        /// ----------------------------------------------------------------
        /// shake

        _shake_flg = false;

        _shake_offset = Vector2.zero;
        _shake_pow = 0.0f;
        // Default multiplier for shake offsets. With a power of 10, the largest step is 2 * 10 *
        // 0.005 = 0.1 units.
        _shake_base_pow = 0.005f;
        _shake_frame_count = 0;

        /// ----------------------------------------------------------------
        /// flip

        _flip_flg = false;

        /// ----------------------------------------------------------------
        /// scale

        _scale_flg = false;

        _scale_on_complete = delegate() { };
        
        /// ----------------------------------------------------------------
        /// rotate

        _rotate_flg = false;

        _rotate_on_complete = delegate() { };
        
        /// ----------------------------------------------------------------
        /// fade

        _fade_flg = false;
        
        // The fade target starts at full opacity. So FadeStop called before any fade still forces
        // the alpha to 1 whenever the alpha differs from 1.
        _fade_to = 1.0f;
        
        _fade_on_complete = delegate() { };

        /// ----------------------------------------------------------------
        /// self

        if (_self_flg) {
            /// 自身の座標などを取得して初期化しておく
            // Position and scale are read locally, as Update writes them; rotation in world space.
            SetPos(gameObject.transform.localPosition);
            SetScale(gameObject);
            SetRotate(gameObject);
            // The colour is not read from any component; it simply starts as opaque white.
            SetColor(Color.white);
        }
    }

    public void Update()
    {
        /// ----------------------------------------------------------------
        /// shake

        if (_shake_flg) {
            // Counts 0, 2, 4 and 6 each set a new offset, which is held for two Update calls.
            // Count 8 zeroes the offset and sets the counter to -1, so the increment below
            // restarts it at 0, giving a 9-frame cycle. The pattern is tied to frame count, not to
            // elapsed time.
            if (_shake_frame_count == 0) {
                _shake_offset.x = 2.0f * _shake_pow * _shake_base_pow;
                _shake_offset.y = -2.0f * _shake_pow * _shake_base_pow;
            }
            else if (_shake_frame_count == 2) {
                _shake_offset.x = -2.0f * _shake_pow * _shake_base_pow;
                _shake_offset.y = -1.0f * _shake_pow * _shake_base_pow;
            }
            else if (_shake_frame_count == 4) {
                _shake_offset.x = 1.0f * _shake_pow * _shake_base_pow;
                _shake_offset.y = -2.0f * _shake_pow * _shake_base_pow;
            }
            else if (_shake_frame_count == 6) {
                _shake_offset.x = -1.0f * _shake_pow * _shake_base_pow;
                _shake_offset.y = -1.0f * _shake_pow * _shake_base_pow;
            }
            else if (_shake_frame_count == 8) {
                _shake_offset.x = 0.0f;
                _shake_offset.y = 0.0f;
                _shake_frame_count = -1;
            }
            _shake_frame_count++;
        }

        /// ----------------------------------------------------------------
        /// self

        if (_self_flg) {
            // GetPos takes z from the world position, but z is replaced here by the local z, so
            // the write below leaves local depth unchanged.
            Vector3 pos = GetPos(this.gameObject);
            pos.z = this.gameObject.transform.localPosition.z;
            this.gameObject.transform.localPosition    = pos;
            this.gameObject.transform.localScale       = GetScale(this.gameObject);
            // Rotation is written in world space, matching how Awake read it, while position and
            // scale are written locally.
            this.gameObject.transform.eulerAngles      = GetRotate(this.gameObject);
        }
    }

    /// ========================================================================
    /// Method

    public bool GetSelf()
    {
        return _self_flg;
    }

    public void SetSelf(bool flg)
    {
        _self_flg = flg;
    }

    /// ========================================================================
    /// position

    public Vector3 GetPos(GameObject gameObject)
    {
        // The result is the base position plus the offset plus, while shaking, the jitter. For
        // example, _pos (1,2), offset (0,0.5) and shake (0.1,-0.1) give (1.1,2.4). z comes from
        // the given object's world position.
        Vector3 pos = new Vector3(_pos.x, _pos.y, gameObject.transform.position.z);
        
        pos.x += _pos_offset.x;
        pos.y += _pos_offset.y;

        // Checking the flag here means the stale offset left behind by ShakeStop is never applied.
        if (_shake_flg) {
            pos.x += _shake_offset.x;
            pos.y += _shake_offset.y;
        }
        
        return pos;
    }

    public void SetPos(GameObject obj)
    {
        // Reads the object's world position, unlike Awake, which reads the local one.
        SetPos(new Vector2(obj.transform.position.x, obj.transform.position.y));
    }

    public void SetPos(float x, float y)
    {
        SetPos(new Vector2(x, y));
    }

    public void SetPos(Vector2 pos)
    {
        SetPosX(pos.x);
        SetPosY(pos.y);
    }

    public void SetPosX(float x)
    {
        // Keeping _move_to equal to _pos means that, outside a move, MoveStop's comparison finds
        // nothing to stop.
        _move_to.x = x;
        _pos.x = x;
    }

    public void SetPosY(float y)
    {
        _move_to.y = y;
        _pos.y = y;
    }

    public void SetOffsetPos(Vector2 a_pos)
    {
        _pos_offset = a_pos;
    }

    public void SetOffsetPos(float a_x, float a_y)
    {
        SetOffsetPos(new Vector2(a_x, a_y));
    }

    public void SetOffsetPosX(float a_x)
    {
        _pos_offset.x = a_x;
    }

    public void SetOffsetPosY(float a_y)
    {
        _pos_offset.y = a_y;
    }

    /// ========================================================================
    /// scale

    public Vector3 GetScale(GameObject gameObject)
    {
        Vector3 scale = new Vector3(_scale.x, _scale.y, gameObject.transform.localScale.z);

        // Only x is negated, so an x scale of 2 is returned as -2. The stored _scale is untouched,
        // so toggling the flip twice restores it.
        if (_flip_flg) scale.x = -scale.x;

        return scale;
    }

    public void SetScale(GameObject obj)
    {
        // Converting to Vector2 drops the transform's z scale; GetScale reads z from the transform
        // again.
        _scale = obj.transform.localScale;
    }

    public void SetScale(Vector2 scale)
    {
        _scale = scale;
    }

    /// ========================================================================
    /// rotate

    public Vector3 GetRotate(GameObject gameObject)
    {
        // The object argument is ignored, and the stored Euler angles are returned unchanged.
        return _rotate;
    }

    public void SetRotate(GameObject obj)
    {
        _rotate = obj.transform.eulerAngles;
    }

    public void SetRotate(Vector3 rotate)
    {
        _rotate = rotate;
    }

    public void SetRotate(float x, float y, float z)
    {
        _rotate = new Vector3(x, y, z);
    }

    /// ========================================================================
    /// color

    public Color GetColor(GameObject gameObject)
    {
        // The object argument is ignored here too.
        return _color;
    }

    public void SetColor(Color color)
    {
        _color = color;
    }

    /// ========================================================================
    /// wait

    public float GetWaitTime()
    {
        return _wait_time;
    }

    public void SetWaitTime(float time)
    {
        _wait_time = time;
    }

    /// ========================================================================
    /// motion

    public bool IsMotion()
    {
        // Scale and shake do not count toward this test. Every operand is evaluated, because the
        // operator is the non-short-circuit |.
        return _wait_time > 0 |          //waitだけは常に行われている状態
            _move_flg | 
            _move_offset_flg | 
            _rotate_flg |
            _fade_flg;
    }

    /// ========================================================================
    /// move

    public void Move(GameObject gameObject, Hashtable hashtable)
    {
        // The "to" entry must box exactly a Vector2, or this unboxing throws InvalidCastException.
        // The hash must also not already contain any key added below, because Hashtable.Add throws
        // on a duplicate.
        _move_to = (Vector2)hashtable["to"];
        
        // iTween uses this name for StopByName, and it calls the callbacks by method name on the
        // target objects through SendMessage. The passed object must therefore carry this
        // component, or _pos never changes.
        hashtable.Add("name",              "Move");
        hashtable.Add("onstart",           "MoveOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "MoveOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "MoveOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);

        // ValueTo hands each interpolated value to MoveOnUpdate. The flag is set right after the
        // call, so IsMove already reports true while the delay runs.
        iTween.ValueTo(gameObject, hashtable);
        
        _move_flg = true;
    }

    public void Move(
        GameObject             gameObject,
        Vector2                from,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // The delay is _wait_time as it is at this call; changing it later does not affect this
        // tween.
        Move(gameObject, iTween.Hash("from",     from,
                                     "to",       to,
                                     "time",     time,
                                     "easetype", easetype,
                                     "looptype", looptype,
                                     "delay",    _wait_time));
    }

    public void MoveSpeed(
        GameObject             gameObject,
        Vector2                from,
        Vector2                to,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // "speed" replaces "time", so the duration follows from the distance to travel.
        Move(gameObject, iTween.Hash("from",     from,
                                     "to",       to,
                                     "speed",    speed,
                                     "easetype", easetype,
                                     "looptype", looptype,
                                     "delay",    _wait_time));
    }

    public void MoveFrom(
        GameObject             gameObject,
        Vector2                from,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // Animates from the given point to the current _pos.
        Move(gameObject, from, _pos, time, easetype, looptype);
    }

    public void MoveSpeedFrom(
        GameObject             gameObject,
        Vector2                from,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        MoveSpeed(gameObject, from, _pos, speed, easetype, looptype);
    }

    public void MoveTo(
        GameObject             gameObject,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // Starts from the current _pos, so calling it mid-move begins wherever the running tween
        // has reached.
        Move(gameObject, _pos, to, time, easetype, looptype);
    }

    public void MoveSpeedTo(
        GameObject             gameObject,
        Vector2                to,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        MoveSpeed(gameObject, _pos, to, speed, easetype, looptype);
    }
    
    public void MoveStop(GameObject gameObject, bool a_update = true)
    {
        // With a_update true the position jumps to the move target; with false it stays where the
        // tween stopped. The completion callback is not called in either case.
        if (_move_flg || _pos != _move_to) {
            iTween.StopByName(gameObject, "Move");
            if ( a_update ) {
                _pos = _move_to;
            }
            _move_flg = false;
        }
    }

    public bool IsMove()
    {
        return _move_flg;
    }

    /// <summary>
    /// Called by iTween with each interpolated value. It writes only _pos, so _move_to keeps the
    /// target.
    /// </summary>
    private void MoveOnUpdate(Vector2 pos)
    {
        _pos = pos;
    }
    
    private void MoveOnStart()
    {
       this._move_on_start();
    }

    private void MoveOnComplete()
    {
        // The flag is cleared before the callback, so a callback that starts a new Move keeps the
        // flag that Move sets.
        _move_flg = false;

        _move_on_complete();
    }

    public void SetMoveOnCompleteFunction(DelegateFunc func)
    {
        // Replaces every callback registered earlier, including ones added with
        // AddMoveOnCompleteFunction.
        _move_on_complete = func;
    }

    public void AddMoveOnCompleteFunction(DelegateFunc func)
    {
        // Chains another callback; they run in the order they were added.
        _move_on_complete += func;
    }

    public void SetMoveOnStartFunction(DelegateFunc func)
    {
        _move_on_start = func;
    }
    
    public void AddMoveOnStartFunction(DelegateFunc func)
    {
        _move_on_start += func;
    }
       
    /// ========================================================================
    /// moveoffset

    public void MoveOffset(GameObject gameObject, Hashtable hashtable, int loop_num)
    {
        // The "looptype" entry must be present and box an iTween.LoopType, or the cast below
        // throws. All the overloads always supply one.
        _move_offset_to = (Vector2)hashtable["from"];
        _move_offset_loop_type = (iTween.LoopType)hashtable["looptype"];
        // Both counters restart for each new offset tween, so an earlier run's progress never
        // carries over.
        _move_offset_loop_num = loop_num;
        _move_offset_loop = 0;
        _move_offset_comp_count = 0;
        
        hashtable.Add("name",              "MoveOffset");
        hashtable.Add("onstart",           "MoveOffsetOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "MoveOffsetOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "MoveOffsetOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);

        iTween.ValueTo(gameObject, hashtable);
        
        _move_offset_flg = true;
    }

    public void MoveOffset(
        GameObject             gameObject,
        Vector2                from,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none,
        int                    loop_num = -1)
    {
        MoveOffset(gameObject, iTween.Hash("from",     from,
                                           "to",       to,
                                           "time",     time,
                                           "easetype", easetype,
                                           "looptype", looptype,
                                           "delay",    _wait_time),
                                            loop_num);
    }

    public void MoveOffsetFrom(
        GameObject             gameObject,
        Vector2                from,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none,
        int                    loop_num = -1)
    {
        // Animates from the given offset to the current _pos_offset.
        MoveOffset(gameObject, from, _pos_offset, time, easetype, looptype, loop_num);
    }

    public void MoveOffsetTo(
        GameObject             gameObject,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none,
        int                    loop_num = -1)
    {
        MoveOffset(gameObject, _pos_offset, to, time, easetype, looptype, loop_num);
    }
    
    public void MoveOffsetStop(GameObject gameObject, bool a_update = true)
    {
        // The same test as MoveStop, but on the offset. With a_update true the offset is restored
        // to the value recorded by MoveOffset.
        if (_move_offset_flg || _pos_offset != _move_offset_to) {
            iTween.StopByName(gameObject, "MoveOffset");
            if ( a_update ) {
                _pos_offset = _move_offset_to;
            }
            _move_offset_flg = false;
        }
    }

    public bool IsMoveOffset()
    {
        return _move_offset_flg;
    }

    private void MoveOffsetOnUpdate(Vector2 pos)
    {
        _pos_offset = pos;
    }
    
    private void MoveOffsetOnStart()
    {

    }

    private void MoveOffsetOnComplete()
    {
        // Every completion is counted. A loop tween counts one loop per completion; a pingPong
        // tween counts one per two completions. For example, pingPong with loop_num 2: completions
        // 1 to 4 give loops 0, 1, 1, 2, so the callback runs and the tween stops on the fourth
        // completion.
        _move_offset_comp_count++;

        if (_move_offset_loop_type == iTween.LoopType.loop ||
            (_move_offset_loop_type == iTween.LoopType.pingPong && (_move_offset_comp_count % 2) == 0)) {
            _move_offset_loop++;
        }
        
        // With the default of -1, the first completion calls the callback and clears the flag
        // without stopping the tween by name. A loop_num of 0 also ends at the first completion,
        // because any loop count is >= 0.
        if (_move_offset_loop_num != -1) {
            if (_move_offset_loop >= _move_offset_loop_num) {
                _move_offset_on_complete();

                iTween.StopByName(this.gameObject, "MoveOffset");
                _move_offset_flg = false;
            }
        }
        else {
            _move_offset_on_complete();
            _move_offset_flg = false;
        }
    }

    public void SetMoveOffsetOnCompleteFunction(DelegateFunc func)
    {
        _move_offset_on_complete = func;
    }
    
    public void AddMoveOffsetOnCompleteFunction(DelegateFunc func)
    {
        _move_offset_on_complete += func;
    }

    /// ========================================================================
    /// shake

    public void SetShakeBasePow(float base_pow)
    {
        // Scales every offset in the shake pattern; the change shows from the next pattern step
        // onward.
        _shake_base_pow = base_pow;
    }

    public void Shake(float pow)
    {
        // Calling this while already shaking only changes the strength; the pattern continues from
        // its current count.
        _shake_flg = true;
        _shake_pow = pow;
    }

    public void ShakeStop()
    {
        _shake_flg = false;
        // Resetting the counter makes the next Shake start at the first pattern step. The offset
        // is left as it is, but GetPos ignores it while the flag is off.
        _shake_frame_count = 0;
    }

    public bool IsShake()
    {
        return _shake_flg;
    }

    /// ========================================================================
    /// flip

    public void SetFlip(bool flip_flg)
    {
        _flip_flg = flip_flg;
    }

    public bool GetFlip()
    {
        return _flip_flg;
    }

    public void ReversFlip()
    {
        _flip_flg = !_flip_flg;
    }

    /// ========================================================================
    /// scale

    public void Scale(GameObject gameObject, Hashtable hashtable)
    {
        // The "to" entry must box exactly a Vector2. ScaleStop snaps to the value recorded here.
        _scale_to = (Vector2)hashtable["to"];
        
        hashtable.Add("name",              "Scale");
        hashtable.Add("onstart",           "ScaleOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "ScaleOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "ScaleOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);

        iTween.ValueTo(gameObject, hashtable);
        
        _scale_flg = true;
    }

    public void Scale(
        GameObject             gameObject,
        Vector2                from,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Scale(gameObject, iTween.Hash("from",     from,
                                      "to",       to,
                                      "time",     time,
                                      "easetype", easetype,
                                      "looptype", looptype,
                                      "delay",    _wait_time));
    }

    public void ScaleFrom(
        GameObject             gameObject,
        Vector2                from,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // Animates from the given scale to the current _scale.
        Scale(gameObject, from, _scale, time, easetype, looptype);
    }

    public void ScaleTo(
        GameObject             gameObject,
        Vector2                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Scale(gameObject, _scale, to, time, easetype, looptype);
    }
    
    public void ScaleStop(GameObject gameObject)
    {
        // Unlike the other Stop methods, this checks only the flag, and it always snaps to
        // _scale_to.
        if (_scale_flg) {
            iTween.StopByName(gameObject, "Scale");
            _scale = _scale_to;
            _scale_flg = false;
        }
    }

    public bool IsScale()
    {
        return _scale_flg;
    }

    private void ScaleOnUpdate(Vector2 scale)
    {
        _scale = scale;
    }
    
    private void ScaleOnStart()
    {

    }

    private void ScaleOnComplete()
    {
        // The flag is cleared before the callback, so a callback that starts a new Scale keeps its
        // flag.
        _scale_flg = false;
        
        _scale_on_complete();
    }

    public void SetScaleOnCompleteFunction(DelegateFunc func)
    {
        _scale_on_complete = func;
    }
           
    public void AddScaleOnCompleteFunction(DelegateFunc func)
    {
        _scale_on_complete += func;
    }
    
    /// ========================================================================
    /// rotate

    public void Rotate(GameObject gameObject, Hashtable hashtable)
    {
        // The "to" entry must box exactly a Vector3.
        _rotate_to = (Vector3)hashtable["to"];
        
        hashtable.Add("name",              "Rotate");
        hashtable.Add("onstart",           "RotateOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "RotateOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "RotateOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);

        // ValueTo interpolates each Euler component numerically. A turn from 350 to 10 therefore
        // passes back through 180 rather than crossing 0.
        iTween.ValueTo(gameObject, hashtable);
        
        _rotate_flg = true;
    }

    public void Rotate(
        GameObject             gameObject,
        Vector3                from,
        Vector3                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Rotate(gameObject, iTween.Hash("from",     from,
                                       "to",       to,
                                       "time",     time,
                                       "easetype", easetype,
                                       "looptype", looptype,
                                       "delay",    _wait_time));
    }

    public void RotateFrom(
        GameObject             gameObject,
        Vector3                from,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Rotate(gameObject, from, _rotate, time, easetype, looptype);
    }

    public void RotateTo(
        GameObject             gameObject,
        Vector3                to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Rotate(gameObject, _rotate, to, time, easetype, looptype);
    }

    public void RotateSpeed(GameObject gameObject, Hashtable hashtable)
    {
        // Identical to Rotate(GameObject, Hashtable), including the "Rotate" tween name, so
        // RotateStop ends tweens started either way. The speed overloads differ only in putting
        // "speed" into the hash.
        _rotate_to = (Vector3)hashtable["to"];
        
        hashtable.Add("name",              "Rotate");
        hashtable.Add("onstart",           "RotateOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "RotateOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "RotateOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);

        iTween.ValueTo(gameObject, hashtable);
        
        _rotate_flg = true;
    }

    public void RotateSpeed(
        GameObject             gameObject,
        Vector3                from,
        Vector3                to,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        RotateSpeed(gameObject, iTween.Hash("from",     from,
                                            "to",       to,
                                            "speed",    speed,
                                            "easetype", easetype,
                                            "looptype", looptype,
                                            "delay",    _wait_time));
    }

    public void RotateFromSpeed(
        GameObject             gameObject,
        Vector3                from,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // Animates from the given angles to the current _rotate.
        RotateSpeed(gameObject, from, _rotate, speed, easetype, looptype);
    }

    public void RotateToSpeed(
        GameObject             gameObject,
        Vector3                to,
        float                  speed,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        RotateSpeed(gameObject, _rotate, to, speed, easetype, looptype);
    }

    public void RotateStop(GameObject gameObject, bool update = true)
    {
        // With update false, the angles stay where the tween stopped.
        if (_rotate_flg || _rotate != _rotate_to) {
            iTween.StopByName(gameObject, "Rotate");
            if (update) {
                _rotate = _rotate_to;
            }
            _rotate_flg = false;
        }
    }

    public bool IsRotate()
    {
        return _rotate_flg;
    }

    private void RotateOnUpdate(Vector3 rotate)
    {
        _rotate = rotate;
    }
    
    private void RotateOnStart()
    {

    }

    private void RotateOnComplete()
    {
        // The flag is cleared before the callback, so a callback that starts a new rotation keeps
        // its flag.
        _rotate_flg = false;

        _rotate_on_complete();
    }

    public void SetRotateOnCompleteFunction(DelegateFunc func)
    {
         _rotate_on_complete = func;
    }

    public void AddRotateOnCompleteFunction(DelegateFunc func)
    {
        _rotate_on_complete += func;
    }
    
    /// ========================================================================
    /// fade

    public void Fade(GameObject gameObject, Hashtable hashtable)
    {
        // The "to" entry must box exactly a float. A boxed int or double makes this unboxing
        // throw, so pass 0f rather than 0.
        _fade_to = (float)hashtable["to"];
        
        hashtable.Add("name",              "Fade");
        hashtable.Add("onstart",           "FadeOnStart");
        hashtable.Add("onstarttarget",     gameObject);
        hashtable.Add("onupdate",          "FadeOnUpdate");
        hashtable.Add("onupdatetarget",    gameObject);
        hashtable.Add("oncomplete",        "FadeOnComplete");
        hashtable.Add("oncompletetarget",  gameObject);
        
        iTween.ValueTo(gameObject, hashtable);
        
        _fade_flg = true;
    }

    public void Fade(
        GameObject             gameObject,
        float                  from,
        float                  to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Fade(gameObject, iTween.Hash("from",     from, 
                                     "to",       to,
                                     "time",     time,
                                     "easetype", easetype,
                                     "looptype", looptype,
                                     "delay",    _wait_time));
    }

    public void FadeFrom(
        GameObject             gameObject,
        float                  from,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        // Animates from the given alpha to the current alpha.
        Fade(gameObject, from, _color.a, time, easetype, looptype);
    }

    public void FadeTo(
        GameObject             gameObject,
        float                  to,
        float                  time,
        iTween.EaseType        easetype,
        iTween.LoopType        looptype = iTween.LoopType.none)
    {
        Fade(gameObject, _color.a, to, time, easetype, looptype);
    }
    
    public void FadeStop(GameObject gameObject)
    {
        // For example, with alpha 0.5 and _fade_to 1 and no fade running, this still enters, sets
        // the alpha to 1 and calls StopByName.
        if (_fade_flg || _color.a != _fade_to) {
            iTween.StopByName(gameObject, "Fade");
            _color = new Color(_color.r, _color.g, _color.b, _fade_to);
            _fade_flg = false;
        }
    }

    public bool IsFade()
    {
        return _fade_flg;
    }

    private void FadeOnUpdate(float alpha)
    {
        // Only the alpha changes; the RGB stays as last set by SetColor.
        _color = new Color(_color.r, _color.g, _color.b, alpha);
    }

    private void FadeOnStart()
    {

    }

    private void FadeOnComplete()
    {
        // The flag is cleared before the callback, so a callback that starts a new Fade keeps its
        // flag.
        _fade_flg = false;
        
        _fade_on_complete();
    }

    public void SetFadeOnCompleteFunction(DelegateFunc func)
    {
         _fade_on_complete = func;
    }

    public void AddFadeOnCompleteFunction(DelegateFunc func)
    {
        _fade_on_complete += func;
    }
}
