/*
 * Ranking display parts. RankingCharaRank shows a rank as a crown through RankingCharaCrown for 1
 * to 10, as plain text above 10, or as - for 0. RankingChangeEventBtn links two buttons, so
 * pressing one disables it and re-enables its partner.
 */
using UnityEngine;

namespace Ranking
{
	public class RankingCharaCrown : MonoBehaviour 
	{
		[SerializeField] private GameObject[]				_crown_ary;

		// Use this for initialization
		void Start() 
		{
		
		}
		
		// Update is called once per frame
		void Update() 
		{
		
		}

		public void SetRank(int rank)
		{
			// Out-of-range ranks return before any crown is hidden, so the previous crown stays
			// visible. Rank 3 shows only element 2.
			if( rank > _crown_ary.Length || rank < 1 ) 
			{
				return;
			}

			for(int i = 0; i < _crown_ary.Length; ++i)
			{
				_crown_ary[i].SetActive(false);
			}

			_crown_ary[rank - 1].SetActive(true);
		}
	}

	public class RankingCharaRank : MonoBehaviour 
	{
		[SerializeField] private GameObject			_top10;
		[SerializeField] private GameObject			_after_top10;
		[SerializeField] private GameObject			_after_top10_part;

		// Use this for initialization
		void Start() 
		{
		
		}
		
		// Update is called once per frame
		void Update() 
		{
		
		}

		public void SetRank(int rank)
		{
			// Zero shows - in the text slot, and _after_top10_part is left in its previous state.
			if( rank == 0 )
			{
				_top10.SetActive(false);
				_after_top10.SetActive(true);
				_after_top10.GetComponent<TextUnit>().SetText("-", 0, false);
				return;
			}

			// Negative ranks also reach this branch, and the crown component ignores them. Ranks
			// above the crown array length also leave the crowns unchanged.
			if( rank <= 10 )
			{
				_top10.SetActive(true);
				_after_top10.SetActive(false);
				_after_top10_part.SetActive(false);

				_top10.GetComponent<RankingCharaCrown>().SetRank(rank);
			}
			else
			{
				_top10.SetActive(false);
				_after_top10.SetActive(true);
				_after_top10_part.SetActive(true);

				_after_top10.GetComponent<TextUnit>().SetText( rank.ToString(), 0, false );
			}
		}
	}

	public class RankingChangeEventBtn : MonoBehaviour
	{
		[SerializeField] private bool				_prev_flg = false;	
		[SerializeField] private GameObject			_hide;
		[SerializeField] private GameObject			_show;
		[SerializeField] private GameObject			_other_btn;

		private ButtonAction						_button;

		private bool								_able_push_flg = true;

		void Awake()
		{
			// ButtonAction is added at runtime to the visible-state object. Its callback checks
			// _able_push_flg, so presses do nothing while this button is disabled.
			_button = _show.AddComponent<ButtonAction>();
			_button._scale_flg = false;
			_button.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if( !_able_push_flg )
				{
					return;
				}

				_button.OnMouseDown();
				PushButton();
			}));
		}

		private void PushButton()
		{
			EnablePush(false);
			// _other_btn must carry a RankingChangeEventBtn. This button is disabled first, then
			// its partner is enabled.
			_other_btn.GetComponent<RankingChangeEventBtn>().EnablePush(true);
		}

		public void EnablePush(bool enable_flg = true)
		{
			if( enable_flg ) 
			{
				_hide.SetActive(false);
				_show.SetActive(true);
				_able_push_flg = true;
			}
			else
			{
				_hide.SetActive(true);
				_show.SetActive(false);
				_able_push_flg = false;
			}
		}
	}

}
