/*
 * Fills the in-game menu panel with notice counters, gold, hearts and motivation, and binds its
 * buttons to scene loads or to closing the panel. InitUI reads the UserInfo and UserItemHolder
 * singletons once per call, while Update keeps the motivation display and the heart count current
 * every frame. The information counter gets a close callback that zeroes the unread count, records
 * the viewing time and rebuilds the help URL, whose query carries that last-viewed time. The
 * overload that takes a callback runs the plain InitUI first and then sets its own close action.
 */
using UnityEngine;
using System;

namespace Menu
{
  public class MenuInfoData : MonoBehaviour
  {
    [SerializeField]
    private GameObject _info_num;
    [SerializeField]
    private GameObject _challenge_num;
    [SerializeField]
    private GameObject _present_num;
    [SerializeField]
    private GameObject _scenario_num;
    [SerializeField]
    private GameObject _friend_num;
    [SerializeField]
    private GameObject _injury_num;

    [SerializeField]
    private MotivationManager _motivation;
    [SerializeField]
    private GameObject _gp;
    [SerializeField]
    private GameObject _heart;
    [SerializeField]
    private ButtonAction _menu_chara_list;
    [SerializeField]
    private ButtonAction _menu_condition;
    [SerializeField]
    private ButtonAction _menu_close;

    [SerializeField]
    private ButtonAction _menu_lobi_community;

    [SerializeField]
    private ButtonAction _menu_vote;


    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
      // The heart count is reread every frame, so items used elsewhere show here without calling
      // InitUI again.
      _motivation.UpdateMotivation();

      UserItemHolder user_item_holder = Singleton<UserItemHolder>.GetInstance();
      int heart_num = user_item_holder.GetItemNum( ((int)GameConstants.ItemID.LIFE).ToString() );
      string heart_str = Common.GetValueCommaStr( heart_num );
      _heart.GetComponent<TextUnit>().SetText( heart_str );
    }

    public void InitUI( Action closeCallback )
    {
      InitUI();
      // When _menu_close is missing, no close action is wired, so closeCallback is never invoked.
      if( _menu_close != null )
      {
        _menu_close.SetActionFunction( () =>
        {
          gameObject.SetActive( false );
          closeCallback();
        } );
      }
    }


    public void InitUI()
    {
      UserInfo user_obj = Singleton<UserInfo>.GetInstance();
      _present_num.GetComponent<NoticeIcon>().setNum(user_obj.PresentNum);
      _scenario_num.GetComponent<NoticeIcon>().setNum(user_obj.notYetReadScenarioNum);
      _friend_num.GetComponent<NoticeIcon>().setNum(user_obj.FriendOffsetNum);
      _injury_num.GetComponent<NoticeIcon>().setNum(user_obj.injuryPlayerNum);
      _info_num.GetComponent<NoticeIcon>().setNum(user_obj.InformationNum);
      // When the information page closes, the counter is cleared in both the icon and UserInfo,
      // and the view time is saved. SetInformationURL then runs again so the next open sends the
      // new last-viewed time.
      _info_num.GetComponent<help.HelpButtonAction>().SetCloseFunc(()=>{
        _info_num.GetComponent<NoticeIcon>().setNum(0);
        System.DateTime now_time = TimeManager.GetNowDateTime();
        Singleton<UserInfo>.GetInstance().LastSawInformationTime = now_time;
        Singleton<UserInfo>.GetInstance().InformationNum = 0;
        UserData.setViewInfoDatetime(now_time);
        string key_id = TimeManager.GetNowTime( "yyyyMMdd" );
        UserData.setBootTime( key_id );
        SetInformationURL();
      });
      SetInformationURL();
      _challenge_num.GetComponent<NoticeIcon>().setNum(user_obj.challengeNum);

      long gold = UserData.GetGold();
      string gold_str = Common.GetValueCommaStr( gold );
      _gp.GetComponent<TextUnit>().SetText( gold_str );

      UserItemHolder user_item_holder = Singleton<UserItemHolder>.GetInstance();
      int heart_num = user_item_holder.GetItemNum( ((int)GameConstants.ItemID.LIFE).ToString() );
      string heart_str = Common.GetValueCommaStr( heart_num );
      _heart.GetComponent<TextUnit>().SetText( heart_str );

      _motivation.Init(true);
      // Motivation is given the same heart count that was just shown in the header text.
      _motivation.SetAccountItemData(heart_num, 1);

      //////////////////
      /// チャラ一覧ボタン
      if( _menu_chara_list != null )
      {
        _menu_chara_list.SetActionFunction( () =>
                             {
          FadeManager.Instance.LoadLevel( "chara_list", 0.2f, -0.2f );
        });
      }
      
      /// 現在の条件
      if( _menu_condition != null )
      {
        _menu_condition.SetActionFunction( () =>
                            {
          FadeManager.Instance.LoadLevel( "condition", 0.2f, -0.2f );
        });
      }
      
      /// とじる
      if( _menu_close != null )
      {
        _menu_close.SetPlaySe( "se_0002" );
        _menu_close.SetActionFunction( () =>
                        {
          gameObject.SetActive(false);
        });
      }

      // Lobi
      if( _menu_lobi_community != null )
      {
        _menu_lobi_community.SetActionFunction( () =>
                                                {
          Lobi.CommunityBridge.officialCommunityHandler();
        } );
      }

      // 人気投票
      if( _menu_vote != null )
      {
        // The vote button is shown only while VoteStartFlg is nonzero, and only in that case does
        // it get a handler.
        _menu_vote.gameObject.SetActive( Singleton<UserInfo>.GetInstance().VoteStartFlg != 0 );
        if( Singleton<UserInfo>.GetInstance().VoteStartFlg != 0 )
        {
          _menu_vote.SetActionFunction(() => {
            FadeManager.Instance.LoadLevel("vote", 0.2f, -0.2f );
          });
        }
      }
    }

    private void SetInformationURL()
    {
      // Both times use the 14-digit yyyyMMddHHmmss format. The page therefore receives the current
      // app time and the last-viewed time side by side, appended to the information page path.
      string query = "?platformType=" + (int)Common.GetPlatformType();
      query += "&app_time=" + TimeManager.GetNowDateTime().ToString("yyyyMMddHHmmss");
      query += "&last=" + UserData.getViewInfoDatetime().ToString("yyyyMMddHHmmss");
      _info_num.GetComponent<help.HelpButtonAction>().SetHelpUrl("web/html/information/information_top.php" + query );
    }
  }
}
