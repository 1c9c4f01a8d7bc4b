/*
 * Wires the settings dialog's buttons in Awake so that each one opens another screen. Most
 * handlers reset the pressed button's state, instantiate a prefab from Resources, call Init on its
 * manager component and then hide this dialog, which leaves only the new dialog visible. The
 * name-change buttons instead record which name to edit and fade to another scene. The buttons for
 * recording, social posting, league settings and an external page are optional. Recording depends
 * on a static flag, and the others are located by hierarchy path and skipped when absent.
 */
using UnityEngine;
using Expedition;

namespace Menu
{
  public class MenuDialog : MonoBehaviour
  {
    [SerializeField]
    private GameObject _buy_log;
    [SerializeField]
    private GameObject _take_over;
    [SerializeField]
    private GameObject _team_name_change;
    [SerializeField]
    private GameObject _owner_name_change;
    [SerializeField]
    private GameObject _push_info;
    [SerializeField]
    private GameObject _recSetting;
    [SerializeField]
    private GameObject _lightSetting;

    void Awake ()
    {
      ButtonAction buy_log_button = _buy_log.GetComponent<ButtonAction>();
      // Each lambda captures its own button variable, so a press resets exactly the button that
      // fired.
      buy_log_button.SetActionFunction( () =>
      {
        buy_log_button.ResetState();
        GameObject resource = Instantiate(Resources.Load("Prefabs/Other/VirtualCurrencyManager")) as GameObject;
        VirtualCurrencyManager vcm_obj = resource.GetComponent<VirtualCurrencyManager>();
        vcm_obj.Init(-1);

        this.gameObject.SetActive(false);
      } );

      ButtonAction take_over_button = _take_over.GetComponent<ButtonAction>();
      take_over_button.SetActionFunction( () =>
      {
        take_over_button.ResetState();
        GameObject resource = Instantiate( Resources.Load("Prefabs/Other/Takeover") ) as GameObject;
        TakeOverManager takeoverManager = resource.GetComponent<TakeOverManager>();
        takeoverManager.Init();

        this.gameObject.SetActive( false );
      } );

      ButtonAction _push_info_button = _push_info.GetComponent<ButtonAction>();
      _push_info_button.SetActionFunction( () =>
      {
        _push_info_button.ResetState();
        GameObject resource = Instantiate( Resources.Load("Prefabs/Common/push_info") ) as GameObject;
        SettingPushInfo push_info = resource.GetComponent<SettingPushInfo>();
        push_info.Init(null);

        this.gameObject.SetActive( false );
      } );

      ButtonAction team_name_change_btn = _team_name_change.GetComponent<ButtonAction>();
      team_name_change_btn.SetActionFunction( () => {
        // The change type is stored on StdNameChange before the fade starts loading the namechange
        // scene. The team and owner buttons differ only in this value.
        NameChange.StdNameChange.setChangeType( (int)NameChange.StdNameChange.NameChangeType.Team );
        FadeManager.instance.LoadLevel( "namechange", 0.2f, -0.2f );
      } );

      ButtonAction owner_name_change_btn = _owner_name_change.GetComponent<ButtonAction>();
      owner_name_change_btn.SetActionFunction( () => {
        NameChange.StdNameChange.setChangeType( (int)NameChange.StdNameChange.NameChangeType.User );
        FadeManager.instance.LoadLevel( "namechange", 0.2f, -0.2f );
      } );

      // The recording button is hidden first. It is shown and given a handler only when the static
      // _recEnable flag is set, so with the flag off it stays inert.
      _recSetting.SetActive(false);
      if( Lobi._recEnable )
      {
        _recSetting.SetActive(true);

        ButtonAction rec_btn = _recSetting.GetComponent<ButtonAction>();
        rec_btn.SetActionFunction( () =>
        {
          rec_btn.ResetState();
  
          GameObject resource = Instantiate(Resources.Load("Prefabs/Other/LobiRecManager")) as GameObject;
          LobiRecManager rec_manager = resource.GetComponent<LobiRecManager>();
          rec_manager.Init(false);
        
          this.gameObject.SetActive(false);
        } );
      }

      ButtonAction light_setting_btn = _lightSetting.GetComponent<ButtonAction>();
      light_setting_btn.SetActionFunction( () =>
      {
        light_setting_btn.ResetState();
        GameObject resource = Instantiate(Resources.Load("Prefabs/Other/DialogLightSetting")) as GameObject;
        LightSettingManager light_setting_manager = resource.GetComponent<LightSettingManager>();
        light_setting_manager.Init(false);

        this.gameObject.SetActive(false);
      } );

      // つぶやきハンドラ
      GameObject btnTwitterGameObj_ = Common.GetFindGameObj_formPath(this.gameObject, "Window/Dialog/Dialog0/Dialog/buttons/btn_twitter");
      // Buttons found by path are optional. When the path resolves to nothing, the button simply
      // gets no handler.
      if( btnTwitterGameObj_ != null ){
        ButtonAction btnTwitter_ = btnTwitterGameObj_.GetComponent<ButtonAction>();
        btnTwitter_.SetActionFunction( () => {
          // The new dialog is built inside a coroutine that runs on this component, and it
          // receives this dialog's GameObject.
          StartCoroutine( TwitterMenuDlg.CreateTwitterMenuDlg_Coroutine( this, gameObject ) );
        });
      }

      // リーグ試合設定画面
      GameObject btnLeagueSetting = Common.GetFindGameObj_formPath( gameObject, "Window/Dialog/Dialog0/Dialog/buttons/btn_league_setting" );
      if( btnLeagueSetting != null )
      {
        ButtonAction btn = btnLeagueSetting.GetComponent<ButtonAction>();
        btn.SetActionFunction( () => {
          LeagueSettingDialog dlg = LeagueSettingDialog.Create( null, null, true );
          // This dialog is hidden before StartDlg is called on the newly created league settings
          // dialog.
          gameObject.SetActive( false );
          dlg.StartDlg();
        });
      }

      GameObject btnExpi = Common.GetFindGameObj_formPath( gameObject, "Window/Dialog/Dialog0/Dialog/buttons/btn_expi" );
      if( btnExpi != null )
      {
        ButtonAction btn = btnExpi.GetComponent<ButtonAction>();
        btn.SetActionFunction( () => {
          // Opens an external web page through Application.OpenURL and, unlike the other buttons,
          // leaves this dialog visible.
          Application.OpenURL( "https://games-portal.example/game?utm_source=app&utm_medium=menu&utm_campaign=app" );
        });
      }
    }

    void Update ()
    {
    }
  }
}
