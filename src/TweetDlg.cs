/*
 * Base tweet-confirmation dialog whose members all do nothing, so IsPostOk and IsCancel report
 * false unless a subclass overrides them.
 */
using UnityEngine;
using System.Collections;

public class TweetDlg : MonoBehaviour {
    public virtual IEnumerator StartTweetConfirmationCoroutine() {
        yield return null;
    }
    public virtual bool IsPostOk() {
        return false;
    }
    public virtual void Delete() {
        Object.Destroy(this);
    }
    public virtual void SetTweetMsg(string msg) {
    }
    public virtual void SetTweetMsgSub(string msg_sub) {
    }
    public virtual bool IsCancel() {
        return false;
    }
}
