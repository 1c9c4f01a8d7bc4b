/*
 * Runs a three-panel review prompt. Init binds six buttons and hides the dialog, and Open resets
 * it to the top panel and shows it. Each panel's buttons either switch panels through SetStage or
 * finish through Comp, whose action code means: 0 just closes, 1 closes and opens the store page,
 * and 2 closes and opens the contact form. Every finish, a cancel included, first posts the
 * exe_review request, waits for it behind the indicator panel, and clears UserInfo.ReviewFlg
 * before closing.
 */
using GameLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ConfirmHinaReview : ConfirmBase
{
    /// <summary>
    /// NONE is the state before the first Open. SetStage has no case for it, so setting NONE would
    /// leave the panels as they were.
    /// </summary>
    public enum STAGE
    {
        NONE = -1,

        TOP,
        REVIEW,
        FEEDBACK,
    };


    [HeaderAttribute("■トップ")]
    [SerializeField] private GameObject _obj_top;
    [SerializeField] private ButtonAction _button_top_to_review;
    [SerializeField] private ButtonAction _button_top_to_feedback;

    [SerializeField, HeaderAttribute("■レビュー")]
    private GameObject _obj_review;
    [SerializeField] private ButtonAction _button_review_to_review;
    [SerializeField] private ButtonAction _button_review_to_close;

    [SerializeField, HeaderAttribute("■フィードバック")]
    private GameObject _obj_feedback;
    [SerializeField] private ButtonAction _button_feedback_to_feedback;
    [SerializeField] private ButtonAction _button_feedback_to_close;


    //-------------------------------------------------------------

    private STAGE _stage = STAGE.NONE;

    /// <summary>
    /// One loader is reused across runs, and CompCoroutine calls Startup before adding the request
    /// each time.
    /// </summary>
    private HttpLoader _http_loader = new HttpLoader();

    //-------------------------------------------------------------

    public void Init()
    {
        // トップからレビューへ
        _button_top_to_review.SetDecisionState(ButtonAction.State.NONE);
        // Top-panel buttons only move between panels. The other four pass their action code to
        // Comp.
        _button_top_to_review.SetActionFunction(() =>
        {
            SetStage(STAGE.REVIEW);
        });

        // トップからフィードバックへ
        _button_top_to_feedback.SetDecisionState(ButtonAction.State.NONE);
        _button_top_to_feedback.SetActionFunction(() =>
        {
            SetStage(STAGE.FEEDBACK);
        });

        // レビュー登録
        _button_review_to_review.SetDecisionState(ButtonAction.State.NONE);
        _button_review_to_review.SetActionFunction(() =>
        {
            Comp(1);
        });

        // レビューキャンセル
        _button_review_to_close.SetDecisionState(ButtonAction.State.NONE);
        _button_review_to_close.SetActionFunction(() =>
        {
            Comp(0);
        });

        // フィードバック登録
        _button_feedback_to_feedback.SetDecisionState(ButtonAction.State.NONE);
        _button_feedback_to_feedback.SetActionFunction(() =>
        {
            Comp(2);
        });

        // フィードバックキャンセル
        _button_feedback_to_close.SetDecisionState(ButtonAction.State.NONE);
        _button_feedback_to_close.SetActionFunction(() =>
        {
            Comp(0);
        });

        // The dialog starts hidden and appears only once Open is called.
        Off();
    }


    public void Open()
    {
        // Panel visibility is set before On, so the dialog opens on the top panel even if it was
        // last closed on another one.
        SetStage(STAGE.TOP);

        On();
    }


    private void SetStage(STAGE a_stage)
    {
        _stage = a_stage;

        // For TOP, REVIEW and FEEDBACK, exactly one of the three panel objects ends up active.
        switch (_stage)
        {
            case STAGE.TOP:
                {
                    _obj_top.SetActive(true);
                    _obj_review.SetActive(false);
                    _obj_feedback.SetActive(false);
                }
                break;

            case STAGE.REVIEW:
                {
                    _obj_top.SetActive(false);
                    _obj_review.SetActive(true);
                    _obj_feedback.SetActive(false);
                }
                break;

            case STAGE.FEEDBACK:
                {
                    _obj_top.SetActive(false);
                    _obj_review.SetActive(false);
                    _obj_feedback.SetActive(true);
                }
                break;
        }
    }


    private void Comp(int a_to_action)
    {
        StartCoroutine(CompCoroutine(a_to_action));
    }


    private IEnumerator CompCoroutine(int a_to_action)
    {
        // インジケータ開始
        GameMgr.GetInstance().StartIndicatorPanel();

        // The request carries no parameters, so the endpoint is not told which button was chosen.
        Dictionary<string, object> param = new Dictionary<string, object>();

        // ロード開始
        _http_loader.Startup();
        _http_loader.AddRequest("exe_review",
            Common.GetWebServerURL("web/ownerroom/exe_review.php"),
            param,
            HttpRequest2.SIMPLE_MODE.NONE,
            true
        );
        _http_loader.StartRequest();
        
        // ロード待ち
        while (!_http_loader.IsCmpAll())
        {
            yield return null;
        }

        // インジケータ停止
        GameMgr.GetInstance().EndIndicatorPanel();

        UserInfo user_info = Singleton<UserInfo>.GetInstance();
        // The flag is cleared for every action code, including 0 from either cancel button.
        user_info.ReviewFlg = 0;

        Off();

        // URLs are opened after Off, so the dialog is already hidden when the external page takes
        // over.
        if (a_to_action == 1)
        {
            Application.OpenURL("market://details?id=com.example.teamapp");
        }
        else if (a_to_action == 2)
        {
            string contact_url = "web/contact/contact_input.php";
            string id = UserData.GetUserId().ToString();
            string url = Common.GetWebPageServerURL(contact_url);
            // The platform enum is sent as its integer value and escaped, after c_type=2 and the
            // user id; for example, a platform value of 1 yields platform=1.
            string platform = ((int)Common.GetPlatformType()).ToString();
            url = Common.AddURLGetQuery(url, "c_type=2");
            url = Common.AddURLGetQuery(url, "id=" + id);
            url = Common.AddURLGetQuery(url, "platform=" + WWW.EscapeURL(platform));
            url = Common.AddURLGetQuery(url, "version=" + Common.GetBinVersion());
            Application.OpenURL(url);
        }
    }


    // Use this for initialization
    private void Awake()
    {
        // Each lifecycle method here only forwards to ConfirmBase.
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
