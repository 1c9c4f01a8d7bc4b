/*
 * A scoring panel that a kicked ball can hit. init picks a row of panel_list at random and the
 * panel then steps through that row's four values one hit at a time, with _hit_count as the column
 * and _point as the value on offer. Hits arrive through a Player-tagged 2D trigger, a 3D collision
 * or hitAction, and credit _point to DownloadingManager as points. In the trigger and hitAction
 * paths a negative value is credited as hearts instead. hitNextPanel then runs a two-step iTween
 * scale animation whose completion callbacks chain into hitNextPanel_2 and hitNextPanel_after.
 * These advance to the next value or, for _enemy_type 1, ask the manager to destroy the gold
 * enemy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Downloading
{
	public class DownLoadingPanelEnemy : MonoBehaviour {


		/// <summary>
		/// 枠のタイプ指定
		/// [0]通常
		/// [1]結構オトク
		/// [2]レア
		/// [3]せんべい用
		/// </summary>
		public int _panle_type;

		/// <summary>
		/// _point is the value of the current step, my_panel[_hit_count]. _hit_count runs from 0 to
		/// 3 and wraps back to 0 in hitNextPanel_after.
		/// </summary>
		public int _point;
		public int _hit_count;

		/// <summary>
		/// 敵の種類
		/// </summary>
		public int _enemy_type;

		[SerializeField]
		private TextUnit panel_point_text;
		/// <summary>
		/// リストに入った値を[_panle_type]によって配列に挿入
		/// </summary>
		private List<List<int>> panel_list = new List<List<int>>()
		{
			new List<int>(){10,15,20,25}, //[0]通常
			new List<int>(){5,10,20,40},//[1]結構オトク
			new List<int>(){15,5,1,50},//[2]レア
			new List<int>(){1,-1,-1,-1}//[3]せんべい用
		};

		/// <summary>
		/// The row of panel_list chosen by init or init_gold. It refers to that row itself, not a
		/// copy. A negative entry, as in row 3, marks a heart step rather than a point step.
		/// </summary>
		private List<int> my_panel = new List<int>();

		/// <summary>
		/// 外から制御する顔をまとめた配列
		/// １番目：通常
		/// ２番目：ヒットした状態
		/// ３番目：せんべい用
		/// </summary>
		[SerializeField]
		private List<GameObject> panel_obj_list = new List<GameObject>();

		/// <summary>
		/// 外から制御するポイントユニット
		/// </summary>
		[SerializeField]
		private DownLoadingNumUnit point_unit;

		[SerializeField]
		private GameObject hit_effect_obj;

		/// <summary>
		/// Shows the earned value during the hit animation, while point_unit shows the value
		/// currently on offer.
		/// </summary>
		[SerializeField]
		private DownLoadingNumUnit _get_point_unit;
	
		// Use this for initialization
		void Start () {

		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void init(){
			 // Random.Range with int bounds excludes the upper bound, so the type is 0 to 3, or 0
			 // to 2 when the minigame flag is set, which keeps row 3 out. _hit_count is not reset
			 // here, so a reused panel starts at the step it last reached.
			 _panle_type = Random.Range (0, 4);
			if(UserData.GetMinigameFlag()){
			 _panle_type = Random.Range (0, 3);
			}
			my_panel = panel_list [_panle_type];
			 _point = my_panel [_hit_count];

			panel_obj_list[0].gameObject.SetActive(true);
			point_unit.set_num(_point);
			panel_point_text.SetText(_point.ToString(), 0, false);
			hit_effect_obj.SetActive(false);
		}

		/// <summary>
		/// Same row and step selection as init, without updating point_unit or panel_point_text.
		/// </summary>
		public void init_gold(){
			_panle_type = Random.Range (0, 4);
			if(UserData.GetMinigameFlag()){
			 _panle_type = Random.Range (0, 3);
			}
			my_panel = panel_list [_panle_type];
			_point = my_panel [_hit_count];
	
			panel_obj_list[0].gameObject.SetActive(true);
			hit_effect_obj.SetActive(false);
		}

		public void setEnemyType(int _t = 0){
			_enemy_type = _t;
		}

		public void setGoldEnemyPoint(){
			// Row and column are drawn independently of _panle_type and my_panel, so the gold
			// value can be any table entry. That includes -1 when the flag is off and row 3 comes
			// up. Later steps in hitNextPanel_after still read my_panel.
			int ran = Random.Range(0,4);
			if(UserData.GetMinigameFlag()){
			 ran = Random.Range (0, 3);
			}

			int ran2 = Random.Range(0,4);
			_point = panel_list[ran][ran2];
		}

		void OnTriggerEnter2D(Collider2D c)
		{
			if(c.tag == "Player"){

				DownLoadingHitObject _hitObj = c.gameObject.GetComponentInChildren<DownLoadingHitObject>();
				DownloadingKickBall _ballObj = c.gameObject.GetComponentInParent<DownloadingKickBall>();
				int _my_point = _point;
				// The ball type scales the offered value: type 1 doubles it, type 2 multiplies it
				// by ten, and any other type keeps it. A 20-point step gives 40 or 200.
				if(_hitObj.getType() == 1){
					_my_point = _point*2;
				}
				else if(_hitObj.getType() == 2){
					_my_point = _point*10;
				}
				else{
					_my_point = _point;
				}

				// A negative value is a heart step; its sign is flipped before it is credited.
				if(_my_point<0){//体力アイテムだった場合
					_my_point *= -1;
					if(_enemy_type == 0){
						if(_hitObj.getType() == 2){
							_my_point -= _point;
							DownloadingManager.Instance.addHeart(_my_point);
							DownloadingManager.Instance.allHit();
						}
						else{
							DownloadingManager.Instance.addHeart(_my_point);
							hitNextPanel();
						}

					}
					else{
						// Gold enemies credit ten times the already scaled value. For example, -1
						// with a type 1 ball becomes 2, then 20 hearts.
						int _col_heart = _my_point*10;
						DownloadingManager.Instance.addHeart(_col_heart);
						if(_hitObj.getType() == 2){
							DownloadingManager.Instance.allHit();
						}
						hitNextPanel();
					}
				}
				else{//ポイントアイテムだった場合
					if(_enemy_type == 0){
						// With a type 2 ball on a normal panel, the base value is taken back out
						// and allHit runs instead of hitNextPanel. A 20-point step becomes 200 −
						// 20 = 180 credited here.
						if(_hitObj.getType() == 2){
							_my_point -= _point;
							DownloadingManager.Instance.addPoint(_my_point);
							DownloadingManager.Instance.allHit();
						}
						else{
							DownloadingManager.Instance.addPoint(_my_point);
							hitNextPanel();
						}

					}
					else{
						// A zero value on a gold enemy is raised to 1, so it still pays 10 after
						// the ×10 step.
						if(_my_point == 0){
							_my_point = 1;
						}
						int _col_point = _my_point*10;
						DownloadingManager.Instance.addPoint(_col_point);
						if(_hitObj.getType() == 2){
							DownloadingManager.Instance.allHit();
						}
						hitNextPanel();
					}
				}

				// Stops the tweens on the colliding object so a move still in flight cannot finish
				// later and fire its oncomplete. IsHit is set before setBallSymbol so that call
				// does not count a gold ball as missed.
				iTween.Stop(c.gameObject);
				_ballObj.IsHit = true;
				_ballObj.setBallSymbol();
				DownloadingManager.Instance.addHit(1);
			}
		}

		void OnCollisionEnter(Collision col){
			// 3D collisions credit only the base _point, with no ball scaling and no heart
			// handling. A gold enemy gets ×10 here but no hit animation.
			if(_enemy_type == 0){
				DownloadingManager.Instance.addPoint(_point);
				hitNextPanel();
			}
			else{
				int _col_point = _point*10;
				DownloadingManager.Instance.addPoint(_col_point);
			}

		}

		/// <summary>
		/// Starts the hit animation: the hit face and the effect scale to 1.5 over 0.2 s. The
		/// effect tween's oncomplete, aimed at this object, calls hitNextPanel_2. The earned value
		/// is shown only when _point is positive, so heart and zero steps show none.
		/// </summary>
		public void hitNextPanel(){

			hit_effect_obj.SetActive(true);
			panel_obj_list[0].gameObject.SetActive(false);
			panel_obj_list[1].gameObject.SetActive(true);
			if(_point>0){
				_get_point_unit.set_num(_point);
				_get_point_unit.gameObject.SetActive(true);
			}
			if(_enemy_type == 0){
				point_unit.gameObject.SetActive(false);

			}
			iTween.ScaleTo(panel_obj_list[1].gameObject, iTween.Hash("x", 1.5,"y", 1.5,"time", 0.2f));
			iTween.ScaleTo(hit_effect_obj, iTween.Hash("x", 1.5,"y", 1.5,"time", 0.2f,
			                                                            "oncomplete", "hitNextPanel_2",
			                                                            "oncompletetarget", this.gameObject));
		}

		public void hitNextPanel_2(){
			// Restores the normal face and scales both objects back to 1 over 0.1 s, then chains
			// to hitNextPanel_after.
			panel_obj_list[0].gameObject.SetActive(true);
			panel_obj_list[1].gameObject.SetActive(false);
			iTween.ScaleTo(panel_obj_list[1].gameObject, iTween.Hash("x", 1,"y", 1,"time", 0.1f));
			iTween.ScaleTo(hit_effect_obj, iTween.Hash("x", 1,"y", 1,"time", 0.1f,
			                                                        "oncomplete", "hitNextPanel_after",
			                                                        "oncompletetarget", this.gameObject));
		}

		public void hitNextPanel_after(){
			_get_point_unit.gameObject.SetActive(false);
			// Advances the step with wrap-around: after step 3 the panel returns to step 0, so row
			// 0 cycles 10, 15, 20, 25, 10.
			_hit_count ++;
			if(_hit_count>3){
				_hit_count = 0;
			}
			_point =  my_panel [_hit_count];

			if(_enemy_type == 0){
				// On a normal panel, a non-negative next value is shown on point_unit and the text
				// with face 0. A negative value clears the text and shows face 2 instead.
				if(_point >= 0){

					if(_enemy_type == 0){
						point_unit.gameObject.SetActive(true);
						point_unit.set_num(_point);
					}

					panel_point_text.SetText(_point.ToString(), 0, false);

					panel_obj_list[0].gameObject.SetActive(true);
					panel_obj_list[2].gameObject.SetActive(false);

				}
				else{
					panel_point_text.SetText(string.Empty, 0, false);

					panel_obj_list[0].gameObject.SetActive(false);
					panel_obj_list[2].gameObject.SetActive(true);
				}
			}
			if(_enemy_type == 1){
				// Gold enemies are removed after one hit animation instead of showing a next
				// value.
				DownloadingManager.Instance.destroyGoldEnemy();
			}
			hit_effect_obj.SetActive(false);
		}

		public void hitAction(){
			// Credits the current step like a plain ball hit, with no scaling and no allHit.
			// Before that it hides the effect and restores face 0 and point_unit.
			int _my_point = _point;
			hit_effect_obj.SetActive(false);
			panel_obj_list[0].gameObject.SetActive(true);
			panel_obj_list[1].gameObject.SetActive(false);
			if(point_unit!=null){
				point_unit.gameObject.SetActive(true);
			}
			if(_my_point<0){//体力アイテムだった場合
				_my_point *= -1;
				if(_enemy_type == 0){
					DownloadingManager.Instance.addHeart(_my_point);
					hitNextPanel();
				}
				else{
					int _col_heart = _my_point*10;
					DownloadingManager.Instance.addHeart(_col_heart);
					hitNextPanel();
				}
			}
			else{//ポイントアイテムだった場合
				if(_enemy_type == 0){
					DownloadingManager.Instance.addPoint(_my_point);
					hitNextPanel();
				}
				else{
					int _col_point = _my_point*10;
					DownloadingManager.Instance.addPoint(_col_point);
					hitNextPanel();
				}
			}
			DownloadingManager.Instance.addHit(1);
		}
	}
}
