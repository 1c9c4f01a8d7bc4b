/*
 * Drives the detail screen for one scout candidate. After Init wires the buttons to the result
 * manager, SetCharaData keeps the candidate and shows either the new-character panel or the
 * already-owned panel. It also decides whether a costume switch is offered and draws the
 * navigation character to match. The button actions send back-to-list, bonus window and decide
 * requests to the manager.
 */
using UnityEngine;
using StdChara;
using GameLib;

namespace ScoutResultWorld {
public class ScoutResultCandidateDetail : MonoBehaviour
{
    [SerializeField]
    private ButtonAction _btnReturn; // 戻る

    [SerializeField]
    private ButtonAction _btnChgCostume; // 衣装切替

    [SerializeField]
    private ButtonAction _btnDecide; // 決定

    [SerializeField]
    private ButtonAction _btnOmake; // おまけ

    [SerializeField]
    private ScoutAlreayHadDetail _alreadyDisp;

    [SerializeField]
    private ScoutNewDetail _newDisp;

    [SerializeField]
    private NaviChara _naviChara;

    private
        ScoutResultWorldManager _resultManager;

    private
        bool _enabledSwitch;

    private
        bool _isNormalCostume;

    private ScoutResultData.ScoutCharaData _scoutCharaData;

    /// <summary>
    /// Call this before SetCharaData: the new-character branch uses the stored manager, and the
    /// owned-character panel gets its help button wired here.
    /// </summary>
    public void Init(ScoutResultWorldManager resultManager)
    {
        this._resultManager = resultManager;

        // 衣装切替
        this._btnChgCostume.SetDecisionState(ButtonAction.State.NONE);
        this._btnChgCostume.SetActionFunction(() =>
        {
            // Each press switches between the default look (pose 0, costume 0) and the candidate's
            // own pose and costume.
            _isNormalCostume = !_isNormalCostume;
            ShowNaviChara(_isNormalCostume);
        });

        // 戻る
        this._btnReturn.SetDecisionState(ButtonAction.State.NONE);
        this._btnReturn.SetActionFunction(() =>
        {
            _resultManager.ShowList();
        });

        // おまけ
        this._btnOmake.SetDecisionState(ButtonAction.State.NONE);
        this._btnOmake.SetActionFunction(() =>
        {
            _resultManager.ShowOmakeWindow();
        });

        // 決定
        this._btnDecide.SetDecisionState(ButtonAction.State.NONE);
        this._btnDecide.SetActionFunction(() =>
        {
            // Passes the candidate stored by the last SetCharaData; the manager finds its position
            // by comparing against its candidate list.
            _resultManager.DecideChara(_scoutCharaData);
        });

        this._alreadyDisp.Init(resultManager);
    }

    public void SetCharaData(StdChara.CharaDataEx charaData, ScoutResultData.ScoutCharaData scoutCharaData)
    {
        this._scoutCharaData = scoutCharaData;

        // A new character is drawn from base data looked up by id, which the manager returns as
        // null when the id is not in its list. An owned character uses the extended data passed
        // in.
        if (scoutCharaData.IsNew) {
            StdChara.CharaBaseData charaBaseData = this._resultManager.GetCharaBaseData(scoutCharaData.CharaId);
            this._newDisp.SetCharaData(charaBaseData, scoutCharaData);
            this._newDisp.gameObject.SetActive(true);
            this._alreadyDisp.gameObject.SetActive(false);
        } else {
            this._alreadyDisp.SetCharaData(charaData, scoutCharaData);
            this._newDisp.gameObject.SetActive(false);
            this._alreadyDisp.gameObject.SetActive(true);
        }

        // Pose 0 with costume 0 is the default look, so the switch is hidden. Any other
        // combination, for example pose 0 with costume 2, starts on the special look with the
        // switch shown.
        if (scoutCharaData.Pose == 0 && scoutCharaData.Costume == 0) {
            this._enabledSwitch = false;
            this._isNormalCostume = true;
        } else {
            this._enabledSwitch = true;
            this._isNormalCostume = false;
        }

        this.ShowNaviChara(this._isNormalCostume);
        this._btnChgCostume.gameObject.SetActive(this._enabledSwitch);
    }

    /// <summary>
    /// True draws pose 0 and costume 0; false draws the candidate's own pose and costume.
    /// </summary>
    private void ShowNaviChara(bool isNormal)
    {
        if (isNormal) {
            this._naviChara.SetChara(this._scoutCharaData.CharaId, 0, 0, StdChara.FACE.BASIC, false);
        } else {
            this._naviChara.SetChara(this._scoutCharaData.CharaId, this._scoutCharaData.Pose, this._scoutCharaData.Costume, StdChara.FACE.BASIC, false);
        }
    }

    /// <summary>
    /// True exactly when the current candidate has a non-default pose or costume.
    /// </summary>
    public bool HasSpecailCostume()
    {
        return this._enabledSwitch;
    }
    }
}
