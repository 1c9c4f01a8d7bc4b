/*
 * Shows the Twitter link status menu and lets the user start linking or clear the link. Startup
 * creates a separate coroutine host object, wires the three buttons and fills in the status
 * through UpdateParam. UpdateParam switches between the linked screen name with a clear button and
 * an unregistered label with a link button. Linking hides this menu, runs TwitterConnectionDlg on
 * the host, then shows the menu again and refreshes it. CreateTwitterMenuDlg_Coroutine waits for
 * the close button and then destroys both the menu and the host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TwitterMenuDlg : MonoBehaviour {
    private GameObject _link_clear;
    private GameObject _code_issue;

    private GameObject _parent_obj;
    private bool _is_end;

    private MonoBehaviour _sys_mono;

    public static TwitterMenuDlg CreateTwitterMenuDlg(GameObject parent_obj = null) {
        var obj = Resources.Load<GameObject>("Prefabs/TwitterConnection/TwitterConnection");
        var dlg_obj = Instantiate<GameObject>(obj);
        var ret = Common.Add_OR_GetComponent<TwitterMenuDlg>(dlg_obj);
        ret.Startup();
        // Startup has already run at this point; its handlers read _parent_obj only later, when a
        // button is pressed.
        ret._parent_obj = parent_obj;
        if (parent_obj != null) {
            dlg_obj.transform.SetParent(parent_obj.transform, false);
        }
        return ret;
    }

    public static IEnumerator CreateTwitterMenuDlg_Coroutine(MonoBehaviour mono, GameObject parent_obj = null) {
        TwitterMenuDlg dlg = TwitterMenuDlg.CreateTwitterMenuDlg(parent_obj);
        // The loop ends only after the close button sets _is_end; Delete then removes the menu and
        // its coroutine host.
        while (dlg.IsEnd() == false) {
            yield return null;
        }
        dlg.Delete();
    }

    public void Delete() {
        // The host object is created by Startup, so Delete requires that Startup has run.
        DestroyObject(_sys_mono.gameObject);
        DestroyObject(this.gameObject);
    }
    private IEnumerator StartClearCoroutine() {
        TwitterMgr twitter_mgr = Singleton<TwitterMgr>.GetInstance();
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        game_mgr.StartIndicatorPanel(0.5f);
        
        yield return StartCoroutine(twitter_mgr.ClearData_Coroutine());

        // LocalData is saved only after TwitterMgr finishes clearing, and the labels are refreshed
        // before the indicator closes.
        game_mgr.Loacl_data.Save();

        UpdateParam();

        game_mgr.EndIndicatorPanel();
    }

    public void Startup() {

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        GameObject obj = game_mgr.CreateSysObj("twitter_coroutine");
        _sys_mono = obj.AddComponent<CoroutineHost>();

        TwitterMgr twitter_mgr = Singleton<TwitterMgr>.GetInstance();

        _link_clear = Common.GetFindGameObj_formPath(this.gameObject, "link_clear");

        GameObject btn_link_clear = Common.GetFindGameObj_formPath(_link_clear, "btn_link_clear");
        ButtonAction btn_link_clear_act  = btn_link_clear.GetComponent<ButtonAction>();
        btn_link_clear_act.SetActionFunction(() =>
        {
            StartCoroutine(StartClearCoroutine());
        });

        _code_issue = Common.GetFindGameObj_formPath(this.gameObject, "code_issue");

        GameObject btn_code_issue = Common.GetFindGameObj_formPath(_code_issue, "btn_code_issue");
        ButtonAction btn_code_issue_act = btn_code_issue.GetComponent<ButtonAction>();
        btn_code_issue_act.SetActionFunction(() =>
        {
            // This runs on _sys_mono because tmp_StartConnection deactivates this GameObject, and
            // Unity stops the coroutines of an inactive object.
            _sys_mono.StartCoroutine(tmp_StartConnection(_sys_mono));
        });

        GameObject btn_close = Common.GetFindGameObj_formPath(this.gameObject, "ButtonClose");
        ButtonAction btn_close_act = btn_close.GetComponent<ButtonAction>();
        btn_close_act.SetActionFunction(() => 
        {
            _is_end = true;
            this.gameObject.SetActive(false);
        });

        UpdateParam();
    }

    private IEnumerator tmp_StartConnection(MonoBehaviour mono)
    {
        TwitterConnectionDlg dlg = TwitterConnectionDlg.CreateTwitterConnectionDlg(_parent_obj);
        var pos = dlg.gameObject.transform.localPosition;
        // Places the connection dialog 0.01 lower in local z than this menu.
        pos.z = this.gameObject.transform.localPosition.z - 0.01f;
        dlg.gameObject.transform.localPosition = pos;
        // The menu stays hidden while the connection coroutine runs. It reappears and refreshes
        // whether the link succeeded or the dialog was closed.
        this.gameObject.SetActive(false);
        yield return mono.StartCoroutine(dlg.StartConnection_Coroutine(mono));
        dlg.Delete();
        this.gameObject.SetActive(true);
        UpdateParam();
    }

    public bool IsEnd() {
        return _is_end;
    }

    /// <summary>
    /// IsReadyTweet selects which section is visible, so exactly one of code_issue and link_clear
    /// is active after each call.
    /// </summary>
    private void UpdateParam() {
        TwitterMgr twitter_mgr = Singleton<TwitterMgr>.GetInstance();
        if (twitter_mgr.IsReadyTweet()) {
            Common.SetFindTextVal2(this.gameObject, "user_name/text_detail", twitter_mgr.GetAccessToken().ScreenName, 0);
            _code_issue.SetActive(false);
            _link_clear.SetActive(true);
        } else {
            Common.SetFindTextVal2(this.gameObject, "user_name/text_detail", "未登録", 0);
            _code_issue.SetActive(true);
            _link_clear.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
