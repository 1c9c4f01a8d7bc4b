/*
 * Shows a character effect for one of three cases (captain, MVP, rarity-up). The character speaks
 * a line that NaviChara.LotSerifData picks from that character's serif table, through the
 * variant's own NaviChara and balloon. Init wires the single button and switches everything off,
 * and Open fills and shows the variant for a type and character id. A button press either skips
 * the message or calls Close, which stops the MVP sound and the voice and switches the dialog off.
 * Open must run before any press, because the handler reads _navi_chara, which only Open assigns.
 */
using UnityEngine;
using Adv;


namespace League
{
	public class LeagueCharaEffect : ConfirmBase
	{
		public enum TYPE
		{
			CAPTAIN,
			MVP,
			S_VENUS_UP,
		}
		
		[SerializeField] private GameObject 	_obj_captain;
		[SerializeField] private GameObject 	_obj_mvp;
		[SerializeField] private GameObject 	_obj_s_venus;
		[SerializeField] private NaviChara	_navi_chara_captain;
		[SerializeField] private NaviChara	_navi_chara_mvp;
		[SerializeField] private NaviChara	_navi_chara_s_venus;
		[SerializeField] private AdvMessage	_adv_message_captain;
		[SerializeField] private AdvMessage	_adv_message_mvp;
		[SerializeField] private AdvMessage	_adv_message_s_venus;
		[SerializeField] private ButtonAction _button;
		[SerializeField] private TextUnit	_text_type;
		[SerializeField] private GameObject _obj_wait;

		private TYPE		_type;
		/// <summary>
		/// The NaviChara of the variant last opened; Close and the button handler act on it, and it
		/// stays null until the first Open.
		/// </summary>
		private NaviChara	_navi_chara;
		
		public void Init()
		{
			_button.SetDecisionState(ButtonAction.State.NONE);
			_button.SetUserParamObj(this);
			// When IsMessageWait is false the press skips the message and shows _obj_wait; a later
			// press, once it reports true, closes the effect.
			_button.SetActionFunction2((ButtonAction a_self) => {
				if (_navi_chara._msg.IsMessageWait() == true) {
					Close();
					return;
				} else {
					_navi_chara._msg.SkipMessage();
					_obj_wait.SetActive(true);
				}
			});

			base.Off(); // 全部のEffect表示を落としておく
		}

		public void Open(TYPE a_type, int a_chara_id)
		{
			_type = a_type;

			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId( a_chara_id );

			_obj_captain.SetActive(_type == TYPE.CAPTAIN);
			_obj_mvp.SetActive(_type == TYPE.MVP);
			// _obj_s_venus may be left unassigned, so it is the only variant object checked for
			// null.
			if(_obj_s_venus != null){
				_obj_s_venus.SetActive(_type == TYPE.S_VENUS_UP);
			}
			// Any type other than CAPTAIN or MVP takes the last branch, which uses the rarity-up
			// objects.
			if(_type == TYPE.CAPTAIN) {
				
				_navi_chara_captain._msg.SetMessage(string.Empty);

				// セリフテーブルの設定し直し.

				GameLib.SerifData[] serif_data = GameLib.GameMgr.GetInstance().GetSerifData( a_chara_id, 18, true );
				GameLib.SerifData lot_data = NaviChara.LotSerifData(serif_data);
				_navi_chara_captain.SetChara( chara_data, StdChara.FACE.BASIC, false);
				_navi_chara_captain.SetComment(lot_data, false, true);	// 自動で表示を切らない、タイトル演出

				// The callback shows the wait marker when the message invokes it; _obj_wait is
				// hidden again below, before the dialog is switched on.
				_navi_chara_captain._msg.SetMessageCallback( ( ) =>
				                                            {
					_obj_wait.SetActive(true);
					return;
					
				});
				_navi_chara = _navi_chara_captain;

				
				_adv_message_captain.SetBalloon( StdAdv.BALLOON_TYPE.NORMAL, (StdChara.FACE)lot_data._face, 2);

			}else if(_type == TYPE.MVP) {

				_text_type.SetText("ＭＶＰ");

				_navi_chara_mvp._msg.SetMessage(string.Empty);
				
				// セリフテーブルの設定し直し.
				
				GameLib.SerifData[] serif_data = GameLib.GameMgr.GetInstance().GetSerifData( a_chara_id, 11, true );
				GameLib.SerifData lot_data = NaviChara.LotSerifData(serif_data);
				_navi_chara_mvp.SetChara( chara_data, StdChara.FACE.BASIC, false);
				_navi_chara_mvp.SetComment(lot_data, false, true);	// 自動で表示を切らない、タイトル演出
				
				_navi_chara_mvp._msg.SetMessageCallback( ( ) =>
				                                        {
					_obj_wait.SetActive(true);
					return;
					
				});
				
				_navi_chara = _navi_chara_mvp;
				
				_adv_message_mvp.SetBalloon( StdAdv.BALLOON_TYPE.NORMAL, (StdChara.FACE)lot_data._face, 2);
				AudioManager.PlaySe( "se_0069" );
			}else{
				_text_type.SetText("");
				
				_navi_chara_s_venus._msg.SetMessage(string.Empty);
				
				// セリフテーブルの設定し直し.
				
				GameLib.SerifData[] serif_data = GameLib.GameMgr.GetInstance().GetSerifData( a_chara_id, 20, true );
				GameLib.SerifData lot_data = NaviChara.LotSerifData(serif_data);
				_navi_chara_s_venus.SetChara( chara_data, StdChara.FACE.BASIC, false);
				_navi_chara_s_venus.SetComment(lot_data, false, true);	// 自動で表示を切らない、タイトル演出
				
				_navi_chara_s_venus._msg.SetMessageCallback( ( ) =>
				                                        {
					_obj_wait.SetActive(true);
					return;
					
				});
				_navi_chara = _navi_chara_s_venus;
				
				_adv_message_s_venus.SetBalloon( StdAdv.BALLOON_TYPE.NORMAL, (StdChara.FACE)lot_data._face, 2);

			}
			// Reset after the branch so a reopened dialog starts without the wait marker left from
			// a previous run.
			_obj_wait.SetActive(false);
			
			base.On();

			// After the dialog is on, the rarity-up character has all its effects stopped and only
			// the rarity-up effect started.
			if(_type == TYPE.S_VENUS_UP) {
				_navi_chara.StopEffectAll(false);
				_navi_chara.SetEffect(NaviChara.EFFECT.RARITY_UP_S_VENUS, true);
			}
		}
		
		public void Close()
		{
			// The sound effect is only started for MVP in Open, so only that type stops it.
			if(_type == TYPE.MVP) {
				AudioManager.StopSe( "se_0069" );
			}
			
			if(_navi_chara != null) {
				_navi_chara.StopNaviVoice();
			}



			base.Off();
		}
		
		private void Awake () {
			base.Awake ();
		}
		
		private void Start () {
			base.Start ();
			
		}
		
		private void Update () {
			base.Update ();
			
		}
	}
}
