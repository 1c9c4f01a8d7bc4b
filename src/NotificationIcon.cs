/*
 * Wraps a notification badge made of an unread count text and an exclamation mark under one parent
 * object. SetNum decides which of the two shows, or hides the whole badge.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLib;

/// <summary>
/// インスタンス時にTextuICameraへの用意が必要なので
/// NotificationはGameMgrにて設定する
/// 先に初期化をしてから生成をしなければならない
/// </summary>
public class NotificationIcon
{
  GameObject _notificationObj;
  Text _text;
  GameObject _exclamationObj;
  int _num;

  /// <summary>
  /// prefab のセットを渡す
  /// </summary>
  public NotificationIcon( GameObject obj )
  {
    _notificationObj = obj;
    // Children are found by name, and the text is registered with GameMgr, so GameMgr must be set
    // up before this constructor runs.
    _text = Common.GetFindGameObj( _notificationObj, "Text_unread" ).GetComponent<Text>();
    GameMgr.GetInstance().AddCanvasText( _text );
    _exclamationObj = Common.GetFindGameObj( _notificationObj, "exclamation" );
  }

  public NotificationIcon( GameObject obj, Text text, GameObject exclamation )
  {
    _notificationObj = obj;
    _text = text;
    _exclamationObj = exclamation;
  }

  public void SetNum( int num )
  {
    _num = num;
    _text.text = _num.ToString();

    // The text is updated even when the badge is hidden. Example: 0 hides the badge, 42 shows the
    // number, and 1000 or more shows the exclamation instead.
    if( num <= 0 ) _notificationObj.SetActive( false );
    else if( num < 1000 ) EnableNum();
    else EnableExclamation();
  }
  
  public void EnableNum()
  {
    _notificationObj.SetActive( true );
    _text.gameObject.SetActive( true );
    _exclamationObj.SetActive( false );
  }

  public void EnableExclamation()
  {
    _notificationObj.SetActive( true );
    _text.gameObject.SetActive( false );
    _exclamationObj.SetActive( true );
  }

  /// <summary>
  /// 親から入れば良い気もする
  /// 一応
  /// </summary>
  public void SetActive( bool isActive )
  {
    _notificationObj.SetActive( isActive );
  }
}
