/*
 * Shows a dialog with four toggle buttons, one for each recording flag type in LobiRecordData, and
 * each button has its own check mark. Init reads the stored flags from the game manager's record
 * data, shows or hides each check mark to match, and attaches SetRecordFlg to every button.
 * SetRecordFlg reads the stored flag again, flips it and flips the matching mark. Init must run
 * before any button is pressed, because the handlers are only attached there.
 */
using UnityEngine;
using GameLib;
using Lobi;

public class DialogLobiLeagueRecWindow : ConfirmBase {
	[SerializeField]
	private ButtonAction _recBtn;
	[SerializeField]
	private GameObject _checkMarkRec;
	[SerializeField]
	private ButtonAction _recBtnHalfTime;
	[SerializeField]
	private GameObject _checkMarkRecHalfTime;
	[SerializeField]
	private ButtonAction _recConditionBtn;
	[SerializeField]
	private GameObject _checkMarkRecCondition;
	[SerializeField]
	private ButtonAction _recResultBtn;
	[SerializeField]
	private GameObject _checkMarkRecResult;

	/// <summary>
	/// Record-flag store fetched from GameMgr in Init; SetRecordFlg fetches it itself if Init has
	/// not set it yet.
	/// </summary>
	private LobiRecordData _lobiData;
	/// <summary>
	/// These four copies are taken once in Init and are not updated by toggles; SetRecordFlg reads
	/// from _lobiData instead.
	/// </summary>
	private bool _recFlg;		// 通常録画のフラグ
	private bool _recConditionFlg;		// コンディション録画のフラグ
	private bool _recFlgHalfTime;		//ハーフタイム録画のフラグ
	private bool _recFlgResult;		//リザルト録画のフラグ

	public void Init () {
		_lobiData = GameMgr.GetInstance().GetLobiRecordData();
		_recFlg = _lobiData.GetRecFlg(LobiRecordData.REC_FLG_TYPE.REC);
		_recConditionFlg = _lobiData.GetRecFlg (LobiRecordData.REC_FLG_TYPE.REC_CONDITION);
		_recFlgHalfTime = _lobiData.GetRecFlg(LobiRecordData.REC_FLG_TYPE.REC_HALFTIME);
		_recFlgResult = _lobiData.GetRecFlg(LobiRecordData.REC_FLG_TYPE.REC_RESULT);

		// Each check mark mirrors its stored flag: true shows the mark, false hides it.
		if (!_recFlg){
			_checkMarkRec.SetActive(false);
		}
		else {
			_checkMarkRec.SetActive(true);
		}

		if (! _recConditionFlg) {
			_checkMarkRecCondition.SetActive (false);
		} else {
			_checkMarkRecCondition.SetActive (true);
		}

		if (!_recFlgHalfTime){
			_checkMarkRecHalfTime.SetActive(false);
		}
		else {
			_checkMarkRecHalfTime.SetActive(true);
		}
		if (!_recFlgResult){
			_checkMarkRecResult.SetActive(false);
		}
		else {
			_checkMarkRecResult.SetActive(true);
		}

		// Each button toggles only its own flag type, so pressing it twice puts both the stored
		// flag and its mark back where they started.
		_recBtn.SetActionFunction(() => {
			SetRecordFlg(LobiRecordData.REC_FLG_TYPE.REC);
		});
		_recBtnHalfTime.SetActionFunction(() => {
			SetRecordFlg(LobiRecordData.REC_FLG_TYPE.REC_HALFTIME);
		});
		_recConditionBtn.SetActionFunction (() => {
			SetRecordFlg(LobiRecordData.REC_FLG_TYPE.REC_CONDITION);
		});
		_recResultBtn.SetActionFunction(() => {
			SetRecordFlg(LobiRecordData.REC_FLG_TYPE.REC_RESULT);
		});
	}

	/// <summary>
	/// Reads the stored value for the type, picks that type's check mark, then stores the opposite
	/// value and sets the mark to match. Example: REC_HALFTIME stored as false becomes true, and
	/// _checkMarkRecHalfTime is shown.
	/// </summary>
	private void SetRecordFlg(LobiRecordData.REC_FLG_TYPE type){
		if (_lobiData == null) 
			_lobiData = GameMgr.GetInstance().GetLobiRecordData();

		bool flg = _lobiData.GetRecFlg (type);
		GameObject obj = null;
		switch(type){
		case LobiRecordData.REC_FLG_TYPE.REC:
			obj = _checkMarkRec;
			break;
		case LobiRecordData.REC_FLG_TYPE.REC_HALFTIME:
			obj = _checkMarkRecHalfTime;
			break;
		case LobiRecordData.REC_FLG_TYPE.REC_CONDITION:
			obj = _checkMarkRecCondition;
			break;
		case LobiRecordData.REC_FLG_TYPE.REC_RESULT:
			obj = _checkMarkRecResult;
			break;
		default:
			break;
		}

		if (!flg) {
			obj.SetActive (true);
			_lobiData.SetRecFlg(type, true);
		} else {
			obj.SetActive (false);
			_lobiData.SetRecFlg(type, false);
		}
	}
	
	/// <summary>
	/// Awake, Start and Update only pass through to the ConfirmBase versions.
	/// </summary>
	void Awake () {
		base.Awake ();
	}

	void Start(){
		base.Start ();
	}
	void Update() {
		base.Update ();
	}
}
