/*
 * Loads and runs the Twitter account-linking dialog. The factory instantiates the prefab and wires
 * its close button. StartConnection_Coroutine then performs the PIN-based token exchange through
 * TwitterMgr. It returns at once if an access token already exists; otherwise it fetches a request
 * token and loops: it waits for a submitted PIN, requests an access token, and on failure shows an
 * error and asks again. Closing the dialog hides it, and the PIN wait treats this as abandoning
 * the attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TwitterConnectionDlg : MonoBehaviour {
    private bool _is_connection_success;
    private GameObject _main_obj;

    /// <summary>
    /// Startup runs before the optional reparenting. SetParent with false keeps the prefab's local
    /// transform values under the new parent.
    /// </summary>
    public static TwitterConnectionDlg CreateTwitterConnectionDlg(GameObject parent_obj = null, bool is_camera_active = true) {
        var obj = Resources.Load<GameObject>("Prefabs/TwitterConnection/TwitterConnectionCertification");
        var dlg_obj = Instantiate<GameObject>(obj);
        var ret = Common.Add_OR_GetComponent<TwitterConnectionDlg>(dlg_obj);
        ret.Startup(is_camera_active);
        if(parent_obj != null)
        {
            dlg_obj.transform.SetParent(parent_obj.transform, false);
        }
        return ret;
    }

    public void Delete() {
        DestroyObject(this.gameObject);
    }

    /// <summary>
    /// The dialog camera may be missing from the prefab; when it is found, is_camera_active
    /// switches it on or off.
    /// </summary>
    public void Startup(bool is_camera_active)
    {
        _main_obj = Common.GetFindGameObj_formPath(this.gameObject, "MainObj");
        GameObject btn_close = Common.GetFindGameObj_formPath(_main_obj, "ButtonClose");
        ButtonAction act = btn_close.GetComponent<ButtonAction>();
        act.SetActionFunction(() =>
        {
            this.gameObject.SetActive(false);
        });
        GameObject camera = Common.GetFindGameObj_formPath(_main_obj, "Dialog Camera");
        if(camera != null)
        {
            camera.SetActive(is_camera_active);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}

    private void CloseDlg()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// mono hosts the request-token and error-panel coroutines. is_save_local_data decides whether
    /// LocalData is saved after a successful link.
    /// </summary>
    public IEnumerator StartConnection_Coroutine(MonoBehaviour mono, bool is_save_local_data = true) {
        _is_connection_success = false;
        _main_obj.SetActive(true);

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        GameLib.LocalData local_data = game_mgr.Loacl_data;

        TwitterMgr twitter_mgr = Singleton<TwitterMgr>.GetInstance();

        GameObject ok_btn = Common.GetFindGameObj_formPath(_main_obj, "code_issue/btn_code_issue");
        ButtonAction ok_btn_act = ok_btn.GetComponent<ButtonAction>();

        GameObject input_obj = Common.GetFindGameObj_formPath(_main_obj, "input_code");
        InputTextField input_obj_text = input_obj.GetComponent<InputTextField>();

        if(twitter_mgr.IsAccessToken())
        {
            _is_connection_success = true;
            yield break;
        }
        
        game_mgr.StartIndicatorPanel(0.5f);
        // リクエストトークンとPINコードページを取得
        yield return mono.StartCoroutine(twitter_mgr.StartGetRequestTokenAndPinCodePage_Coroutine(this));
        // Without a request token no PIN can be checked, so the indicator is closed and the
        // attempt ends unsuccessfully.
        if(!twitter_mgr.IsRequestToken())
        {
            game_mgr.EndIndicatorPanel();
            _is_connection_success = false;
            yield break;
        }

        game_mgr.EndIndicatorPanel();
        while (true) {
            _is_connection_success = false;
            string input_pin_code = string.Empty;
            // Each pass installs the callback again with a fresh, empty input_pin_code, so the PIN
            // from a failed try is not reused.
            ok_btn_act.SetActionFunction(() =>
            {
                input_pin_code = input_obj_text.GetText();
            });

            // PINコードが入力されるのを待つ。
            while (string.IsNullOrEmpty(input_pin_code)) {
                // The close button deactivates this object, which ends the wait and the whole
                // attempt without a token.
                if (!this.gameObject.activeInHierarchy) {
                    yield break;
                }
                yield return null;
            }

            game_mgr.StartIndicatorPanel(0.5f);
            yield return StartCoroutine( twitter_mgr.StartGetAccessToken_Coroutine(this, input_pin_code));
            game_mgr.EndIndicatorPanel();
            _is_connection_success = twitter_mgr.IsAccessToken();
            if (_is_connection_success) {
                if (is_save_local_data == true) {
                    local_data.Save();
                }
                break;
            }
            // After the error panel is dismissed, the loop repeats and waits for a new PIN.
            yield return mono.StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine("Twitter連携に失敗しました。\nPINコードを確認してください。", _main_obj));
        }
        
        yield return null;
    }
}
