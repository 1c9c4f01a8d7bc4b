/*
 * Runs named repeating timers on a hidden singleton GameObject that is created on first use. Each
 * name holds a tick counter, an interval and a list of callbacks. A single coroutine advances
 * every counter once per wait, runs a timer's callbacks when its count reaches its interval, and
 * then resets the count. The coroutine starts when the first timer is registered and stops when
 * the last one is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Timer管理クラス
/// シーンをまたいで使用する。（Singleton）
/// </summary>
public class TimeCounter : SingletonMonoBehaviour<TimeCounter> {

	#region public
	/// <summary>
	/// タイマーオブジェクト取得
	/// タイマーが未生成であれば新規生成する
	/// 生成はこの関数を呼んでください
	/// </summary>
	/// <returns>指定したタイマーオブジェクトクラス</returns>
	public static TimeCounter GetTimer(bool a_create = true) {
		// Passing false never creates the object. Stop, pause and resume use that so they do
		// nothing when no timer exists.
		if (_timer == null && a_create) {
			_timer_obj = new GameObject("sys:" + typeof(TimeCounter).Name);
			_timer = _timer_obj.AddComponent<TimeCounter>();
		}
		return _timer;
	}

	/// <summary>
	/// タイマー機能スタート！
	/// </summary>
	/// <param name="a_name">タイマー名（StopTimerで使用する）</param>
	/// <param name="a_interval">何秒毎にコールバックをかけるかを指定する</param>
	/// <param name="a_action">コールバック（アクション）</param>
	/// <param name="a_same_add">同一タイマー名を複数登録するか</param>
	public static void StartTimer(string a_name, int a_interval, System.Action a_action, bool a_same_add = false) {
		TimeCounter timer = GetTimer();
		if (timer != null) {
			// An existing name with a_same_add true appends the callback to that timer. The timer
			// keeps its original interval, and a_interval is ignored.
			if (timer._counter.ContainsKey(a_name) && (a_same_add == false)) {
				//全く同じ名前の物は登録しない　処理する必要性はない
				return ;
			}
			if (IsTimer(a_name) == false) {
				timer._counter.Add(a_name, new Dictionary<string, int>() { { "counter", 0 }, { "interval", a_interval } });
				timer._callback.Add(a_name, new List<System.Action>() { a_action });
			} else {
				timer._callback[a_name].Add(a_action);
			}
			// A count of 1 means this call added the first timer, so the shared coroutine is not
			// yet running.
			if (timer._counter.Count == 1) {
				//初のタイマー登録の場合はコルーチンスタート
				timer.StartCoroutine("UpdateTime");
			}
		}
	}

	/// <summary>
	/// タイマー機能ストップ！
	/// </summary>
	/// <param name="a_name">停止させたいタイマーの名前</param>
	public static void StopTimer(string a_name) {
		TimeCounter timer = GetTimer(false);
		if (timer != null) {
			if (timer._counter.ContainsKey(a_name) == false) {
				//タイマ機能に登録されていない
				return;
			}
			timer._counter.Remove(a_name);
			timer._callback.Remove(a_name);
			if (timer._counter.Count == 0) {
				//タイマ全停止したので
				timer.StopCoroutine("UpdateTime");
			}
		}
	}

	/// <summary>
	/// タイマー機能　一次停止
	/// </summary>
	public static void PauseTimer() {
		TimeCounter timer = GetTimer(false);
		if (timer != null) {
			timer._pause = true;
		}
	}

	/// <summary>
	/// タイマー機能　再開
	/// </summary>
	public static void ResumeTimer() {
		TimeCounter timer = GetTimer(false);
		if (timer != null) {
			timer._pause = false;
		}
	}

	/// <summary>
	/// タイマー登録確認
	/// </summary>
	/// <param name="a_name">タイマー名</param>
	/// <returns>trueなら</returns>
	public static bool IsTimer(string a_name) {
		// Calls GetTimer with creation on, so checking a name creates the timer object if it does
		// not exist yet.
		TimeCounter timer = GetTimer();
		if (timer != null) {
			return timer._counter.ContainsKey(a_name);
		}
		return false;
	}
	#endregion

	#region private
	static GameObject _timer_obj;
	static TimeCounter _timer = null;
	protected bool _pause;
	Dictionary<string, Dictionary<string, int>> _counter = new Dictionary<string, Dictionary<string, int>>();
	Dictionary<string, List<System.Action>> _callback = new Dictionary<string, List<System.Action>>();
	//コルーチン
	IEnumerator UpdateTime() {
		TimeCounter timer = TimeCounter.GetTimer();
		while (true) {
            // While paused, no counter advances and the loop yields one frame at a time.
            while (_pause) {
                yield return 0;
            }
		    // The keys are copied first so callbacks can stop timers during the loop. The
		    // ContainsKey checks skip any timer removed mid-pass.
		    string[] keys = new string[timer._counter.Keys.Count];
			timer._counter.Keys.CopyTo(keys, 0);
			foreach (string key in keys) {
				if (timer._counter.ContainsKey(key)) {
					timer._counter[key]["counter"]++;
					// Interval counts ticks, not seconds. With interval 3, the callbacks run on
					// every third tick, and each tick is followed by a wait of
					// TimeManager.GetNextSec() seconds.
					if (timer._counter[key]["counter"] >= timer._counter[key]["interval"]) {
						//カウント終了時のみコールバック
						if (timer._callback.ContainsKey(key)) {
							foreach (System.Action callback in timer._callback[key]) {
								callback();
							}
							if (timer._counter.ContainsKey(key)) {
								//実行したアクション追加してたら動かない
								timer._counter[key]["counter"] = 0;
							}
						}
					}
				}
			}
			yield return new WaitForSeconds(TimeManager.GetNextSec());
		}
	}
	#endregion
}
