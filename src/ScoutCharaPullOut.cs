/*
 * Runs a short burst effect in which pooled objects are thrown from the world origin with random
 * force, and reports back through a callback when the burst ends. Init builds the pool and stores
 * the callback but leaves the effect stopped. Reset starts a run. Update then counts frames,
 * throws the next pooled object each time the randomly scheduled frame passes, and calls the
 * callback once the frame count reaches the finish limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoutCharaPullOut : SingletonMonoBehaviour<ScoutCharaPullOut>
{
    /// <summary>
    /// Update adds one to the timer per frame, so this limit and the interval below are in frames,
    /// not seconds.
    /// </summary>
    private const int FINISH_TIME = 150; // 終了時間
    private const int PULL_OUT_OBJ_NUM = 15; // 飛び出すオブジェクトの数
    private const int PULL_OUT_TIME_BASE = 30; // 飛び出す時間

    private int _touch_cnt;

    private int _timer;

    [SerializeField]
    private float
        _force_x_min = 100f;

    [SerializeField]
    private float
        _force_x_max = 200f;

    [SerializeField]
    private float
        _force_y_min = 100f;

    [SerializeField]
    private float
        _force_y_max = 200f;

    /// <summary>
    /// Frame number after which the next throw happens; it is first set to 30–39 frames by Init or
    /// Reset.
    /// </summary>
    private int
        _auto_pull_out_time = 0;

    private bool _update_flg;

    // 飛び出しオブジェクト
    private List<GameObject>
        _pull_obj = new List<GameObject>();

    // 終了フック
    private Library_SpriteStudio.FunctionCallBackPlayEnd _calll_back;

    /// <summary>
    /// Update does nothing until Reset sets the run flag, and it stops again after the callback
    /// fires.
    /// </summary>
    private void Update()
    {
        if (!_update_flg) {
            return;
        }

        _timer++;

        if (_timer > _auto_pull_out_time) {
            // Random.Range with int arguments excludes its upper bound, so each gap is 30 to 39
            // frames. For example, a throw at frame 31 with a roll of 4 schedules the next one
            // after frame 65.
            _auto_pull_out_time = _timer + PULL_OUT_TIME_BASE + Random.Range(0, 10);
            PullOut();
        }

        // The check comes after the throw, so a throw can still happen on the last frame. The
        // stored callback is called directly with null, so one must have been set by Init or
        // SetEndFunc.
        if (isFinish()) {
            _update_flg = false;
            _calll_back(null);
        }
    }

    /// <summary>
    /// Each call instantiates and appends fifteen more prefab copies to the pool and sets each
    /// one's render layer; only Delete empties the list.
    /// </summary>
    public void Init(int layer, Library_SpriteStudio.FunctionCallBackPlayEnd call_back)
    {
        _auto_pull_out_time = PULL_OUT_TIME_BASE + Random.Range(0, 10);
        _timer = 0;
        _update_flg = false;
        _calll_back = call_back;

        for (int i = 0; i < PULL_OUT_OBJ_NUM; i++) {
            GameObject obj = Instantiate(Resources.Load("Prefabs/Scout/scout_pull_out_obj")) as GameObject;
            obj.GetComponent<ScoutPullOutObj>().Init(layer);
            _pull_obj.Add(obj);
        }
    }

    public void SetEndFunc(Library_SpriteStudio.FunctionCallBackPlayEnd func)
    {
        _calll_back = func;
    }

    public bool isFinish()
    {
        return _timer >= FINISH_TIME;
    }

    public void PullOut()
    {
        CreatePullOutObj();
    }

    private void CreatePullOutObj()
    {
        if (_pull_obj.Count == 0) {
            return;
        }

        // The throw counter is never reset by Reset, so throws keep cycling through the pool
        // across runs; the sixteenth throw (counter 15) reuses slot 0.
        int index = _touch_cnt % PULL_OUT_OBJ_NUM;
        GameObject obj = _pull_obj[index];
        Rigidbody2D body = obj.GetComponent<Rigidbody2D>();

        obj.GetComponent<ScoutPullOutObj>().SetActive(true);
        obj.transform.position = Vector3.zero;
        // Moving the object back to the origin and clearing its velocity stops any leftover motion
        // from an earlier flight from adding to the new push.
        body.velocity = Vector2.zero;

        float force_x = Random.Range(_force_x_min, _force_x_max);
        float force_y = Random.Range(_force_y_min, _force_y_max);
        Vector2 force = new Vector2(force_x, force_y);
        // With no mode given, AddForce uses ForceMode2D.Force, so the final speed depends on the
        // body's mass and the physics step.
        body.AddForce(force);

        _touch_cnt++;
    }

    // 画面外に出たか
    public bool isOutDisp(GameObject obj)
    {
        bool is_out = false;
        // An object counts as off screen once its world y drops below -10; the x position is not
        // checked.
        is_out = obj.transform.position.y < -10f;
        return is_out;
    }

    /// <summary>
    /// Starts or restarts a run: the frame count goes back to zero and a new first throw is
    /// scheduled. The pool is left as it is.
    /// </summary>
    public void Reset()
    {
        _timer = 0;
        _update_flg = true;
        _auto_pull_out_time = PULL_OUT_TIME_BASE + Random.Range(0, 10);
    }

    /// <summary>
    /// Tells every pooled object to delete its animation unit, then empties the list so later
    /// throws return early.
    /// </summary>
    public void Delete()
    {
        for (int i = 0; i < _pull_obj.Count; i++) {
            _pull_obj[i].GetComponent<ScoutPullOutObj>().Delete();
        }
        _pull_obj.Clear();
    }

    public void SetActive(bool active = true)
    {
    }
}
