/*
 * Shows a one-button dialog that toggles the record-data option flag and keeps a single check mark
 * in step with it; Init sets the mark and attaches the handler.
 */
using UnityEngine;
using GameLib;
using Lobi;

public class DialogLobiRecWindow : ConfirmBase {
	[SerializeField]
	private ButtonAction _recBtn;
	[SerializeField]
	private GameObject _checkMark;

	private LobiRecordData _lobiData;
	private bool _recFlgOption;
	
	public void Init () {
		_lobiData = GameMgr.GetInstance().GetLobiRecordData();
		_recFlgOption = _lobiData.GetRecFlgOption();

		if (!_recFlgOption){
			_checkMark.SetActive(false);
		}
		else {
			_checkMark.SetActive(true);
		}

		_recBtn.SetActionFunction(() => {
			if (_lobiData == null) 
				_lobiData = GameMgr.GetInstance().GetLobiRecordData();

			// The stored option is read again before each flip, so the mark follows the stored
			// value.
			_recFlgOption = _lobiData.GetRecFlgOption();

			if (!_recFlgOption) {
				_checkMark.SetActive (true);
				_lobiData.SetRecFlgOption(true);
			} else {
				_checkMark.SetActive (false);
				_lobiData.SetRecFlgOption(false);
			}
		});
	}
	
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
