/*
 * Shows one announced ranking entry: a character icon, the name from the character master data, a
 * rank and an optional vote count. Init can be called again on the same object, because the icon
 * instance is created once and then reconfigured.
 */
using UnityEngine;

namespace RankingVote
{
	public class AnnounceRecordData : MonoBehaviour 
	{
		[SerializeField]
		private TextUnit _name_text;
		[SerializeField]
		private Ranking.RankingCharaRank _rank;
		[SerializeField]
		private TextUnit _vote_num_text;
        [SerializeField]
        private TextUnit _vote_hyou_text;
        [SerializeField]
        private GameObject _chara_icon;

        private GameObject _icon_obj;

        public void Init(int chara_id, int rank, int vote_num = -1)
        {
			GameLib.CharaMasterData data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_id);

            // Reusing the icon keeps repeated Init calls from stacking icon copies under
            // _chara_icon.
            if (_icon_obj == null)
            {
                _icon_obj = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
            }
       
            _icon_obj.GetComponent<ObjectIcon>().SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, chara_id, 0, 0, ObjectIcon.FRAME.NONE);
            _icon_obj.transform.parent = _chara_icon.transform;
            _icon_obj.transform.localPosition = Vector3.zero;

            SetLayerForObject(_icon_obj, _chara_icon.layer);

            _name_text.SetText(data._name);

            _rank.SetRank(rank);

            // A count of 0 or less hides both the number and its label, and that includes the
            // default -1. A positive count such as 12 writes "12".
            if (vote_num > 0)
            {
				_vote_num_text.SetText(vote_num.ToString());
                this._vote_hyou_text.gameObject.SetActive(true);
            }
            else
            {
                _vote_num_text.gameObject.SetActive(false);
                this._vote_hyou_text.gameObject.SetActive(false);
            }

        }
        private void SetLayerForObject(GameObject obj, int layer)
        {
            obj.layer = layer;
            foreach (Transform n in obj.transform)
            {
                SetLayerForObject(n.gameObject, layer);
            }
        }
    }
}
