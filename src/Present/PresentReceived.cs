/*
 * Fills one present row from an ObjectData. Init picks an icon and turns on either a character
 * panel or an other-item panel, depending on the data's type. For characters, a_received chooses
 * between two sources. The player's own record supplies the rarity and the rarity-point progress.
 * The master record supplies only the rarity, taken from it or from _extra. Other types get their
 * label from StdPresent.GetPresentObjectName, and a_flg drives an extra marker. SetRarity can
 * replace the rarity sprite after Init.
 */
using UnityEngine;

namespace Present
{
	public class PresentReceived : MonoBehaviour 
	{
		[SerializeField] private GameObject        _obj_icon;
		[SerializeField] private ObjectIcon        _icon;

		[SerializeField][Header("■キャラクタ")]
		private GameObject   _obj_chara;
		[SerializeField] private GameObject        _obj_chara_rarityup;

		[SerializeField] private GameObject        _obj_chara_rarity;
		[SerializeField] private TextUnit          _text_chara_name;
		[SerializeField] private TextUnit          _text_chara_next_rarityup;
		[SerializeField] private GameObject        _obj_chara_rarityup_ok;
		[SerializeField] private GameObject        _obj_chara_rarityup_ng;
		[SerializeField] private TextUnit          _text_chara_plus_ok;
		[SerializeField] private TextUnit          _text_chara_plus_ng;

		[SerializeField][Header("■その他")]
		private GameObject   _obj_other;
		[SerializeField] private GameObject        _obj_other_omake;
		[SerializeField] private TextUnit          _text_other_name;

		public void Init(GameLib.ObjectData a_data, bool a_flg = false, bool a_received = true)
		{
			//仮表示用
			if (_icon == null)
			{
				// The icon prefab is created only when no ObjectIcon is assigned in the inspector.
				// It is parented under _obj_icon with zero position and unit scale so it fills the
				// slot, and later Init calls reuse it.
				GameObject tmp = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				tmp.transform.parent        = _obj_icon.transform;
				tmp.transform.localPosition = Vector3.zero;
				tmp.transform.localScale    = Vector3.one;
				_icon                       = tmp.GetComponent<ObjectIcon>();
			}

			_icon.SetLayer("ConfirmList", "middle", 10);
			
			if (a_data._type == ObjectManager.OBJECT_TYPE_CHARA)
			{
				_obj_chara.SetActive(true);
				_obj_other.SetActive(false);
	
				if (a_received == true)
				{
					// CharaFormat splits the packed id into chara_id, pose and costume entries.
					// The player's record is looked up by chara_id and is checked for null further
					// down.
					var ary = StdChara.CharaFormat(a_data._id);
					StdChara.CharaDataEx chara = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(ary["chara_id"]);

					_icon.SetIcon(ObjectIcon.ConvertObjectType(a_data._type), ObjectIcon.SIZE.SIZE_96, ary["chara_id"], ary["pose"], ary["costume"], ObjectIcon.FRAME.NOT_TOUCH);
					string name = a_data._object_name;

					// A suffix is added only for a non-default pose or costume and only when
					// appearance data is found. For example, name A with appearance B becomes
					// A[B].
					if(ary["pose"] != 0 || ary["costume"] != 0)
					{
						var appearance = GameLib.GameMgr.GetInstance().GetAppearanceData(ary["chara_id"], ary["pose"], ary["costume"]);

						if(appearance != null)
						{
							name += "[" + appearance._name + "]";
						}
					}

					_text_chara_name.SetText(name, 0, false);
					
					// In this branch a_flg toggles the rarity-up marker; in the non-character
					// branch it toggles the extra marker instead.
					_obj_chara_rarityup.SetActive(a_flg);

					if (chara != null)
					{
						((_obj_chara_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite) = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)chara._rarity, chara._rank, "icondata"));
						int nextRarityPoint = StdChara.GetNextRarityExp(chara._rank_exp);
						// The gain is the absolute difference between the current rank exp and the
						// one stored in _back_param. For example, 150 now and 100 before shows
						// +50.
						int nowRarityPoint = System.Math.Abs(chara._rank_exp - chara._back_param._rank_exp);

						// A next-point value of -1 selects the ng layout. The next-point text is
						// blanked and the gain goes to the ng label instead of the ok label.
						if (nextRarityPoint == -1)
						{
							_obj_chara_rarityup_ok.SetActive(false);
							_obj_chara_rarityup_ng.SetActive(true);
							_text_chara_next_rarityup.SetText(string.Empty, 0, false);
							_text_chara_plus_ok.SetText(string.Empty, 0, false);
							_text_chara_plus_ng.SetText("(<color=#FFDD00>+" + nowRarityPoint + "</color> RPt)", 0, false);
						}
						else
						{
							_obj_chara_rarityup_ok.SetActive(true);
							_obj_chara_rarityup_ng.SetActive(false);
							_text_chara_next_rarityup.SetText(string.Empty + nextRarityPoint, 0, true);
							_text_chara_plus_ok.SetText("(<color=#FFDD00>+" + nowRarityPoint + "</color> RPt)", 0, false);
							_text_chara_plus_ng.SetText(string.Empty, 0, false);
						}
					}
					else
					{
						// Without a player record, both rarity-up layouts are hidden and all three
						// labels are cleared. This keeps a reused row from showing text left by an
						// earlier Init.
						_obj_chara_rarityup_ok.SetActive(false);
						_obj_chara_rarityup_ng.SetActive(false);
						_text_chara_next_rarityup.SetText(string.Empty, 0, false);
						_text_chara_plus_ok.SetText(string.Empty, 0, false);
						_text_chara_plus_ng.SetText(string.Empty, 0, false);
					}
				}
				else
				{
					// Presents not yet received read master data by the raw id. Pose and costume
					// come from the ObjectData fields, not from CharaFormat.
					GameLib.CharaMasterData chara = GameLib.GameMgr.GetInstance().GetCharaMasterData(a_data._id);

					_icon.SetIcon(ObjectIcon.ConvertObjectType(a_data._type), ObjectIcon.SIZE.SIZE_96, a_data._id, a_data._chara_pose, a_data._chara_costume, ObjectIcon.FRAME.NOT_TOUCH);

					_obj_chara_rarityup.SetActive(false);

					// An _extra of -1 means the master rarity is used; any other value is taken as
					// the rarity itself. Rank 1 is always passed here.
					int rar = (a_data._extra == -1) ? chara._rarity : a_data._extra;
					((_obj_chara_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite) = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)(rar), 1, "icondata"));
					string name = a_data._object_name;

					if(a_data._chara_pose != 0 || a_data._chara_costume != 0)
					{
						var appearance = GameLib.GameMgr.GetInstance().GetAppearanceData(a_data._id, a_data._chara_pose, a_data._chara_costume);

						if(appearance != null)
						{
							name += "[" + appearance._name + "]";
						}
					}

					_text_chara_name.SetText(name, 0, false);

					// Only the rarity-up layouts are hidden here; the rarity-point labels keep
					// whatever an earlier call wrote.
					_obj_chara_rarityup_ok.SetActive(false);
					_obj_chara_rarityup_ng.SetActive(false);
				}
			}
			else
			{
				_obj_chara.SetActive(false);
				_obj_other.SetActive(true);

				// Omake costumes hold a packed character id, so they are drawn as a character icon
				// with pose and costume. Every other type uses its converted type with pose and
				// costume 0.
				if(a_data._type == (int)GameLib.ObjectData.ObjectType.OMAKE_COSTUME)
				{
					var ary = StdChara.CharaFormat(a_data._id);
					_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, ary["chara_id"], ary["pose"], ary["costume"], ObjectIcon.FRAME.NOT_TOUCH);
				}
				else
				{
					_icon.SetIcon(ObjectIcon.ConvertObjectType(a_data._type), ObjectIcon.SIZE.SIZE_96, a_data._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
				}

				_obj_other_omake.SetActive(a_flg);
				_text_other_name.SetText(StdPresent.GetPresentObjectName(a_data._type, a_data._id, (int)a_data._num, a_data._extra), 0, false);
			}
			_icon.SetLayer("ConfirmList", "middle", 10);
		}

		/// <summary>
		/// Changes only the rarity sprite and always uses rank 1, the same as the not-received
		/// character branch of Init.
		/// </summary>
		public void SetRarity(int rarity)
		{
			((_obj_chara_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite) = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)(rarity), 1, "icondata"));
		}

		// Use this for initialization
		void Awake()
		{

		}


		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}
	}

}
