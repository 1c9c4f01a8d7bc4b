/*
 * Shows the scout candidates as a row of navigation characters. Tapping one opens that candidate's
 * detail through the result manager.
 */
using UnityEngine;
using System.Collections.Generic;
using StdChara;
using GameLib;

namespace ScoutResultWorld {
public class ScoutResultCandidateList : MonoBehaviour
{
    [SerializeField]
    private GameObject _japanScoutTitle; // 日本のスカウトの場合のみ表示する演出
    [SerializeField]
    private ButtonAction _japanScoutEndBtn; // 日本のスカウトの場合のみ表示する演出終了ボタンが配備されているボタン

    [SerializeField]
    private NaviChara[] _naviCharaAry;  // ナビキャラ
    
    private
        ScoutResultWorldManager _resultManager;

    private
        System.Collections.Generic.List<GameLib.ScoutResultData.ScoutCharaData> _candidateList;

    /// <summary>
    /// Each navigation character stores its own array position in a list on the button. The shared
    /// callback reads that position back and passes it to ShowDetail, so position i stands for
    /// candidate i.
    /// </summary>
    public void Init(ScoutResultWorldManager resultManager)
    {
        this._resultManager = resultManager; 
        // ナビキャラを押したら詳細を見せる
        for (int num = 0; num < this._naviCharaAry.Length; num++)
        {
            List<object> obj_list = new List<object>();
            obj_list.Add(num);                  // object[0] : ナビキャラ番号
            this._naviCharaAry[num]._user_param_obj = obj_list;
            this._naviCharaAry[num].SetActionFunction2((btn) =>
            {
                List<object> prm_list = (List<object>)btn._user_param_obj;
                int index = (int)prm_list[0];
                _resultManager.ShowDetail(index);
            });
        }
    }

    /// <summary>
    /// Uses the manager stored by Init, not the parameter, so Init must run first. Slots beyond the
    /// candidate count are left unchanged, and candidates beyond the slot count are not shown.
    /// </summary>
    public void setup(ScoutResultWorldManager resultManager)
    {
        this._candidateList = this._resultManager.getCandidateList();
        for (int i = 0; i < this._naviCharaAry.Length; i++) {
            if (i < this._candidateList.Count) {
                this._naviCharaAry[i].SetChara(this._candidateList[i].CharaId, this._candidateList[i].Pose, this._candidateList[i].Costume, StdChara.FACE.BASIC, false);
            }
        }
    }
}
}
