/*
 * Shows two message lines in a tweet-confirmation dialog and waits until the user closes it or
 * presses the transmission button. Only the transmission button sets the post flag. SetTweetMsg
 * and SetTweetMsgSub must be called before the coroutine starts, because their values are written
 * into the text fields at its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweetDlg_VH100 : TweetDlg {
    private string _msg;
    private string _msg_sub;
    private bool _is_post_ok = false;
    private bool _is_cancel = false;
    public override IEnumerator StartTweetConfirmationCoroutine() {
        // Reset so that a dialog shown a second time does not report the previous answer.
        _is_post_ok = false;
        bool is_cmp = false;
        Common.SetFindTextVal2(this.gameObject, "twitter_transmission_dialog/dialog/text/dytext_tweet_detail", _msg, 0);
        Common.SetFindTextVal2(this.gameObject, "twitter_transmission_dialog/dialog/text/dytext_tweet_detail2", _msg_sub, 0);
        GameObject close_btn = Common.GetFindGameObj_formPath(this.gameObject, "twitter_transmission_dialog/dialog/ButtonClose");
        ButtonAction close_btn_act = close_btn.GetComponent<ButtonAction>();
        // Closing hides the dialog and ends the wait, but _is_post_ok stays false, so the caller
        // sees the tweet as not posted.
        close_btn_act.SetActionFunction(() =>
        {
            this.gameObject.SetActive(false);
            is_cmp = true;
        });
        GameObject btn = Common.GetFindGameObj_formPath(this.gameObject, "twitter_transmission_dialog/dialog/btn_transmission");
        ButtonAction btn_act = btn.GetComponent<ButtonAction>();
        btn_act.SetActionFunction(() =>
        {
            _is_post_ok = true;
            this.gameObject.SetActive(false);
            is_cmp = true;
        });

        // Both callbacks capture the local is_cmp, and polling it once per frame keeps the
        // coroutine alive until either button fires.
        while (is_cmp == false) {
            yield return null;
        }
    }
    public override void SetTweetMsg(string msg) {
        this._msg = msg;
    }
    public override void SetTweetMsgSub(string msg_sub) {
        this._msg_sub = msg_sub;
    }
    public override bool IsPostOk() {
        return _is_post_ok;
    }
    public override bool IsCancel() {
        return _is_cancel;
    }
}
