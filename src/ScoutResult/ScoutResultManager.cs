/*
 * Runs the scout result scene. InitScene sets up the child panels and starts sceneInitCoroutine.
 * The coroutine takes the pending scout result from GameMgr and clears it there. It then builds a
 * character-data list that runs parallel to the result entries, and queues character, icon, item,
 * background and sound loads under the "ScoutResultManager" key. IsStartSceneOK waits for menu
 * init, those assets and the coroutine's flag before StartScene fills the list and bonus window.
 * The list and detail panels call back here to switch views, play bonus effects and open windows,
 * and DestoryScene unloads the sounds and releases the assets under the same key.
 */
using GameLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScoutResult
{
	public class ScoutResultManager : CommonManager
	{
		private const string ASSET_LOAD_KEY = "ScoutResultManager";

		[SerializeField]
		private ScoutResultNormalList _compList;

		[SerializeField]
		private ScoutResultNormalDetail _compDetail;

		[SerializeField]
		private OmakeCharaEffect _omakeEffect;

		[SerializeField]
		private OmakeWindow _omakeWindow;

		[SerializeField]
		private ConfirmRewardDetail _itemWindow;

		/// <summary>
		/// Indexed in step with _scoutCharaDataList, with null for every non-character entry; the
		/// list panel relies on that null to tell item icons from character icons.
		/// </summary>
		private List<StdChara.CharaDataEx> _getCharaDataList;

		private ScoutResultData _scountResultData;

		private List<ScoutResultData.ScoutCharaData> _scoutCharaDataList;

		private bool _isLoadEnd;

		/// <summary>
		/// Loaded in sceneInitCoroutine and unloaded in DestoryScene; StartOmakeEffect plays the
		/// same name.
		/// </summary>
		private readonly string[] _load_se = new string[]
		{
			"se_0107"
		};

		/// <summary>
		/// Exposed so list icons can open the item window, or close it before showing a character.
		/// </summary>
		public ConfirmRewardDetail ItemWindow
		{
			get
			{
				return this._itemWindow;
			}
		}

		private void ExeScout()
		{
			base.StartCoroutine("sceneInitCoroutine");
		}

		/// <summary>
		/// Every request is started, not awaited, before the single yield; completion is judged
		/// later by IsStartSceneOK and IsCharaResourceLoaded.
		/// </summary>
		private IEnumerator sceneInitCoroutine()
		{
			GameMgr game_mgr = GameMgr.GetInstance();
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			List<int> chara_id_list = new List<int>();
			List<int> item_id_list = new List<int>();
			if (game_mgr.ScoutResultData != null)
			{
				Common.Log2("sceneInitCoroutine :  game_mgr.ScoutResultData  is not null", 1);
			}
			// The reference is kept here before GameMgr's field is cleared below, so the result is
			// consumed once and stays reachable only through this manager.
			this._scountResultData = game_mgr.ScoutResultData;
			Common.Log2("sceneInitCoroutine :  2", 1);
			if (game_mgr.ScoutResultData != null)
			{
				this._scoutCharaDataList = game_mgr.ScoutResultData._getList;
				Common.Log2("sceneInitCoroutine :  3", 1);
			}
			game_mgr.ScoutResultData = null;
			this._getCharaDataList = new List<StdChara.CharaDataEx>();
			// DataType 1 is a character: its icon loads with the entry's pose and costume, and its
			// data is fetched by ManId. Every other type adds a null so indexes stay aligned.
			// Types 2, 3 and 5 add an item id (type 2 reuses CharaId, 3 and 5 use fixed ids 4 and
			// 1), and other types add nothing. Example: types [1,2,4] give [data,null,null] and
			// one item id.
			for (int count = 0; count < this._scoutCharaDataList.Count; count++)
			{
				if (this._scoutCharaDataList[count].DataType == 1)
				{
					asset_mgr.StartLoadAsset_CharaIcon(this, this._scoutCharaDataList[count].CharaId, this._scoutCharaDataList[count].Pose, this._scoutCharaDataList[count].Costume, "ScoutResultManager");
					this._getCharaDataList.Add(game_mgr.GetCharaData(this._scoutCharaDataList[count].ManId));
					chara_id_list.Add(this._scoutCharaDataList[count].CharaId);
				}
				else
				{
					this._getCharaDataList.Add(null);
					if (this._scoutCharaDataList[count].DataType == 2)
					{
						item_id_list.Add(this._scoutCharaDataList[count].CharaId);
					}
					else if (this._scoutCharaDataList[count].DataType == 3)
					{
						item_id_list.Add(4);
					}
					else if (this._scoutCharaDataList[count].DataType == 5)
					{
						item_id_list.Add(1);
					}
				}
			}
			game_mgr.StartLoad_Chara_fromCharaId("ScoutResultManager", chara_id_list.ToArray(), true);
			GameMgr.GetInstance().StartLoad_CharaIcon();
			// Type 1 bonuses load a character icon from CharaFormat defaults, overridden by
			// optional "pose" and "costume" keys; type 2 adds an item id; other types load nothing
			// here.
			List<Dictionary<string, int>> omakeAry = this._scountResultData._omakeAry;
			for (int count = 0; count < omakeAry.Count; count++)
			{
				Dictionary<string, int> omake = omakeAry[count];
				if (omake["type"] == 1)
				{
					Dictionary<string, int> chara = StdChara.CharaFormat(omake["id"]);
					if (omake.ContainsKey("pose"))
					{
						chara["pose"] = omake["pose"];
					}
					if (omake.ContainsKey("costume"))
					{
						chara["costume"] = omake["costume"];
					}
					asset_mgr.StartLoadAsset_CharaIcon(this, chara["chara_id"], chara["pose"], chara["costume"], "ScoutResultManager");
				}
				else if (omake["type"] == 2)
				{
					item_id_list.Add(omake["id"]);
				}
			}
			this._omakeEffect.gameObject.SetActive(false);
			if (item_id_list.Count > 0)
			{
				foreach (int item_id in item_id_list)
				{
					asset_mgr.StartLoadAsset_Item(this, item_id, "ScoutResultManager");
				}
			}
			game_mgr.ReadCharaProfDataRequest(chara_id_list.ToArray());
			this.LoadBGAsset("ScoutResultManager");
			string[] load_se = this._load_se;
			for (int count = 0; count < load_se.Length; count++)
			{
				string se = load_se[count];
				AudioManager.LoadSe(se);
			}
			// Set once the requests are queued, not when they finish; IsStartSceneOK pairs it with
			// IsEndLoadAsset.
			this._isLoadEnd = true;
			yield return 0;
		}

		/// <summary>
		/// Reflects any character load in progress in GameMgr, not only the ones this scene
		/// started.
		/// </summary>
		private bool IsCharaResourceLoaded()
		{
			GameMgr gameMgr = GameMgr.GetInstance();
			if (gameMgr.IsLoading_Chara())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Moves the list 200 units right, the opposite of ShowCharaDetail's shift, then ends its
		/// animation and brings the footer back.
		/// </summary>
		public void ShowList()
		{
			Vector3 position = this._compList.transform.position;
			position.x += 200f;
			this._compList.transform.position = position;
			this._compList.SetAnimationEnd();
			this._compDetail.gameObject.SetActive(false);
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);
		}

		/// <summary>
		/// Opens the detail at once if character loading is idle; otherwise a coroutine shows an
		/// indicator and polls every frame.
		/// </summary>
		public void ShowCharaDetailPre(StdChara.CharaDataEx charaData)
		{
			if (this.IsCharaResourceLoaded())
			{
				this.ShowCharaDetail(charaData);
			}
			else
			{
				base.StartCoroutine(this.ShowCharaDeitalPreCoroutine(charaData));
			}
		}

		private IEnumerator ShowCharaDeitalPreCoroutine(StdChara.CharaDataEx charaData)
		{
			GameMgr gameMgr = GameMgr.GetInstance();
			gameMgr.StartIndicatorPanel(0.5f);
			while (!this.IsCharaResourceLoaded())
			{
				yield return 0;
			}
			gameMgr.EndIndicatorPanel();
			this.ShowCharaDetail(charaData);
			yield break;
		}

		/// <summary>
		/// Uses the first scout entry whose ManId matches; the list is shifted 200 units left and
		/// the footer hidden while the detail shows.
		/// </summary>
		private void ShowCharaDetail(StdChara.CharaDataEx charaData)
		{
			ScoutResultData.ScoutCharaData scoutCharaData = null;
			for (int count = 0; count < this._scoutCharaDataList.Count; count++)
			{
				if (this._scoutCharaDataList[count].ManId == charaData._man_id)
				{
					scoutCharaData = this._scoutCharaDataList[count];
					break;
				}
			}
			this._compDetail.SetCharaData(charaData, scoutCharaData);
			Vector3 position = this._compList.transform.position;
			position.x -= 200f;
			this._compList.transform.position = position;
			this._compDetail.gameObject.SetActive(true);
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);
			GameObject findGameObj = Common.GetFindGameObj(this._compDetail.gameObject, "header_back");
			ButtonAction component = findGameObj.GetComponent<ButtonAction>();
			// The back handler puts the list at the origin instead of undoing the shift, and it is
			// registered again on each open.
			component.SetActionFunction(delegate
			{
				Vector3 position2 = default(Vector3);
				position2.x = 0f;
				position2.y = 0f;
				position2.z = 0f;
				this._compList.transform.position = position2;
				this._compDetail.gameObject.SetActive(false);
				GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);
			});
		}

		/// <summary>
		/// The effect's animation coroutine runs on this manager; the list panel polls
		/// IsActiveOmakeAnim to wait for it.
		/// </summary>
		public void StartOmakeEffect(Dictionary<string, int> omake_data)
		{
			this._omakeEffect.SetData(omake_data);
			this._omakeEffect.gameObject.SetActive(true);
			base.StartCoroutine(this._omakeEffect.UpdateAnime());
			AudioManager.PlaySe("se_0107", null, false, null);
		}

		public bool IsActiveOmakeAnim()
		{
			return this._omakeEffect.IsActiveAnime();
		}

		public void ShowOmakeWindow()
		{
			// The item window is closed first so the two windows never show together.
			this._itemWindow.Off();
			this._omakeWindow.On();
		}

		public void HideOmakeWindow()
		{
			this._omakeWindow.Off();
		}

		public void gotoNextScene()
		{
			FadeManager.GetInstance().LoadLevel("scout", 0.2f, -0.2f);
		}

		public bool isJapanScout()
		{
			return true;
		}

		public List<StdChara.CharaDataEx> getGetCharaData()
		{
			return this._getCharaDataList;
		}

		public ScoutResultData getResultData()
		{
			return this._scountResultData;
		}

		public List<ScoutResultData.ScoutCharaData> getScoutCharaDataList()
		{
			return this._scoutCharaDataList;
		}

		public static bool isHaveNewSkill(StdChara.CharaDataEx newData, StdChara.CharaDataEx oldData)
		{
			return false;
		}

		public static List<SkillData> getNewSkill(StdChara.CharaDataEx newData, StdChara.CharaDataEx oldData)
		{
			List<SkillData> retList = new List<SkillData>();
			SkillData skillData = GameMgr.GetInstance().GetSkillData(1);
			retList.Add(skillData);
			return retList;
		}

		public static bool isHaveNewCloth(StdChara.CharaDataEx newData, StdChara.CharaDataEx oldData)
		{
			List<StdChara.AppearanceData> appearaceCloth = ScoutResultManager.getNewClothData(newData, oldData);
			return appearaceCloth.Count > 0;
		}

		/// <summary>
		/// Returns newData's appearances whose costume or pose is non-zero and whose key is absent
		/// from oldData; a null oldData counts every such appearance. Example: new keys "0000"(0,0)
		/// and "0102"(1,2), old key "0000", gives only "0102".
		/// </summary>
		public static List<StdChara.AppearanceData> getNewClothData(StdChara.CharaDataEx newData, StdChara.CharaDataEx oldData)
		{
			List<StdChara.AppearanceData> appeaCLothList = new List<StdChara.AppearanceData>();
			foreach (string appeaKeyNew in newData._appearance_data.Keys)
			{
				StdChara.AppearanceData appearance_data = newData._appearance_data[appeaKeyNew];
				if (appearance_data._costume != 0 || appearance_data._pose != 0)
				{
					bool isSearchNew = false;
					if (oldData != null)
					{
						foreach (string appeaKeyOld in oldData._appearance_data.Keys)
						{
							if (appeaKeyNew == appeaKeyOld)
							{
								isSearchNew = true;
								break;
							}
						}
					}
					if (!isSearchNew)
					{
						appeaCLothList.Add(newData._appearance_data[appeaKeyNew]);
					}
				}
			}
			return appeaCLothList;
		}

		/// <summary>
		/// The panels are initialised and both windows hidden before ExeScout, so loading starts
		/// last.
		/// </summary>
		public override void InitScene()
		{
			FadeManager.Instance._is_set_current_scene_name = false;
			this._compList.gameObject.SetActive(true);
			this._compDetail.gameObject.SetActive(false);
			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Scout);
			this._compList.Init(this);
			this._compDetail.Init(this);
			this.HideOmakeWindow();
			this._itemWindow.Off();
			this.ExeScout();
		}

		/// <summary>
		/// False until menu init is done, assets under this key are loaded, and sceneInitCoroutine
		/// has queued everything.
		/// </summary>
		public override bool IsStartSceneOK()
		{
			if (!GameMgr.GetInstance().IsFinishInitMenu())
			{
				return false;
			}
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			bool ret = asset_mgr.IsEndLoadAsset("ScoutResultManager");
			return ret && this._isLoadEnd;
		}

		/// <summary>
		/// Depends on _scountResultData and the lists filled by sceneInitCoroutine, which
		/// IsStartSceneOK's flag ensures.
		/// </summary>
		public override void StartScene()
		{
			this.SetupBG();
			this._compList.setup(this);
			this._omakeWindow.SetData(this._scountResultData._omakeAry);
		}

		public override void Preparation()
		{
		}

		public override void StartBefore()
		{
		}

		public override void DestoryScene()
		{
			string[] load_se = this._load_se;
			for (int count = 0; count < load_se.Length; count++)
			{
				string se = load_se[count];
				AudioManager.UnloadSe(se);
			}
			GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			asset_mgr.ReleaseAsset("ScoutResultManager", false);
		}

		/// <summary>
		/// Advances the icon animations every frame; the all-finished result is not used here.
		/// </summary>
		public override void UpdateAfter()
		{
			this._compList.updateAnimation();
		}
	}
}
