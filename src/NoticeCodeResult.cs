/*
 * Shows the results of entered codes one at a time. Open takes the first unread entry from
 * GameMgr's code data, starts the success or failure coroutine for it and returns. Each coroutine
 * plays an entry animation, enables its button only after that animation ends, waits for a press,
 * plays an exit animation, marks the entry read and calls Open again. When no unread entry
 * remains, Open hides the mask and this object and releases the assets loaded under
 * ASSET_CTRL_KEY.
 */
using GameLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NoticeCodeResult : MonoBehaviour
{
    /// <summary>
    /// Every reward load, the load-completion check and the final release use this key, so they
    /// refer to the same group of assets.
    /// </summary>
    private const string ASSET_CTRL_KEY = "NoticeCodeResult";


    [SerializeField]
    private GameObject _obj_mask = null;

    [SerializeField]
    private GameObject _obj_result_ok = null;
    [SerializeField]
    private AnimationCallback _anim_callback_result_ok = null;
    [SerializeField]
    private ButtonAction _button_result_ok = null;
    [SerializeField]
    private TextUnit _text_result_ok_title = null;
    [SerializeField]
    private GameObject _obj_parent_result_ok = null;

    [SerializeField]
    private GameObject _obj_result_ng = null;
    [SerializeField]
    private AnimationCallback _anim_callback_result_ng = null;
    [SerializeField]
    private ButtonAction _button_result_ng = null;
    [SerializeField]
    private TextUnit _text_result_ng_title = null;


    //-------------------------------------------------------------

    private bool _mask_flg = false;

    /// <summary>
    /// Reward icons are pooled across results, so later successes reuse them.
    /// </summary>
    private List<ObjectIcon> _icon_list = new List<ObjectIcon>();

    //-------------------------------------------------------------

    public void Open()
    {
        gameObject.SetActive(true);

        Dictionary<int, CodeData> notice_data_list = GameMgr.GetInstance().GetCodeDataArray();

        // 未表示の情報を取得
        foreach (var CodeData in notice_data_list.Values)
        {
            // Entries are checked in the dictionary's enumeration order, and only the first unread
            // one is handled per call. A _result of 0 means success; any other value means
            // failure.
            if (!CodeData._read_flg)
            {
                if (!_mask_flg) _obj_mask.SetActive(true);

                if (CodeData._result == 0)
                {
                    StartCoroutine(SuccessCoroutine(CodeData));
                }
                else
                {
                    StartCoroutine(FailCoroutine(CodeData));
                }
                // Returning here leaves the object and mask shown, and the coroutine's closing
                // call to Open continues the chain.
                return;
            }
        }

        // 未表示が無いので終了
        _obj_mask.SetActive(false);
        // This is also reached on the first call when nothing is unread, so opening with no
        // pending results hides the screen at once.
        gameObject.SetActive(false);

        // アセット解放
        Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY);
    }


    // 失敗
    private IEnumerator FailCoroutine(CodeData a_code_data)
    {
        // One flag is shared by the button and the animation callback. Each wait resets it, and
        // the callback is swapped between steps so that only the intended source can end each
        // wait.
        bool flg = false;
        Animator anim = _anim_callback_result_ng.GetComponent<Animator>();

        // 情報を反映
        _text_result_ng_title.SetText("【" + a_code_data._event_name + "】");

        // 決定ボタンが押されるまでループ
        _button_result_ng._invalid_flg = true;
        // The button starts disabled, so a press during the entry animation cannot end the first
        // wait early.
        _button_result_ng.SetDecisionState(ButtonAction.State.NONE);
        _button_result_ng.SetActionFunction(() =>
        {
            flg = true;
        });

        // アニメーションコールバック
        _anim_callback_result_ng.SetCallbackAnimationFinish(() =>
        {
            flg = true;
        });
        // This bool pair is set before the panel is activated, and the reverse pair later starts
        // the exit. The finish callback ends each animation wait.
        anim.SetBool("restart", true);
        anim.SetBool("out", false);

        GameObject obj_message = Common.GetFindGameObj_formPath(_obj_result_ng, "animation_base/text_error");
        if (obj_message != null)
        {
            TextUnit message = obj_message.GetComponent<TextUnit>();
            if (message != null)
            {
                message.SetText(a_code_data._error_msg);
            }
        }

        _obj_result_ng.SetActive(true);
        _obj_result_ok.SetActive(false);

        // アニメーション待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;

        // With an empty finish callback, only the button press can end the next wait.
        _anim_callback_result_ng.SetCallbackAnimationFinish(() =>
        {
        });

        _button_result_ng._invalid_flg = false;

        // 決定ボタン待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;

        // Disabled again, so a further press cannot end the exit-animation wait early.
        _button_result_ng._invalid_flg = true;

        // アニメーションコールバック
        _anim_callback_result_ng.SetCallbackAnimationFinish(() =>
        {
            flg = true;
        });
        anim.SetBool("restart", false);
        anim.SetBool("out", true);

        // アニメーション待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;


        // The entry is marked read only after the exit animation. Open is then called from inside
        // this coroutine, so the next result starts before this coroutine ends.
        _obj_result_ng.SetActive(false);


        // 表示フラグON
        GameMgr.GetInstance().SetCodeDataReadFlg(a_code_data._event_id, true);

        // もう一回
        Open();
    }


    // 成功
    private IEnumerator SuccessCoroutine(CodeData a_code_data)
    {
        bool flg = false;
        Animator anim = _anim_callback_result_ok.GetComponent<Animator>();

        // 情報を反映
        _text_result_ok_title.SetText("【" + a_code_data._event_name + "】");

        _button_result_ok._invalid_flg = true;
        _button_result_ok.SetDecisionState(ButtonAction.State.NONE);
        _button_result_ok.SetActionFunction(() =>
        {
            flg = true;
        });

        // 報酬プレハブをロード
        List<ObjectManager.ObjectData> reward_list = a_code_data._reward;
        // Types 1, 2, 3 and 5 each start a load under ASSET_CTRL_KEY, and any other type loads
        // nothing. Type 1 splits its id with StdChara.CharaFormat into chara id, pose and costume;
        // type 2 loads the item with its own id; types 3 and 5 load the fixed item ids 4 and 1.
        foreach (ObjectManager.ObjectData obj_data in reward_list)
        {
            switch (obj_data._type)
            {
                case 1:
                    // The id is turned into a string and parsed, so a non-numeric id throws
                    // FormatException.
                    Dictionary<string, int> chara = StdChara.CharaFormat(int.Parse(obj_data._id.ToString()));
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this,
                        chara["chara_id"],
                        chara["pose"],
                        chara["costume"],
                        ASSET_CTRL_KEY
                    );
                    break;

                case 2:
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, int.Parse(obj_data._id.ToString()), ASSET_CTRL_KEY);
                    break;

                case 3:
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, 4, ASSET_CTRL_KEY);
                    break;

                case 5:
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, 1, ASSET_CTRL_KEY);
                    break;
            }
        }

        // ロード待ち
        while (!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY))
        {
            // Icons are set only after every load under the key has ended.
            yield return null;
        }

        // アイコンを表示
        for (int i = 0; i < reward_list.Count; i++)
        {
            // Icons are created only when the pool is too small and reused afterwards; extra
            // pooled icons are hidden below.
            if (i >= _icon_list.Count)
            {
                // プレハブを生成
                GameObject obj_icon = Object.Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
                // New icons are parented under the reward container and get their SetLayer call
                // once, at creation; reused icons keep that setup.
                obj_icon.transform.parent = _obj_parent_result_ok.transform;
                obj_icon.transform.localPosition = Vector3.zero;

                ObjectIcon icon = obj_icon.GetComponent<ObjectIcon>();

                // マスク背面に表示
                icon.SetLayer("Effect", "front", 80);

                _icon_list.Add(icon);
            }

            // 報酬をセット
            _icon_list[i].SetIcon(reward_list[i], ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH);
            // Icons are spaced 1.26 units apart along x from the container origin; for example,
            // three rewards sit at 0, 1.26 and 2.52.
            _icon_list[i].transform.localPosition = new Vector3(i * 1.26f, 0.0f, 0.0f);
            _icon_list[i].gameObject.SetActive(true);
        }
        for (int i = reward_list.Count; i < _icon_list.Count; i++)
        {
            _icon_list[i].gameObject.SetActive(false);
        }

        // アニメーションコールバック
        _anim_callback_result_ok.SetCallbackAnimationFinish(() =>
        {
            flg = true;
        });
        anim.SetBool("restart", true);
        anim.SetBool("out", false);

        _obj_result_ok.SetActive(true);
        _obj_result_ng.SetActive(false);

        // アニメーション待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;

        // 決定ボタン待ち
        _anim_callback_result_ok.SetCallbackAnimationFinish(() =>
        {
        });

        _button_result_ok._invalid_flg = false;

        // 決定ボタン待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;

        _button_result_ok._invalid_flg = true;

        // アニメーションコールバック
        _anim_callback_result_ok.SetCallbackAnimationFinish(() =>
        {
            flg = true;
        });
        anim.SetBool("restart", false);
        anim.SetBool("out", true);

        // アニメーション待ち
        while (!flg)
        {
            yield return null;
        }
        flg = false;

        _obj_result_ok.SetActive(false);


        // 表示フラグON
        GameMgr.GetInstance().SetCodeDataReadFlg(a_code_data._event_id, true);

        // もう一回
        Open();
    }
}
