/*
 * Drives the club-house page. Start binds the scene-change buttons and registers two callbacks on
 * the serialized Chara.CharaStatus, and the paging system calls OnAnimationStart and
 * OnAnimationEnd as pages slide. The status and zoom callbacks toggle the owner-room button, so
 * that button follows the character view's mode. Page 1 is this page: the object is shown as soon
 * as a slide towards it begins, and it is hidden only once a slide away has finished.
 */
using System;
using GameLib;
using UnityEngine;

public class ClubHouseBehaviour : MonoBehaviour, Paging.PagingElementCallBackInterface
{
    [SerializeField]
    private ButtonAction _btnOwnerRoom;

    [SerializeField]
    private Chara.CharaStatus _chara_status;

    private ButtonAction _btnScenario;      // シナリオボタン
    private ButtonAction _btnDress;         // 着せ替えボタン
    private ButtonAction _btnChgSkill;      // スキル変更ボタン
    private ButtonAction _btnPresent;       // プレゼントボタン
    private ButtonAction _btnCharaList;     // キャラ詳細ボタン


	// ---------------------------------------------
	// initialize
	// ---------------------------------------------
    void Start () {
        // 着替え
        if (_btnDress)
        {
            // Each button is wired only when its reference is non-null, and every handler fades to
            // its scene with the same 0.2 and -0.2 arguments.
            _btnDress.SetActionFunction(() => {
                FadeManager.Instance.LoadLevel("", 0.2f, -0.2f);
            });
        }

        // スキル変更
        if (_btnChgSkill)
        {
            _btnChgSkill.SetActionFunction(() => {
                FadeManager.Instance.LoadLevel("", 0.2f, -0.2f);
            });
        }

        // プレゼント
        if (_btnPresent)
        {
            _btnPresent.SetActionFunction(() => {
                FadeManager.Instance.LoadLevel("present", 0.2f, -0.2f);
            });
        }

        // シナリオ
        if (_btnScenario)
        {
            _btnScenario.SetActionFunction(() => {
                FadeManager.Instance.LoadLevel("scenario_select", 0.2f, -0.2f);
            });
        }

        // キャラ詳細
        if (_btnCharaList)
        {
            _btnCharaList.SetActionFunction(() =>
            {
                FadeManager.Instance.LoadLevel("chara_list", 0.2f, -0.2f);
            });
        }

        // コールバック登録
        SetCallbackStatus(FuncCallbackStatus);
        // Both registrations go through the null-checked setters below, so with no _chara_status
        // assigned neither callback is attached.
        SetCallbackZoom(FuncCallbackZoom);
    }
	
    
	// ---------------------------------------------
	// update
	// ---------------------------------------------
    void Update () {
	}


    /// <summary>
    /// キャラステータスを取得
    /// </summary>
    public Chara.CharaStatus GetCharaStatus()
    {
        return _chara_status;
    }


    /// <summary>
    /// キャラデータの読み込み
    /// </summary>
    public void SetCharaData(int a_man_id)
    {
        if (_chara_status)
        {
            // Init receives the id before UpdateData runs, so the refresh works on the newly
            // selected character.
            _chara_status.Init(a_man_id);
            _chara_status.UpdateData();
        }
    }


    /// <summary>
    /// ステータスコールバックセット
    /// </summary>
    public void SetCallbackStatus(System.Action a_action)
    {
        if (_chara_status)
        {
            _chara_status.SetCallbackStatus(a_action);
        }
    }


    /// <summary>
    /// ズームコールバックセット
    /// </summary>
    public void SetCallbackZoom(System.Action a_action)
    {
        if (_chara_status)
        {
            _chara_status.SetCallbackZoom(a_action);
        }
    }


    /// <summary>
    /// ステータスコールバック
    /// </summary>
    public void FuncCallbackStatus()
    {
        // Called back by _chara_status. _btnOwnerRoom has no null check here, so it must be
        // assigned in the inspector.
        _btnOwnerRoom.gameObject.SetActive(true);
    }


    /// <summary>
    /// ズームコールバック
    /// </summary>
    public void FuncCallbackZoom()
    {
        _btnOwnerRoom.gameObject.SetActive(false);
    }


    /// <summary>
    /// 移動アニメーション開始時の処理
    /// </summary>
    /// <param name="beforePage">移動前のページ</param>
    /// <param name="afterPage">移動先のページ</param>
    public void OnAnimationStart(int beforePage, int afterPage) 
    {
        // Showing the page at the start lets the incoming slide be seen. Hiding is left to
        // OnAnimationEnd, so the outgoing slide stays visible until it finishes.
        if (afterPage == 1) 
        {
            gameObject.SetActive(true);
        }
        else 
        {
            // 非表示はアニメーション終了時に行う
        }
    }

    /// <summary>
    /// 移動アニメーション終了時の処理
    /// </summary>
    /// <param name="beforePage">移動前のページ</param>
    /// <param name="afterPage">移動先のページ</param>
    public void OnAnimationEnd(int beforePage, int afterPage) 
    {
        if (afterPage == 1) 
        {
            this.gameObject.SetActive(true);
            // The button's renderer is switched together with the page, apart from the GameObject
            // active state that the status and zoom callbacks control.
            _btnOwnerRoom.gameObject.GetComponent<Renderer>().enabled = true;
        }
        else 
        {
            this.gameObject.SetActive(false);
            _btnOwnerRoom.gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
