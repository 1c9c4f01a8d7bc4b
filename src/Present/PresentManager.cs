/*
 * Runs the present box scene. It fetches every present from the server, splits them into general
 * and administration lists, and lets each PresentList pull its own share. Scene start passes two
 * gates: InitScene starts the fetch coroutine and IsStartSceneOK waits for it, then
 * InitScene_Step2 loads background and sound assets and IsStartSceneOK_Step2 waits for those
 * before StartScene_Step2 builds the lists. Receiving sends the chosen man ids to the server and
 * removes the received entries from the owning PresentList. It then merges them into a result list
 * and opens the result dialog, or shows the box-full dialog when nothing could be received.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GameLib;

namespace Present
{
	public class PresentManager : CommonManager
    {
        #region Constant

        /// <summary>
        /// Keys that tag the assets loaded by this scene; DestoryScene releases each of them.
        /// </summary>
        const string ASSET_LOAD_KEY = "PresentManager";
        const string ASSET_CTRL_KEY = "PresentManager";
            
        #endregion

        [SerializeField]
        private List<PresentList> _present_list = null;
        /// <summary>
        /// Every present parsed from the last fetch, in both categories. Each
        /// GetPresentDataCoroutine run rebuilds it, and InitPresentList splits it.
        /// </summary>
        private List<PresentData> _present_data_list;

		[SerializeField]
		private PresentGetConfirm _present_get_confirm;

		[SerializeField]
		private PresentOverConfirm _present_over_confirm;

		/// <summary>
		/// Category of the last receive request. GetPresentCoroutine reads it after the server
		/// answers to find which PresentList to update.
		/// </summary>
		private StdPresent.PRESENT_TYPE _get_present_type = StdPresent.PRESENT_TYPE.GENERAL;

		[SerializeField]
		private ScrollControl _scroll;

		[SerializeField]
		private NaviChara _navi_chara;

		[SerializeField]
		private TabUnit _tab_unit1;
		[SerializeField]
		private TabUnit _tab_unit2;

		private ConfirmPresentResult _present_result;
		
		#region プレゼント項目
		/// <summary>
		/// Per-category lists handed out by GetPresentList. InitPresentList replaces them with new
		/// lists instead of clearing them, so a PresentList still holding an old reference keeps
		/// the old entries.
		/// </summary>
		private List<PresentData> _general_present_list = new List<PresentData>();
        private List<PresentData> _admin_present_list = new List<PresentData>();
		#endregion

        private HttpLoader _http_loader = new HttpLoader();

        #region プレゼントデータ

        /// <summary>
        /// Built from one entry of the server's present_list. A missing key throws, as does text
        /// int.Parse rejects, including object_num values beyond int range even though _num is a
        /// long. Hearts get _objectId 0, so all heart presents share one id when results are
        /// merged.
        /// </summary>
        internal class PresentData
        {
            public readonly int _manId = 0;
            public readonly int _presentType;
            public readonly int _objectType;
            public readonly int _objectId = 0;
            public readonly long _num = -1;
            public readonly int _extra = -1;
            public readonly string _msg = string.Empty;
            public readonly System.DateTime _presentTime = new System.DateTime();

            public PresentData(Dictionary<string, object> data)
            {
                _manId = int.Parse(data["man_id"].ToString());
                _presentType = int.Parse(data["present_type"].ToString());
                _objectType = int.Parse(data["object_type"].ToString());
                _objectId = int.Parse(data["object_id"].ToString());
                _num = int.Parse(data["object_num"].ToString());
                _extra = int.Parse(data["object_extra"].ToString());
                _msg = data["message"].ToString();
                _presentTime = TimeManager.String2DateTime(data["present_time"].ToString());

                // ハートの場合
                if (_objectType == (int)StdObject.OBJECT.HEART)
                {
                    _objectId = 0;
                }
            }
        }

        #endregion

        public override void Init()
        {
			// The result dialog is created here from a prefab. GetPresentCoroutine opens it, so
			// Init must run before any receive.
			base.Init();

            _scroll.Init(0, true);

			this._present_over_confirm.Init();
			this._present_get_confirm.Init();

			GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/Confirm/DialogPresentResult")) as GameObject;
			this._present_result = obj.GetComponent<ConfirmPresentResult>();
			this._present_result.Init();
		}

		/// <summary>
		/// True while GetPresentDataCoroutine runs. It is set at the start and cleared only after
		/// the icon assets have finished loading.
		/// </summary>
		private bool _loaded_present_data = false;

		#region シーン

		public override void InitScene ()
		{
			// プレゼント情報
			StartCoroutine(this.GetPresentDataCoroutine());

			NaviChara.LoadSerifData(this, new List<int> {-1 }, 107);
		}

		public override bool IsStartSceneOK ()
		{
			// メニュー情報が揃っていなかったら
			if( !GameMgr.GetInstance().IsFinishInitMenu() )
			{
				return false;
			}

			// The scene may not start while the fetch, including its icon loads, is still running.
			if(this._loaded_present_data)
			{
				return false;
			}

			return true;
		}

		public override void StartScene ()
		{

		}

		private readonly string[] _load_se =
		{
			"se_0107",
		};

        public override void InitScene_Step2()
        {
            LoadBGAsset(ASSET_LOAD_KEY);

			// SE
			foreach (var v in _load_se)
			{
				AudioManager.LoadSe(v);
			}
		}

		public override bool IsStartSceneOK_Step2()
		{
			// キャラアイコンがまだ読み込みちゅうだったら
			if (GameMgr.GetInstance().IsLoading_CharaIcon())
			{
				// Each check returns false while its loading is still in progress; the scene
				// proceeds only when all of them are done.
				return false;
			}

			// ナビのシリフがまだのロード中だったら
			if (NaviChara.IsLoadingSerifData() == true)
			{
				return false;
			}
			
			if(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
			{
				return false;
			}

            if (!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY))
            {
                return false;
            }

			// SEがまだのロード中だったら
			if (SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false)
			{
				return false;
			}

			return true;
		}

		public override void StartScene_Step2()
		{
			// The first gate guarantees that _present_data_list is filled before InitPresentList
			// reads it. ExeChangePresentType then scrolls to the category given by
			// StdPresent._setting_present_type.
			base.SetupBG();

			this._navi_chara.SetSerifForList(NaviChara.PLACE_ID.PRESENT, -1);
			this._navi_chara.UpdateComment ();

            this.SetNewItemNum();

			this.InitPresentList();

			this.ExeChangePresentType(StdPresent._setting_present_type);

			this._scroll.ScrollIn(0.0f);

			// ログインボーナスが完了していれば、ログインボーナス通知チェック
			if (!Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
			{
				ConfirmLoiginBonus.ShowLoginBonusNotification();
			}
		}

		/// <summary>
		/// プレゼントリスト初期化.
		/// </summary>
		public void InitPresentList()
		{
            this._general_present_list = new List<PresentData>();
            this._admin_present_list = new List<PresentData>();

            for (int i = 0; i < this._present_data_list.Count; ++i)
            {
                PresentData present = this._present_data_list[i];

                // Any present_type other than GENERAL, including unexpected values, goes to the
                // administration list.
                if (present._presentType == (int)StdPresent.PRESENT_TYPE.GENERAL)
                {
                    this._general_present_list.Add(present);
                }
                else
                {
                    this._admin_present_list.Add(present);
                }
            }

            // Each PresentList reads its category list during Init.
            for (int i = 0; i < this._present_list.Count; ++i)
            {
                this._present_list[i].Init();
                this._present_list[i].ShowList();
            }

		}

		/// <summary>
		/// プレゼント情報取得 通信
		/// </summary>
		/// <returns></returns>
		private IEnumerator GetPresentDataCoroutine()
		{
			// Set first, so IsStartSceneOK refuses to start the scene during the request and the
			// asset loads that follow.
			this._loaded_present_data = true;
			
			GameMgr.GetInstance().RequestMenuResponse();
			
			this._http_loader.Startup();

            // One request with present_type NONE fetches the list. The entries are separated into
            // categories afterwards by their own present_type.
            this._http_loader.AddRequest("get_present_data", Common.GetWebServerURL("web/present/get_present_data.php")
			                       ,	new Dictionary<string, object>
			                       {
                    {"present_type", StdPresent.PRESENT_TYPE.NONE}
			                       }
			                       ,	HttpRequest2.SIMPLE_MODE.NONE
			                       ,	true
			                       );
			this._http_loader.StartRequest();

			// Polls once per frame until the loader reports that all requests are complete.
			while (!this._http_loader.IsCmpAll())
			{
				yield return 0;
			}
			
			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
			
            Dictionary<string, object> ret_data = this._http_loader.GetResponceData("exe_get_present");

            // 表示リストの取得
            ret_data = this._http_loader.GetResponceData("get_present_data");

            // プレゼントリストの作成
            this._present_data_list = new List<PresentData>();
            // present_list is a dictionary keyed by strings. Only its values are used, in
            // enumeration order, and PresentList sorts them later.
            Dictionary<string, object> response_present_list = (Dictionary<string, object>)ret_data["present_list"];
            foreach (string key in response_present_list.Keys)
            {
                Dictionary<string, object> prenset_data = (Dictionary<string, object>)response_present_list[key];
                PresentData onePresent = new PresentData(prenset_data);
                this._present_data_list.Add(onePresent);
            }

            // 表示に必要なキャラクターのアイコンを取得しておく
            List<int> item_id_list = new List<int>();
            // Collects distinct icon ids. Characters and appearances are collected as formatted id
            // strings, items and exchange tickets by object id, and hearts and gold as the fixed
            // item ids 4 and 1. Other object types load nothing.
            List<string> chara_id_list = new List<string>();
            for (int i = 0; i < this._present_data_list.Count; ++i)
            {
                PresentData oneData = this._present_data_list[i];
                int type = oneData._objectType;
                int id = oneData._objectId;
                switch (type)
                {
                    case (int)StdObject.OBJECT.CHARA:
                        Dictionary<string, int> charaFormat = StdChara.CharaFormat(id);
                        string chara_id = StdChara.CharaFormat(charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"]);
                        if (chara_id_list.Contains(chara_id) == false)
                        {
                            chara_id_list.Add(chara_id);
                        }
                        break;

                    case (int)StdObject.OBJECT.ITEM:
                    case (int)StdObject.OBJECT.EXCHANGE_TICKET:
                        if (item_id_list.Contains(id) == false)
                        {
                            item_id_list.Add(id);
                        }
                        break;

                    case (int)StdObject.OBJECT.HEART:
                        if (item_id_list.Contains(4) == false)
                        {
                            item_id_list.Add(4);
                        }
                        break;

                    case (int)StdObject.OBJECT.GOLD:
                        if (item_id_list.Contains(1) == false)
                        {
                            item_id_list.Add(1);
                        }
                        break;

                    case (int)StdObject.OBJECT.APPEARANCE:
                        Dictionary<string, int> appearanceFormat = StdChara.CharaFormat(id);
                        string appearance_id = StdChara.CharaFormat(appearanceFormat["chara_id"], appearanceFormat["pose"], appearanceFormat["costume"]);
                        if (chara_id_list.Contains(appearance_id) == false)
                        {
                            chara_id_list.Add(appearance_id);
                        }
                        break;

                    default:
                        break;
                }
            }
            foreach (string chara_id in chara_id_list)
            {
                // The formatted string is parsed back to an int and split again, so the chara id,
                // pose and costume can be passed to the icon loader.
                Dictionary<string, int> charaFormat = StdChara.CharaFormat(int.Parse(chara_id));
                Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"], ASSET_LOAD_KEY);
            }
            foreach (int item_id in item_id_list)
            {
                Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, item_id, ASSET_LOAD_KEY);
            }
            
            // Waits until every icon queued under ASSET_LOAD_KEY has loaded before the flag is
            // cleared.
            while (!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
            {
                yield return 0;
            }
            this._loaded_present_data = false;
        }

		#endregion

        #region アクション

        public void ExeChangePresentType(StdPresent.PRESENT_TYPE a_set_type)
		{
			// The position of the first PresentList with the matching type is used as the scroll
			// index; with no match nothing moves.
			for (int i = 0; i < this._present_list.Count; i++)
			{
				if(this._present_list[i].GetPresentType() == a_set_type)
				{
					this._scroll.ListMoveIndex(i, 0.0f);
					break;
				}
			}
		}

		internal List<PresentData> GetPresentList(StdPresent.PRESENT_TYPE a_type)
		{
			// Returns the live list, not a copy; any type other than GENERAL gets the
			// administration list.
			if(a_type == StdPresent.PRESENT_TYPE.GENERAL)
			{
				return this._general_present_list;
			}
			else
			{
                return this._admin_present_list;
            }

		}

		public void ExeGetPresent(long a_present_id, StdPresent.PRESENT_TYPE a_type)
		{
			// Wraps a single id in a one-element list for the list overload.
			List<long> list = new List<long>();
			list.Add(a_present_id);
			this.ExeGetPresent(list, a_type, true);
		}

		public void ExeGetPresent(List<long> a_present_ids, StdPresent.PRESENT_TYPE a_type, bool a_single_flg = false)
		{
			// An empty id list returns before any request, indicator or change to
			// _get_present_type.
			if( 0 >= a_present_ids.Count )
			{
				return;
			}
			this._get_present_type = a_type;

			// Ids become text so the coroutine can join them with commas; [12, 34] is sent as
			// "12,34".
			string[] str_ids = System.Array.ConvertAll<long, string>(a_present_ids.ToArray(), (long value) => {return value.ToString();});

			StartCoroutine(this.GetPresentCoroutine(str_ids, (int)a_type));
		}

		private IEnumerator GetPresentCoroutine(string[] a_present_id, int a_type)
		{
			// Shows the busy indicator for the request; the branches below end it where they
			// finish.
			GameMgr.GetInstance().StartIndicatorPanel();
			
			this._http_loader.Startup();

			this._http_loader.AddRequest("exe_get_present", Common.GetWebServerURL("web/present/exe_get_present.php")
			                             ,	new Dictionary<string, object>
			                             {
                        { "present_ids", string.Join(",",a_present_id) },
				                        {"present_type", a_type}
			                             }
			                             ,	HttpRequest2.SIMPLE_MODE.NONE
			                             ,	true
			                             );
			this._http_loader.StartRequest();
			
			while (!this._http_loader.IsCmpAll())
			{
				yield return 0;
			}

            Dictionary<string, object> ret_data = this._http_loader.GetResponceData("exe_get_present");

            // 受け取るものが無いとき(プレゼントの上限超え)
            if (!ret_data.ContainsKey("receive_man_id"))
            {
                this.ShowOverConfirmWindow();
                GameMgr.GetInstance().EndIndicatorPanel();
                yield break;
            }

            // スキルアイテム
            Dictionary<int, int> drop_skill_item = new Dictionary<int, int>();
            
            // Counts drops per item id. The values "7", "7" and "9" give {7: 2, 9: 1}.
            if (ret_data.ContainsKey("drop_skill_item"))
            {
                Dictionary<string, object> temp_drop_skill_item = (Dictionary<string, object>)ret_data["drop_skill_item"];
                foreach (object value in temp_drop_skill_item.Values)
                {
                    int item_id = int.Parse(value.ToString());
                    if (!drop_skill_item.ContainsKey(item_id))
                    {
                        drop_skill_item.Add(item_id, 0);
                    }
                    drop_skill_item[item_id]++;
                }
            }

            List<int> rarity_up_chara = new List<int>();
            if (ret_data.ContainsKey("rarity_up_chara"))
            {
                Dictionary<string, object> temp_rarity_up_chara = (Dictionary<string, object>)ret_data["rarity_up_chara"];
                foreach (object value in temp_rarity_up_chara.Values)
                {
                    int chara_id = int.Parse(value.ToString());
                    rarity_up_chara.Add(chara_id);
                }
            }

            // Refreshes the tab badges from the counts in UserInfo.
            this.SetNewItemNum();

			Dictionary<string, object> temp_receive_man_id = (Dictionary<string, object>)ret_data["receive_man_id"];

			List<long> receive_man_id = new List<long>();
			foreach (object value in temp_receive_man_id.Values)
			{
				receive_man_id.Add(long.Parse(value.ToString()));
			}

            Dictionary<string, object> temp_over_man_id = (Dictionary<string, object>)ret_data["over_man_id"];
            List<long> over_man_id = new List<long>();
            foreach (object value in temp_over_man_id.Values)
            {
                over_man_id.Add(long.Parse(value.ToString()));
            }

            // Finds the list for the requested category; if none matches, the coroutine stops
            // here.
            PresentList present_list = null;
            for (int i = 0; i < this._present_list.Count; i++)
            {
                if(this._present_list[i].GetPresentType() == this._get_present_type)
                {
                    present_list = this._present_list[i];
                    break;
                }
            }

            if(present_list == null)
            {
                yield break;
            }

            // Received entries leave the display before the results are built. GetPresentData
            // still returns the unfiltered copy, so the lookup below finds them.
            present_list.ExeDisappearId(receive_man_id.ToArray());

            // A response with an empty received list also shows the box-full dialog.
            if (receive_man_id.Count == 0)
            {
                this.ShowOverConfirmWindow();
            }
            else
            {
                // サーバーから届いてくる受取プレゼントデータを元に表示用のデータを作成
                List<GameLib.ObjectData> receive_data = new List<GameLib.ObjectData>();
                List<bool> flg_data = new List<bool>();

                List<PresentData> present_data = present_list.GetPresentData();

                // Entries of any type other than CHARA with the same type and id are merged: two
                // gold presents of 100 and 50 with one id become one row of 150. Each CHARA entry
                // gets its own row. receive_data and flg_data are appended together, so index i
                // describes the same row in both; a merged entry adds to neither.
                foreach (PresentData data in present_data)
                {
                    if (receive_man_id.Contains(data._manId))
                    {
                        int index = -1;
                        bool flg = false;

                        if (data._objectType != (int)StdObject.OBJECT.CHARA)
                        {
                            for (int j = 0; j < receive_data.Count; j++)
                            {
                                if (receive_data[j]._type == data._objectType && receive_data[j]._id == data._objectId)
                                {
                                    index = j;
                                    break;
                                }
                            }
                        }

                        if(index == -1)
                        {
                            ObjectData obj = null;

                            if ((StdObject.OBJECT)data._objectType == StdObject.OBJECT.CHARA)
                            {
                                var charaFormat = StdChara.CharaFormat(data._objectId);
                                obj = new ObjectData();
                                obj._type = data._objectType;
                                obj._id = data._objectId;
                                obj._num = data._num;
                                obj._chara_data = GameMgr.GetInstance().GetCharaMasterData(charaFormat["chara_id"]);
                                obj._object_name = obj._chara_data._name;

                                // The row is flagged when the server listed this character's chara
                                // id in rarity_up_chara.
                                if (rarity_up_chara.Contains(charaFormat["chara_id"]))
                                {
                                    flg = true;
                                }
                            }
                            else if ((StdObject.OBJECT)data._objectType == StdObject.OBJECT.APPEARANCE)
                            {
                                var charaFormat = StdChara.CharaFormat(data._objectId);
                                StdChara.AppearanceData appearanceData = GameMgr.GetInstance().GetAppearanceData(charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"]);

                                obj = new ObjectData();
                                obj._type = data._objectType;
                                obj._id = data._objectId;
                                obj._num = data._num;
                                obj._extra = data._extra;
                                obj._object_name = appearanceData._name;
                            }
                            else
                            {
                                // Other types take their base data from GetObjectData2; the type,
                                // count and extra are then overwritten with the present's values.
                                obj = GameMgr.GetInstance().GetObjectData2(data._objectType, data._objectId, -1, -1, 10000, false);
                                obj._type = data._objectType;
                                obj._num = data._num;
                                obj._extra = data._extra;
                            }

                            receive_data.Add(obj);
                            flg_data.Add(flg);
                        }
                        else
                        {
                            receive_data[index]._num += data._num;
                        }
                    }
                }

                bool cutin_flg = false;
                // スキルアイテムのドロップ
                foreach (int item_id in drop_skill_item.Keys)
                {
                    // Skill item drops are appended after the present rows. Each is flagged true,
                    // and any drop turns on cutin_flg.
                    ObjectData obj = GameMgr.GetInstance().GetObjectData2((int)StdObject.OBJECT.ITEM, item_id, -1, -1, 10000, false);
                    obj._num = drop_skill_item[item_id];
                    receive_data.Add(obj);
                    flg_data.Add(true);
                    cutin_flg = true;
                }


                foreach (int item_id in drop_skill_item.Keys)
                {
                    // The dropped items' icons are loaded and waited on before the result dialog
                    // opens.
                    Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, item_id, ASSET_LOAD_KEY);
                }
                while (!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
                {
                    yield return 0;
                }

                // A nonzero set_present triggers a full refetch. yield return on StartCoroutine
                // waits until the fetch and its icon loads have finished, and only then does
                // InitPresentList rebuild the lists.
                int get_present_data = ret_data.ContainsKey("set_present") ? int.Parse(ret_data["set_present"].ToString()) : 0;
                if ( get_present_data != 0 )
                {
                    yield return StartCoroutine( this.GetPresentDataCoroutine() );
                    this.InitPresentList();
                }

                this._present_result.Open(receive_data, flg_data, cutin_flg);
            }

			int present_cnt = 0;

            for (int i = 0; i < this._present_list.Count; ++i)
            {
                present_cnt += this._present_list[i].GetPresentID().Count;
            }

            GameMgr.GetInstance().EndIndicatorPanel();
		}

		/// <summary>
		/// プレゼントBOX満杯時の画面表示
		/// </summary>
		public void ShowOverConfirmWindow()
		{
			this._present_over_confirm.ShowWindow();
		}

		/// <summary>
		/// プレゼントを受け取って良いか確認用画面表示
		/// </summary>
		/// <param name="a_present_list"></param>
		public void ShowGetConfirmWindow(PresentIcon[] a_present_list)
		{
			this._present_get_confirm.ShowWindow(a_present_list);
		}

		public void SetCamara(ScrollControlList _scroll)
		{
        }

		private void SetNewItemNum()
		{
			UserInfo userInfo = Singleton<UserInfo>.GetInstance();
			// The first tab shows the general count and the second tab the administration count.
			this._tab_unit1.SetCheckNum(userInfo.PresentGeneralNum);
			this._tab_unit2.SetCheckNum(userInfo.PresentAdministrationNum);
        }

        #region 廃棄

        public override void DestoryScene()
        {
            // Releases what the scene loaded: both asset keys, the navi serif data and each sound
            // effect in _load_se.
            Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_LOAD_KEY);
            Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY);

            NaviChara.ReleaseAssetSerifData();

            // SE
            foreach (var v in _load_se)
            {
                AudioManager.UnloadSe(v);
            }
        }

        #endregion
        #endregion
    }
}
