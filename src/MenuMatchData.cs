/*
 * Pairs a menu banner record with its event and picks the transition string for the given time.
 */
using UnityEngine;
using System;

/// <summary>
/// アプリのメニュー画面の中央左端のバナーデータ
/// </summary>
public class MenuMatchData
{
  public MenuMatchDataM _menuMatchDataM;
  public EventDataM _eventDataM;
  public string _transition = string.Empty;
  public Texture _menuMatchImg;

  public MenuMatchData( MenuMatchDataM menuMatchDataM, EventDataM eventDataM, DateTime dateTime ){
    _menuMatchDataM = menuMatchDataM;
    _eventDataM = eventDataM;

    // Without an event, the transition is the default league value, with a separate value for the
    // bottom-left slot. With an event, teaser, open and result are checked in that order. If none
    // applies, or if the event is missing, the transition stays empty.
    if(menuMatchDataM._event_id == -1) {
      _transition = "league2_select%0%-1";
      if(_menuMatchDataM._position_id == MenuMatchDataM.Position_BottomLeft){
        _transition = "league2_select%1%-1";
      }
    }
    else if( eventDataM != null )
    {
      if( eventDataM.IsTeaser( dateTime ) ){
        _transition = eventDataM._transition_teaser;
      }else if( eventDataM.IsOpen( dateTime ) ){
        _transition = eventDataM._transition_open;
      }else if( eventDataM.IsResult( dateTime ) ){
        _transition = eventDataM._transition_result;
      }    
    }
  }
}
