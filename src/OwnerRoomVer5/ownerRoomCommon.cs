/*
 * Holds two parts. OwnerroomFlick turns mouse or touch input into press, release and click
 * callbacks, plus swipe callbacks registered by angle with AddFlickEvent. The OwnerRoomVer5
 * notification classes each decide in StartNotification whether to show something. OnMouseDown
 * starts a touch through Down, and Update then calls Hold on each held frame or Up on the release
 * frame. Hold may fire a swipe mid-drag and end the touch early. Each notification either sets
 * _isFinish at once or sets it when its UI closes, so the caller polls IsFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using static StdChara;
using Adv;
using System.Collections;




/// <summary>
/// Pairs a swipe angle with a callback. ValidateFlickDeg accepts angles within
/// _validity_flick_deg_range either side of _deg.
/// </summary>
[System.Serializable]
public class OwnerroomFlickCallBackRule
{
	// Swipe directions in OwnerroomFlick's angles: up 0, right 90, down 180, left 270.
	public static class FlickType
	{
		public const int RIGHT = 90;
		public const int LEFT = 270;
	}

	public int _deg;
	public Callback _callback;

	public delegate void Callback();
}

public class OwnerroomFlick : MonoBehaviour
{
	public delegate void Callback();

	[SerializeField]
	private float _validity_touch_time = 0.5f;

	[SerializeField]
	private float _validity_touch_distance = 20;

	[SerializeField]
	private float _validity_flick_min_distance = 30;

	[SerializeField]
	private float _validity_flick_max_distance = 300;

	[SerializeField]
	private int _validity_flick_deg_range = 20;

	public Callback _click_callback;
	public Callback _on_mouse_up_callback;
	public Callback _on_mouse_down_callback;

    private float _touch_time = 0;
    private bool _is_touch = false;
    private Vector3 _touch_position = new Vector3();
	private bool _is_flick = false;
    
	private List<OwnerroomFlickCallBackRule> _rules = new List<OwnerroomFlickCallBackRule>();

	public virtual void Awake()
	{
		// These values overwrite the serialized ones whatever the inspector holds: minimum
		// distance 50, maximum 450, angle range 50.
		_validity_flick_min_distance = 50;
		_validity_flick_max_distance = 450;
		_validity_flick_deg_range = 50;

   
	}


	/// <summary>
	/// Unity calls this when the mouse button is pressed over this object's Collider.
	/// </summary>
	public virtual void OnMouseDown()
	{

		Down();
	}


    private void Update()
    {
        // On the release frame Up runs instead of Hold.
        if (this.IsTouchUp())
        {
            this.Up();
            return;
        }

        this.Hold();
    }



	private void Down()
	{
		if (null != _on_mouse_down_callback)
		{
			_on_mouse_down_callback();
		}

		// Records where and when the touch began, in screen pixels and seconds.
		_touch_position = Input.mousePosition;
		_touch_time = Time.time;
		_is_touch = true;
		// Reset only here. After a swipe, IsFlick stays true until the next press.
		_is_flick = false;
	}

	private void Hold()
	{
        if (!_is_touch)
        {
            return;
        }

        Vector3 current_mouse_position = Input.mousePosition;
        float touch_distance = Vector3.Distance(_touch_position, current_mouse_position);
        int deg = this.getDeg(_touch_position,current_mouse_position);
        
        // Once the drag passes the minimum distance, the first matching rule fires and _is_touch
        // is cleared. Up then returns early on release, so no up callback, click or second swipe
        // follows.
        if (this.ValidateFlick())
		{
			foreach (OwnerroomFlickCallBackRule rule in _rules)
			{
				if (this.ValidateFlickDeg(rule._deg, deg))
				{
					// Rules are tried in insertion order and the first match wins. With range 50,
					// RIGHT covers 41 to 139 and LEFT covers 221 to 319, so those two cannot
					// overlap.
					rule._callback();
					//リリースまでタッチしているでそ☆
					_is_flick = true;
					_is_touch = false;
					break;
				}
			}
		}
	}

	private void Up()
	{
		if (!_is_touch)
		{
			return;
		}

		// The up callback fires before the click and swipe checks.
		if (null != _on_mouse_up_callback)
		{
			_on_mouse_up_callback();
		}

		Vector3 current_mouse_position = Input.mousePosition;
        float touch_time = Time.time - _touch_time;
        float touch_distance = Vector3.Distance(_touch_position, current_mouse_position);
        int deg = this.getDeg(_touch_position,current_mouse_position);

		// A click needs a hold of at most 0.5 s and a move of at most 20 px. For example, 0.3 s
		// and 12 px is a click, but 0.6 s is not.
		if (null != _click_callback && this.ValidateTouch(touch_time, touch_distance))
		{
			_click_callback();
		}

		// Catches a swipe whose distance crossed the threshold only on the release frame, since
		// Hold does not run on that frame.
		if(this.ValidateFlick())
		{
			foreach (OwnerroomFlickCallBackRule rule in _rules)
			{
                if (this.ValidateFlickDeg(rule._deg, deg))
				{
					rule._callback();
					_is_flick = true;
					break;
				}
			}
		}

		_is_touch = false;
    }


    /// <summary>
    /// クリック操作が有効か
    /// </summary>
    /// <param name="deltaTime"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    private bool ValidateTouch(float deltaTime,float distance)
    {
        // The limits are inclusive, so exactly 0.5 s or exactly 20 px still counts as a click.
        if (_validity_touch_time < deltaTime)
        {
            return false;
        }

        if (_validity_touch_distance < distance)
        {
            return false;
        }

        return true;
    }




	/// <summary>
	/// スワイプ操作が、スワイプの長さとして成立しているか
	/// </summary>
	/// <returns></returns>
	public bool IsFlickLength()
	{
		var current_mouse_position = Input.mousePosition;
        var touch_distance = Vector3.Distance(this._touch_position, current_mouse_position);
		// The distance must be strictly greater than the minimum. After Awake, 50 px fails and 51
		// px passes.
		if (_validity_flick_min_distance < touch_distance)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// スワイプ操作が有効か
    /// </summary>
    /// <returns></returns>
    private bool ValidateFlick()
    {
        var current_mouse_position = Input.mousePosition;
        var touch_distance = Vector3.Distance(this._touch_position, current_mouse_position);
        if (_validity_flick_min_distance < touch_distance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 動的に作成した、スワイプの判定が有効か
    /// </summary>
    /// <param name="ruleDeg"></param>
    /// <param name="deg"></param>
    /// <returns></returns>
    private bool ValidateFlickDeg(int ruleDeg,int deg)
    {
        // For ruleDeg 90 and range 50, the open interval is 40 to 140, so 40 itself fails. The
        // second pass adds 360 for rules near 0: ruleDeg 0 first tries -50 to 50, then 310 to 410,
        // so 330 matches.
        int minDeg = ruleDeg - _validity_flick_deg_range;
        int maxDeg = ruleDeg + _validity_flick_deg_range;

        //渡された判定に入っているか
        if (minDeg < deg && deg < maxDeg)
        {
            return true;
        }

        //判定更新
        minDeg += 360;
        maxDeg += 360;

        //もう一度判定
        return (minDeg < deg && deg < maxDeg);
    }

    /// <summary>
    /// 角度を取得
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <returns></returns>
    private int getDeg(Vector3 pos1,Vector3 pos2)
    {
        // Gives 0 to 360 in degrees, measured from start to current position. Dragging right gives
        // Atan2(-d,0) = -90, so 180-90 = 90. Dragging left gives 270, down gives 180, and up gives
        // 360 or 0.
        return Mathf.RoundToInt(180 + Mathf.Atan2(pos1.x - pos2.x, pos1.y - pos2.y) * Mathf.Rad2Deg);
    }

    
	//フリックできたか
	public bool IsFlick()
	{
		return _is_flick;
	}
	//クリックできたかどうか（フリック判定全てを見てからじゃないと正しいフリック判定にならない）
	public bool IsClick()
	{
        // Uses the current pointer position and time, not the values at release.
        var current_mouse_position = Input.mousePosition;
        var touch_time = Time.time - _touch_time;
        var touch_distance = Vector3.Distance(this._touch_position, current_mouse_position);
        var deg = this.getDeg(this._touch_position, current_mouse_position);

        return this.ValidateTouch(touch_time, touch_distance);
    }

	/// <summary>
	/// Rules are appended. A later rule with the same angle as an earlier one never fires, because
	/// matching stops at the first hit.
	/// </summary>
	public void AddFlickEvent(int deg, OwnerroomFlickCallBackRule.Callback callback)
	{
		var rule = new OwnerroomFlickCallBackRule();
		rule._deg = deg;
		rule._callback = callback;
		_rules.Add(rule);
	}

	public void SetClickCallback(Callback func)
	{ 
		// Each setter replaces any earlier callback, so only one is kept per event.
		_click_callback = func;
	}

	public void SetOnMouseUpCallback(Callback func)
	{
		_on_mouse_up_callback = func;
	}

	public void SetOnMouseDownCallback(Callback func)
	{
		_on_mouse_down_callback = func;
	}

	//指でフリックした割合割り出し
	public float GetFlickPercentage()
	{
		// The ratio of drag distance to the minimum swipe distance, with no clamping. After Awake,
		// 25 px gives 0.5 and 100 px gives 2.0.
		float v = Vector3.Distance(_touch_position, Input.mousePosition);
		float flick_hiritsu = v / _validity_flick_min_distance;
		return flick_hiritsu;
	}

    private bool IsTouchUp()
	{

		// A release counts only while a touch is active: mouse button 0 is not held and no touches
		// remain.
		bool is_touch_old = _is_touch;
		if (!is_touch_old)
		{
			return false;
		}

		return (!Input.GetMouseButton(0) && !(0 < Input.touchCount));
	}
}



//#############################################################################################
//　お知らせ管理
//#############################################################################################
namespace OwnerRoomVer5 {
    //============================================
    //基底クラス
    //============================================
    public abstract class NotificationBase {
        /// <summary>
        /// Subclasses set this when their notification has ended. It starts false.
        /// </summary>
        protected bool _isFinish = false;
        public abstract void StartNotification();
        public bool IsFinish() { return _isFinish; }
    }

    //============================================
    //情報初取得時
    //============================================
    class NotificationInfomation : NotificationBase {
        private OwnerRoomVer5Manager _ownerRoomManager;

        public NotificationInfomation(OwnerRoomVer5Manager ownerRoomManager) {
            _ownerRoomManager = ownerRoomManager;
        }

        /// <summary>
        /// Compares the stored boot date with today as yyyyMMdd strings. On the first boot of a day
        /// it zeroes the information count, stores now as the last-seen time, saves today as the
        /// boot date and opens the information menu. Otherwise it finishes at once.
        /// </summary>
        public override void StartNotification() {
            string today = TimeManager.GetNowTime("yyyyMMdd");
            string boot = UserData.getBootTime();
            //オブジェクトにアクセスにして検証
            if (boot != today)
            {

                DateTime dt = TimeManager.GetNowDateTime();//DateTime型の初期化。

                UserInfo.GetInstance().LastSawInformationTime = dt;//UserInfoスクリプトに、最終確認日時に今の日付をセットする
                UserInfo.GetInstance().InformationNum = 0;//お知らせ件数に0をセットする
                UserData.setViewInfoDatetime(dt);//内部変数の更新（先にリストが再生成されているのでリストの中身は0）

                today = TimeManager.GetNowTime("yyyyMMdd");
                UserData.setBootTime(today);

                // Finishes only when the menu calls CloseFunc.
                GameMgr.GetInstance().GetMenu().OpenInfomation(CloseFunc);
            } else{ 
                _isFinish = true;
            }
		}
        private void CloseFunc()
        {
            _isFinish = true;
        }
    }
    //============================================
    //期間限定ガチャコード当選時
    //============================================
    class NotificationCode : NotificationBase {
        public NotificationCode() {

        }

        public override void StartNotification() {
            UserInfo userData = UserInfo.GetInstance();
            bool isAlert = false;

            // Alerts only when there is at least one code data entry.
            if(GameMgr.GetInstance().GetCodeDataNum() > 0) {
               isAlert = true; 
            }

            if(!isAlert) {
                _isFinish = true;
                return;
            }

            // The coroutine runs on the system MonoBehaviour, since this plain class cannot run
            // coroutines itself.
            GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(NotificationCoroutine());
        }

        private IEnumerator NotificationCoroutine() {
            GameObject noticeCodeResultObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/OwnerRoom/Notification/NotificationCodeResult"));
            NoticeCodeResult noticeCodeResult = noticeCodeResultObj.GetComponent<NoticeCodeResult>();
            noticeCodeResult.Open();
            AudioManager.PlaySe("se_0112");
            // Waits each frame until the result object deactivates itself, then destroys it and
            // finishes.
            while(true) {
                if(!noticeCodeResultObj.activeSelf) {
                    break;
                }

                yield return 0;
            }

            if(noticeCodeResultObj != null) {
                UnityEngine.Object.Destroy(noticeCodeResultObj);
            }

            _isFinish = true;
            yield break;
        }
    }

    //============================================
    //エクスペディション完了時
    //============================================
    class NotificationExpedition : NotificationBase {
        public NotificationExpedition() {

        }

        public override void StartNotification() {
            UserInfo userData = UserInfo.GetInstance();
            bool isAlert = false;

            GameLib.ExpeditionData.ExditionUserData expeditionUserData = Singleton<UserDataManager>.GetInstance()._expeditionData;
            // Alerts once: the expedition must be in progress, not yet notified, and past its end
            // time. SetNotificationEndOn marks it notified, so later checks skip it.
            if (!expeditionUserData.IsNotificationEnd() && expeditionUserData.IsNowExpedition()) {
                DateTime nowDateTime = TimeManager.GetNowDateTime();
                // Truncation to int means at least one whole second must have passed. At 0.5 s
                // past the end, the value is 0 and there is no alert.
                if((int)(nowDateTime - expeditionUserData._endTime).TotalSeconds > 0) {
                    isAlert = true;
                    expeditionUserData.SetNotificationEndOn();
                }
            }
            if(!isAlert) {
                _isFinish = true;
                return;
            }

            GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(NotificationCoroutine());
        }

        private IEnumerator NotificationCoroutine() {
            GameObject animObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/OwnerRoom/Notification/NotificationExpedition"));
            Animator anim = animObj.GetComponent<Animator>();
            animObj.SetActive(true);
            AudioManager.PlaySe("se_0112");
            while(true) {
                AnimatorStateInfo animInfo = anim.GetCurrentAnimatorStateInfo(0);
                // normalizedTime of 3 or more means the current state has run three times its
                // length before the object is destroyed.
                if(animInfo.normalizedTime >= 3) {
                    break;
                }

                yield return 0;
            }

            UnityEngine.Object.Destroy(animObj);
            _isFinish = true;
            yield break;
        }
    }


}
