/*
 * Unity component that forwards primary mouse or touch presses to a TouchManager and handles app
 * suspend and resume. Init must run first, since Update only calls Touch once _touch is set. On
 * pause it stops BGM and looping sound effects and records the time. On resume it restarts sound,
 * resets the Noah retry counter and shifts TimeManager's base time back by the time spent
 * suspended. OnApplicationPauseNoah separately suspends and reconnects the Noah client.
 */
using GameLib;
using NoahUnity;
using UnityEngine;

namespace GameLib
{
    public class GameMgrMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Set only when a pause is recorded, so a resume without a matching pause leaves the base
        /// time unchanged.
        /// </summary>
        private bool _suspend_time_flg = false;
        private System.DateTime _suspend_time;
        private GameObject _obj_touch;
        private TouchManager _touch;
        private HttpLoader _http_loader = new HttpLoader();

        // 今はNoah専用.今後第二のドメインフロントが出てきたら、同種のものが出来る
        public bool IsAllowResumeHttpRequest
        {
            get;
            set;
        }

        private void Awake()
        {
        }

        private void Start()
        {
            IsAllowResumeHttpRequest = true;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (_touch != null)
                {
                    _touch.Touch();
                }
            }
        }

        public void Init()
        {
            // Instantiates the Touch prefab under this object and keeps it across scene loads; the
            // prefab must carry a TouchManager, or GetComponent returns null and the Init call on
            // it throws.
            _obj_touch = Instantiate(Resources.Load("Prefabs/Common/Touch")) as GameObject;
            _obj_touch.transform.parent = this.gameObject.transform;
            DontDestroyOnLoad(_obj_touch);
            _touch = _obj_touch.GetComponent<TouchManager>();
            _touch.Init();
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // サスペンド中は音停止
                // BGMの再生を止めて、
                AudioManager am = SingletonMonoBehaviour2<AudioManager>.GetInstance();
                am.StopSoundBgm(0f);
                // ループSEも止める
                AudioManager.SuspendLoopSe();

                // サスペンドされた時間を記録
                this._suspend_time = System.DateTime.Now;
                this._suspend_time_flg = true;
            }
            else
            {
                Common.Log2("obretia1406 resume start", 1);

                // サウンド再開
                AudioManager am = SingletonMonoBehaviour2<AudioManager>.GetInstance();
                am.RestartSoundBgm();
                AudioManager.ResumeLoopSe();
                NoahHandler.retryCnt = 0;

                if (this._suspend_time_flg)
                {
                    System.DateTime wResume = System.DateTime.Now;
                    System.TimeSpan wTimeSpan = TimeManager.DiffTime(_suspend_time, wResume);
                    // Example: a 30-second suspend gives AddBaseTime(-30); a zero or negative span
                    // adds nothing.
                    if (wTimeSpan.TotalSeconds > 0)
                    {
                        TimeManager.AddBaseTime((float)-wTimeSpan.TotalSeconds);
                    }

                    this._suspend_time_flg = false;
                }

                Common.Log2("obretia1406 resume end", 1);
            }
        }


        public void OnApplicationPauseNoah(bool flag)
        {
            // true closes the banner before suspending; false resumes and then connects again with
            // NoahHandler's keys and no callbacks.
            if (flag == true)
            {
                //このままの状態でバナーを閉じる(events : 35)
                Noah.Instance.CloseBanner();
                //***********↑停止処理↑************
                Noah.Instance.Suspend();
            }
            else
            {
                //***********↓復帰処理↓***********//
                Common.Log2("Noah Resume Connect", 1);

                Noah.Instance.Resume();

                //復帰時に再度Noahへの接続を行います
                Noah.Instance.Connect(NoahHandler.consumer_key, NoahHandler.secret_key, NoahHandler.action_id,
                null,
                null);

            }
        }
    }
}
