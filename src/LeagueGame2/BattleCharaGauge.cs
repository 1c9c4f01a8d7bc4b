/*
 * Drives one character's stamina gauge and damage number on the battle UI. Startup must run first:
 * it finds the child objects by path, starts the gauge and hides the damage display. A damage
 * value is stored with SetDamage and only shown when SetApplyDamage runs, which refreshes the
 * gauge, plays the side-specific hit animation and picks one of two number objects; Reset clears
 * the value so a later apply does nothing until new damage is set.
 */
using UnityEngine;

namespace LeagueGame2
{
	//----------------------------
	// バトルキャラゲージ制御.
	//----------------------------
	public class BattleCharaGauge : MonoBehaviour
	{
		private LeagueGame2 _league = null;

		private int _damage_val = 0;						// ダメージ値.

		private CharaGauge _gauge = null;					// キャラゲージ.
		private NumericObj _damage1 = null;					// ダメージ奇数数字.
		private NumericObj _damage2 = null;					// ダメージ偶数数字.
		private GameObject _damage_obj = null;				// ダメージ.
		private GameObject _stamina_motion_base = null;		// スタミナモーションベース.
		private Chara _chara = null;						// キャラ.

		private bool _is_left = false;						// 左側か？

		//------------------------------
		// [初期化]
		//------------------------------
		public BattleCharaGauge()
		{
		}

		//--------------------
		//[起動]
		//--------------------
		public void Startup(LeagueGame2 league, Chara chara, bool is_left)
		{
			_league = league;

			_is_left = is_left;

			// The animator for the hit motion is looked up on this object at apply time, not
			// cached here.
			_stamina_motion_base= Common.GetFindGameObj_formPath(gameObject, "stamina_motion_base");

			GameObject obj		= Common.GetFindGameObj_formPath(gameObject, "stamina_motion_base/playerStamina/PlayerNameStamina");
			_gauge				= Common.Add_OR_GetComponent<CharaGauge>(obj);
			_gauge.Startup(_league, chara, null);
		
			_damage_obj			= Common.GetFindGameObj_formPath(gameObject, "damage_motion_base");

			obj					= Common.GetFindGameObj_formPath(gameObject, "damage_motion_base/damage/countBase/odd");
			_damage1			= Common.Add_OR_GetComponent<NumericObj>(obj);

			obj					= Common.GetFindGameObj_formPath(gameObject, "damage_motion_base/damage/countBase/even");
			_damage2			= Common.Add_OR_GetComponent<NumericObj>(obj);
		
			// Hidden until damage above zero is applied.
			_damage_obj.SetActive(false);

			_chara = chara;
		}

		//------------------------------
		// [リセット].
		//------------------------------
		public void Reset()
		{
			// ダメージリセット.
			_damage_val		= 0;

			// ダメージ非アクティブ.
			if (_damage_obj != null)
			{
				_damage_obj.SetActive(false);
			}
		}

		//------------------------------
		// [実際のダメージを適用する].
		//------------------------------
		public void SetApplyDamage()
		{
			// ダメージ0以下はなにもしない.
			if (_damage_val <= 0) return;

			// ダメージアクティブ.
			_damage_obj.SetActive(true);
			
			// キャラゲージを設定.
			_gauge.SetGaugeVal_fromChara(_chara);

			// ダメージモーション.
			Animator anim = _stamina_motion_base.GetComponent<Animator>();
			if (anim != null)
			{
				// The left and right gauges use mirrored animation states chosen by the side given
				// at Startup.
				if (_is_left)
				{
					anim.Play("playerStamina_left--damaged");
				}
				else
				{
					anim.Play("playerStamina_right--damaged");
				}
			}
			
			// 4桁になったらキャリーが出るので違う数字オブジェクトを使う.
			if (_damage_val >= 1000)
			{
				// Exactly one number object is visible: 999 goes to the odd object, 1000 and above
				// to the even one.
				_damage1.SetActive(false);
				_damage2.SetActive(true);
				_damage2.SetNum(_damage_val, null);
			}
			else
			{
				_damage2.SetActive(false);
				_damage1.SetActive(true);
				_damage1.SetNum(_damage_val, null);
			}
		}

		//-----------------------------
		// [ダメージをセット]
		//-----------------------------
		public void SetDamage(int damage_val) { _damage_val = damage_val; }
	}
}
