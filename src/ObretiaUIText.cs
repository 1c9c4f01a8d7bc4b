/*
 * Registering through UITextMgr means that every live instance has FontTextureChanged called on it
 * whenever Unity rebuilds a dynamic font texture.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UnityEngine.UI.Textを継承した独自のUIText
/// Awake()でUITextMgrに自分自身を登録する
/// OnDestroy()でUITextMgrから自分自身の登録を解除する
/// </summary>
public class ObretiaUIText : Text {
    protected override void Awake()
    {
        base.Awake();
        UITextMgr.GetInstance().AddObretiaUIText(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UITextMgr.GetInstance().RemoveObretiaUIText(this);
    }
}
