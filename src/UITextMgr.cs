/*
 * Keeps a list of UI Text components. Whenever Unity rebuilds any font's texture, it calls
 * FontTextureChanged on each listed Text so the Text rebuilds its geometry. The handler is
 * subscribed to the static Font.textureRebuilt event in the constructor, and components join or
 * leave the list from their Awake and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UIのTextで動的に文字情報を作って使用した時にテクスチャリビルダーのコールバックからFontTextureChangedを呼び出す管理クラス
/// ObretiaUITextクラスからAddとRemoveを行います
/// </summary>
public class UITextMgr : Singleton<UITextMgr> {
    List<Text> _ui_text_list = new List<Text>();
	
	public UITextMgr()
    {
        Font.textureRebuilt += OnTextureRebuilt;
    }

    public void AddObretiaUIText( Text obretia_ui_text ) {
        // Duplicates are not checked, so a Text added twice is notified twice and needs two
        // removals.
        _ui_text_list.Add( obretia_ui_text );
    }

    public void RemoveObretiaUIText( Text obretia_ui_text ) {
        _ui_text_list.Remove( obretia_ui_text );
    }

    /// <summary>
    /// 文字情報のクリアを行う
    /// 使用しているフォントオブジェクトのtextureRebuildをハンドリングしていない場合はこれを外部から、
    /// ハンドリングしてる場合はOnTextureRebuiltから呼び出す必要があるpublic func
    /// </summary>
    public void FontTextureChanged() {
        for ( int i = 0; i < _ui_text_list.Count; ++i  ) {
            _ui_text_list[i].FontTextureChanged();
        }
    }

    /// <summary>
    /// 動的にFonttextureを作成する時に呼び出されるFontの静的デリゲートの登録
    /// </summary>
    /// <param name="font"></param>
    void OnTextureRebuilt( Font font ) {
        // The rebuilt font is ignored; every registered Text is notified regardless of which font
        // it uses.
        FontTextureChanged();
    }
}
