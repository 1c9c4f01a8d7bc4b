/*
 * The Text is looked up only once, in Awake, so one added later is never registered; if none is
 * found, both hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自分と同じゲームオブジェクトについてるラベルをUITextMgrに自動登録する
/// </summary>
[DisallowMultipleComponent]
public class UITextTargetMe : MonoBehaviour {
    private Text _target = null;

    protected void Awake()
    {
        _target = gameObject.GetComponent<Text>();
        if( _target != null ) { UITextMgr.GetInstance().AddObretiaUIText( _target ); }
    }

    protected void OnDestroy()
    {
        if ( _target != null ) { UITextMgr.GetInstance().RemoveObretiaUIText( _target ); }
    }
}
