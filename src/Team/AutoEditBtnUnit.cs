/*
 * A team-screen button for one auto-edit preset. Init stores the preset's id, title and
 * description from a data dictionary, and a press opens the auto-edit confirmation window with
 * those values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Team {
public class AutoEditBtnUnit : ButtonAction
{
    private string _title;            // 編成ボタンタイトル
    private string _text_info;        // 編成条件説明文

    /// <summary>
    /// -1 means the preset has no edit condition; Action returns early, so pressing does nothing.
    /// </summary>
    private int _edit_id = -1;        // AUTOEDITマスターID

    public void Init(IDictionary data)
    {
        // The keys edit_id, name and text_info must be present with int and string values, or the
        // casts throw.
        _edit_id = (int)data["edit_id"];
        _title = (string)data["name"];
        _text_info = (string)data["text_info"];
    }

    public override void Action()
    {
        Common.Log("Action() ----------------------------------------------------");

        // edit_id == -1 の場合は編成条件無しなので、処理なし
        if (_edit_id == -1) return;

        base.Action();
    }

    public override void OnMouseDown()
    {
        Common.Log("OnMouseDown() ----------------------------------------------------");
        base.OnMouseDown();
    }

    public override void OnMouseUp()
    {
        Common.Log("OnMouseUp() ----------------------------------------------------");
        base.OnMouseUp();
    }

    public override void OnMouseDrag()
    {
        base.OnMouseDrag();
    }

    public void Awake()
    {
        base.Awake();

        // Registers PushButton as this button's action, after the base Awake has run.
        base.SetActionFunction(new ButtonAction.DelegateFunc(this.PushButton));
    }

    public void PushButton()
    {
        // ボタン状態初期化
        ResetState();

        TeamMenuManager.AutoEdit.Open(this._edit_id, this._title, this._text_info);
    }
}
}
