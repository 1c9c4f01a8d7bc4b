/*
 * Builds resource paths for character, voice, uniform, background, item, sound and effect data,
 * starts loads through an AssetBank, and later pulls named objects out of the loaded bundles. Each
 * StartLoadAsset_* variant turns ids into a path, then either downloads it from the data server
 * (URL plus a hash query) or reads it from local install or cache directories. ToDisk variants
 * first write files into a cache through CacheMgr or EventCacheMgr, raising a per-ctrl_key counter
 * that onEndLoad lowers. IsEndLoadAsset checks that counter and the bank's completion for the same
 * ctrl_key, and the Load/LoadAll families then split a path into bundle name and object name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLib {
    /// <summary>
    /// One instance through Singleton holds the hash map, data version, asset bank and write
    /// counters; every instance method shares these, while the static path builders depend only on
    /// their arguments and, for league and uniform paths, on the light draw mode flag.
    /// </summary>
    class GameAssetMgr : Singleton<GameAssetMgr> {

        private static Dictionary<string, int> category_cb_cmp_cnt_dic;

        /* 
		 * ファイルハッシュ情報管理
		 */
        // 生成ファイルのバージョン
        protected int _data_ver = 1;

        // ファイル名・ハッシュ値対応表
        protected Dictionary<string, string> _file_hash_map = new Dictionary<string, string>();

        // assetの本体
        protected AssetBank _asset_bank = new AssetBank();

        //読み込み管理
        private Dictionary<string, int> _cacheCtrlKeyDict = new Dictionary<string, int>();


        public GameAssetMgr() {
        }

        // ファイル名・ハッシュ値対応表セット
        public void SetFileHashMap(Dictionary<string, string> file_map) {
            // The dictionary is kept by reference, so entries the caller adds or removes later are
            // seen by GetFileHash on the next download request.
            _file_hash_map = file_map;
        }

        //生成ファイルのバージョンをセット
        public void SetDataVer(int ver) {
            // The stored version is passed unchanged to each AssetBank.StartReq_DL call made by
            // the download branch of StartLoadAsset.
            _data_ver = ver;
        }

        // 初期設定
        public void Setup(MonoBehaviour monoBehaviour) {
            // The bank receives the MonoBehaviour here; IsSetup below reports the bank's own setup
            // flag, so callers can poll it before issuing loads.
            _asset_bank.Setup(monoBehaviour);
        }

        //　初期設定が完了かどうか判定
        public bool IsSetup() {
            return _asset_bank.IsSetupEnd();
        }

        // ファイルのハッシュ値取得
        protected string GetFileHash(string file_name) {
            // A name missing from the map yields "0", so the download URL then carries the query
            // "v=0" instead of a real hash.
            if (!_file_hash_map.ContainsKey(file_name)) {
                return "0";
            }
            return _file_hash_map[file_name];
        }

        //サバイバルのファイルかどうか判定
        public static bool IsAssetTarget(string path) {
            // Each test is a substring search anywhere in the path, not a prefix check, so
            // "data/chara/x" matches and any path containing "league_bg/" already matches the
            // earlier "bg/" test.
            if (path.IndexOf("chara/") >= 0) {
                return true;
            }
            if (path.IndexOf("bg/") >= 0) {
                return true;
            }
            if (path.IndexOf("item/") >= 0) {
                return true;
            }
            if (path.IndexOf("scenairo_item/") >= 0) {
                return true;
            }
            if (path.IndexOf("icon/") >= 0) {
                return true;
            }
            if (path.IndexOf("ssp/") >= 0) {
                return true;
            }
            if (path.IndexOf("se/") >= 0) {
                return true;
            }
            if (path.IndexOf("bgm/") >= 0) {
                return true;
            }
            if (path.IndexOf("manage/") >= 0) {
                return true;
            }
            if (path.IndexOf("league_ssp/") >= 0) {
                return true;
            }
            if (path.IndexOf("league_bg/") >= 0) {
                return true;
            }
            if (path.IndexOf("league_pk_ssp/") >= 0) {
                return true;
            }
            if (path.IndexOf("league_skill_ssp/") >= 0) {
                return true;
            }
			if (path.IndexOf("scout_ssp/") >= 0) {
				return true;
			}
            return false;
        }

        /*
         * リソースパスのアセット名を取得
         */

        public static string GetResourcePath2AssetName(string path) {
            // The first segment picks the rule; "bg", "item" and the chara cases read
            // split_path[1], so those paths need at least two segments.
            string[] split_path = path.Split('/');
            string drop_name = string.Empty;

            //パスの内容からアセット名を決定
            switch (split_path[0]) {
                case "chara":
                    // Three-segment chara paths whose middle segment lacks "chara_" keep all three
                    // parts: "chara/0012/chara_0012_0101" stays whole, while "chara/chara_0012/x"
                    // becomes "chara/chara_0012".
                    if (split_path.Length == 3) {
                        if (split_path[0] == "chara" && split_path[1].IndexOf("chara_") < 0) {
                            drop_name = split_path[0] + "/" + split_path[1] + "/" + split_path[2];
                        } else {
                            drop_name = split_path[0] + "/" + split_path[1];
                        }
                    } else {
                        // Chara paths of two segments, or of four or more, keep only the first two
                        // segments.
                        drop_name = split_path[0] + "/" + split_path[1];
                    }
                    break;
                case "bg":
                    drop_name = split_path[0] + "/" + split_path[1];
                    break;
                case "item":
                    drop_name = split_path[0] + "/" + split_path[1];
                    break;
                case "se":
                    // These categories collapse to their shared list bundle, the category name
                    // twice: "se/anything" gives "se/se", "icon/a/b" gives "icon/icon".
                    drop_name = split_path[0] + "/" + split_path[0];
                    break;
                case "bgm":
                    drop_name = split_path[0] + "/" + split_path[0];
                    break;
                case "scenario_item":
                    drop_name = split_path[0] + "/" + split_path[0];
                    break;
                case "icon":
                    drop_name = split_path[0] + "/" + split_path[0];
                    break;
                default:
                    // Any other first segment returns the path unchanged.
                    drop_name = path;
                    break;
            }

            return drop_name;
        }

        // キャラクターボイスのパス生成
		public static string GetCharaVoiceFilePath(int chara_id, int voice_id, int costume, int user_id) {
			// The extension is appended after the path is built in every branch, so the helper
			// paths below never include it.
			string sound_extension = AudioManager.GetAudioFileExtension();
			string path = string.Empty;
			string filePath;
			
			// Character id 0 is tested before IsCharaVoiceInstalled, which would also return true
			// for 0, so it always maps to the single installed coach file.
			if( chara_id == 0 ) {
				// コーチボイス
				filePath = Common.GetLocalInstallFilePath("voice/00000000" + sound_extension);
			}
			else if( IsCharaVoiceInstalled( chara_id ) ) {
				// voice_id picks the voice set: below 6000 is voice1, 6000-6999 voice3, 7000-7999
				// voice4, 8000 and above voice5; e.g. chara 12, costume 1, voice 6050 gives
				// "chara/0012/voice3/01/6050_0012".
				if( voice_id < 6000 ) {
					path = GetLocalVoice1FilePath( chara_id, voice_id );
				}
				else if( voice_id < 7000 ) {
					path = GetLocalVoice3FilePath( chara_id, costume, voice_id );
				}
				else if( voice_id < 8000 ) {
					path = GetLocalVoice4FilePath( chara_id, costume, voice_id, user_id );
				}
				else {
					path = GetLocalVoice5FilePath( chara_id, voice_id, user_id );
				}

				// Installed characters (ids up to 50) read from the install location; costume and
				// user_id only reach the path through the voice3/4/5 builders.
				filePath = Common.GetLocalInstallFilePath( path ) + sound_extension;
			}
			else {
				// イベントのキャッシュ確認
				string device_path;

				// Same voice_id ranges as above; the relative path is reused both as the cache
				// file location and as the source of the event id.
				if( voice_id < 6000 ) {
					device_path = GetLocalVoice1FilePath( chara_id, voice_id );
				}
				else if( voice_id < 7000 ) {
					device_path = GetLocalVoice3FilePath( chara_id, costume, voice_id );
				}
				else if( voice_id < 8000 ) {
					device_path = GetLocalVoice4FilePath( chara_id, costume, voice_id, user_id );
				}
				else {
					device_path = GetLocalVoice5FilePath( chara_id, voice_id, user_id );
				}

				string[] split_name = device_path.Split( '/' );
				// The event id rebuilds the download bundle file name from the path segments:
				// "chara/0012/voice1/0100_0012" gives "chara_voice1_0012", and the five-segment
				// "chara/0012/voice3/01/6050_0012" adds the fourth segment, giving
				// "chara_voice3_0012_01". These match the names the voice ToDisk methods check
				// with EventCacheMgr.
				string event_id = split_name[0] + "_"
						   + split_name[2] + "_"
						   + split_name[1]
						   + ( split_name.Length >= 5 ? "_" + split_name[3] : string.Empty );

				// The normal data cache is the default; the event cache is used only when
				// EventCacheMgr reports that this character has a file under that event id.
				string cacheDir = Common.GetDataCacheDirPath();
				if( Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, event_id ) ) {
					cacheDir = Common.GetDataEventCacheDirPath();
				}

				// cacheDir and device_path are joined by plain concatenation, so any separator
				// must already be part of the directory string.
				filePath = cacheDir + device_path + sound_extension;
			}
			return filePath;
		}

		// キャラクターインストールチェック（プレイアブル）
        public static bool IsCharaVoiceInstalled(int chara_id) {
            // チャレンジボスは除く
            if (chara_id <= 50) return true;

            // Ids above 50 are treated as not installed, so their voices go through the cache
            // paths and the ToDisk download methods.
            return false;
        }

        // キャラクターインストールチェック（プレイアブル）
        public static bool IsCharaInstalled(int chara_id) {
            // チャレンジボスは除く
            Dictionary<string, int> format = StdChara.CharaFormat( chara_id );
            // The character id is taken from StdChara.CharaFormat's "chara_id" entry, not from the
            // argument directly, and compared with 100; indexing the dictionary throws if that
            // entry is absent.
            if (format["chara_id"] <= 100) return true;

            return false;
        }

        // キャラクターボイスの存在確認
        public static bool IsChaceVoiceExists(int chara_id) {
            // キャラクターボイスの存在確認
            return true;
        }

		// キャラクターキャッシュフォルダ
		public static string GetCharaCacheForder( string charaId ) {
			string path = string.Format( "chara/{0:D4}", charaId );
			return path;
		}

		//　キャラクターボイス１有無確認用パス
        public static string GetLocalVoice1ExistFilePath(int chara_id) {
            // Voice sets are written by CharaSoundFileWriter as a folder of clips plus this marker
            // path; e.g. chara 12 gives "chara/0012/chara_voice1".
            string path = string.Format("chara/{0:D4}/chara_voice1", chara_id);
            return path;
        }
		//　キャラクターボイス１パス
        public static string GetLocalVoice1Path(int chara_id) {
            string path = string.Format("chara/{0:D4}/voice1/", chara_id);
            return path;
        }

        //　キャラクターボイス１ファイルパス
        public static string GetLocalVoice1FilePath(int chara_id, int voice_id) {
            // The voice number comes first and the character id second: chara 12, voice 100 gives
            // "chara/0012/voice1/0100_0012".
            string path = string.Format("chara/{0:D4}/voice1/{1:D4}_{0:D4}", chara_id, voice_id);
            return path;
        }


        // キャラクターボイス３有無確認用パス
        public static string GetLocalVoice3ExistFilePath(int chara_id, int costume) {
            // The character id appears twice with costume appended: chara 12, costume 3 gives
            // "chara/0012/chara_voice3_0012_03".
            string path = string.Format("chara/{0:D4}/chara_voice3_{0:D4}_{1:D2}", chara_id, costume);
            return path;
        }

        // キャラクターボイス３パス
        public static string GetLocalVoice3Path(int chara_id, int costume) {
            string path = string.Format("chara/{0:D4}/voice3/{1:D2}/", chara_id, costume);
            return path;
        }

        //　キャラクターボイス３ファイルパス
        public static string GetLocalVoice3FilePath(int chara_id, int costume, int voice_id) {
            // Costume is its own two-digit folder: chara 12, costume 3, voice 6001 gives
            // "chara/0012/voice3/03/6001_0012".
            string path = string.Format("chara/{0:D4}/voice3/{1:D2}/{2:D4}_{0:D4}", chara_id, costume, voice_id);
            return path;
        }


        // キャラクターボイス４有無確認用パス
        public static string GetLocalVoice4ExistFilePath(int chara_id, int costume, int user_id) {
            // A user_id of -1 means no user suffix; any other value, including 0, is appended in
            // plain decimal, e.g. user 77 gives "chara/0012/chara_voice4_0012_03_77".
            if (user_id != -1) {
                string path = string.Format("chara/{0:D4}/chara_voice4_{0:D4}_{1:D2}_{2:D}", chara_id, costume, user_id);
                return path;
            }
            else {
                string path = string.Format("chara/{0:D4}/chara_voice4_{0:D4}_{1:D2}", chara_id, costume);
                return path;
            }
        }

        // キャラクターボイス４パス
        public static string GetLocalVoice4Path(int chara_id, int costume, int user_id) {
            if (user_id != -1) {
                // The user id joins the costume folder name, "voice4/03_77/", so each user gets a
                // separate folder under the costume.
                string path = string.Format("chara/{0:D4}/voice4/{1:D2}_{2:D}/", chara_id, costume, user_id);
                return path;
            }
            else {
                string path = string.Format("chara/{0:D4}/voice4/{1:D2}/", chara_id, costume);
                return path;
            }
        }

        //　キャラクターボイス４ファイルパス
        public static string GetLocalVoice4FilePath(int chara_id, int costume, int voice_id, int user_id) {
            if (user_id != -1) {
                // Argument 3 (user_id) goes into the folder and argument 2 (voice_id) into the
                // file name: chara 12, costume 3, voice 7001, user 77 gives
                // "chara/0012/voice4/03_77/7001_0012".
                string path = string.Format("chara/{0:D4}/voice4/{1:D2}_{3:D}/{2:D4}_{0:D4}", chara_id, costume, voice_id, user_id);
                return path;
            }
            else {
                string path = string.Format("chara/{0:D4}/voice4/{1:D2}/{2:D4}_{0:D4}", chara_id, costume, voice_id);
                return path;
            }
        }


        // キャラクターボイス５有無確認用パス
        public static string GetLocalVoice5ExistFilePath(int chara_id, int user_id) {
            // Unlike voice4 there is no -1 case; user_id is always formatted, so -1 produces
            // "..._-1".
            string path = string.Format("chara/{0:D4}/chara_voice5_{0:D4}_{1}", chara_id, user_id);
            return path;
        }

        // キャラクターボイス５パス
        public static string GetLocalVoice5Path(int chara_id, int user_id) {
            string path = string.Format("chara/{0:D4}/voice5/{1}/", chara_id, user_id);
            return path;
        }

        //　キャラクターボイス５ファイルパス
        public static string GetLocalVoice5FilePath(int chara_id, int voice_id, int user_id) {
            // Argument order differs from the method parameters: {2} is user_id as the folder and
            // {1} is voice_id in the file name, e.g. "chara/0012/voice5/77/8001_0012".
            string path = string.Format("chara/{0:D4}/voice5/{2}/{1:D4}_{0:D4}", chara_id, voice_id, user_id);
            return path;
        }

        public static string GetLocalLeagueFilePath(int chara_id ) {
            string path = string.Empty;

            // The light draw flag is read on every call, so switching the mode changes the path
            // returned afterwards; paths built before a switch keep the old variant.
            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if( !isLeagueLightDrawMode ) {
                path = string.Format( "chara/{0:D4}/chara_{0:D4}_league", chara_id );
            }else {
                path = string.Format( "chara/{0:D4}/chara_{0:D4}_league_mini", chara_id );
            }
            return path;
        }

        /*
		 * リソースパス生成系
		 */
        //キャラクター
        public static string GetPath_chara(int chara_id) {
            // Character-wide bundle: chara 12 gives "chara/chara_0012"; its second segment
            // contains "chara_", so GetAssetName treats it as a two-segment bundle.
            string path = string.Format("chara/chara_{0:D4}", chara_id);
            return path;
        }
        public static string GetPath_chara(int chara_id, int pose, int costume) {
            // Pose and costume are packed into four digits: chara 12, pose 1, costume 2 gives
            // "chara/0012/chara_0012_0102".
            string path = string.Format("chara/{0:D4}/chara_{0:D4}_{1:D2}{2:D2}", chara_id, pose, costume);
            return path;
        }

        //キャラクターアイコン
        public static string GetPath_chara_icon(int chara_id, int pose, int costume) {
            // The id is passed twice to fill {0} and {1}: chara 12, pose 1, costume 2 gives
            // "chara/0012/chara_0012_icon_0102".
            string path = string.Format("chara/{0:D4}/chara_{1:D4}_icon_{2:D2}{3:D2}", chara_id, chara_id, pose, costume);
            return path;
        }

        //キャラクターカットイン
        public static string GetPath_chara_cutin(int chara_id, int pose, int costume) {
            string path = string.Format("chara/{0:D4}/chara_{1:D4}_cutin_{2:D2}{3:D2}", chara_id, chara_id, pose, costume);
            return path;
        }

        //キャラクターボイス
        public static string GetPath_chara_voice(int chara_id, int type) {
            // Download bundle name for a voice set: type 1, chara 12 gives
            // "chara_voice1/chara_voice1_0012"; GetCharaIdFromServerPath depends on the id
            // starting at character 26 of this form.
            string path = string.Format("chara_voice{0:D}/chara_voice{0:D}_{1:D4}", type, chara_id);
            return path;
        }
        public static string GetPath_chara_voice3(int chara_id, int costume) {
            string path = string.Format("chara_voice3/chara_voice3_{0:D4}_{1:D2}", chara_id, costume);
            return path;
        }

        // キャラクターボイス4 ユーザーID取得
        public static string GetPath_chara_voice4(int chara_id, int costume, int user_id) {
            // Mirrors GetLocalVoice4ExistFilePath: -1 drops the user part, e.g.
            // "chara_voice4/chara_voice4_0012_03", otherwise "_77" is added.
            string path = string.Format("chara_voice4/chara_voice4_{0:D4}_{1:D2}{2}", chara_id, costume, user_id == -1 ? string.Empty : "_" + user_id);
            return path;
        }

        // チームボイス ユーザーID取得
        public static string GetPath_chara_voice5(int chara_id, int user_id) {
            string path = string.Format("chara_voice5/chara_voice5_{0:D4}_{1}", chara_id, user_id);
            return path;
        }


        //キャラクターリーグ
        public static string GetPath_chara_league(int chara_id) {
            string path = string.Empty;

            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if( !isLeagueLightDrawMode ) {
                path = string.Format( "chara/{0:D4}/chara_{0:D4}_league", chara_id );
            }else {
                path = string.Format( "chara/{0:D4}/chara_{0:D4}_league_mini", chara_id );
            }
            return path;
        }


        //ユニフォーム
        public static string GetPath_chara_uniform(int chara_id, string file_name) {
            string path = string.Empty;
            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if( !isLeagueLightDrawMode ) {
                // Light mode switches both folder and prefix, e.g. "uniform/uniform_home" versus
                // "uniform_light/uniform_light_home"; chara_id is not part of the path.
                path = "uniform/uniform_" + file_name;
            } else {
                path = "uniform_light/uniform_light_" + file_name;
            }
            return path;
        }
        public static string GetPath_chara_uniform2(int uniform_id) {
            string path = string.Empty;
            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if( !isLeagueLightDrawMode ) {
                // The uniform id is zero-padded to eight digits: 42 gives
                // "uniform2/uniform2_00000042".
                path = string.Format( "uniform2/uniform2_{0:D8}", uniform_id );
            } else {
                path = string.Format( "uniform2_light/uniform2_light_{0:D8}", uniform_id );
            }
            return path;
        }

        public static string GetPath_chara_uniform3(string uniform_id) {
            string path = string.Empty;
            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if (!isLeagueLightDrawMode) {
                path = string.Format("uniform3/uniform3_{0}", uniform_id );
            } else {
                path = string.Format("uniform3_light/uniform3_light_{0}", uniform_id);
            }
            return path;
        }

        //背景
        private static string GetPath_bg(int bg_id) {
            string path = string.Format("bg/bg_{0:D4}", bg_id);
            return path;
        }

        //アイテム
        private static string GetPath_item(int item_id) {
            // The bundle is named by the image id ItemManager returns for the item, so items that
            // share an image id share a bundle.
            string path = string.Format("item/item_{0:D8}", ItemManager.GetImageId_fromItemId(item_id));
            return path;
        }

        //サバイバルssp
        private static string GetPath_ssp(string ssp_id) {
            string path = string.Format("ssp5/" + ssp_id);
            return path;
        }

        //管理クラス
        private static string GetPath_manage_type(int manage_type_id) {
            // The type id is padded to two digits: 3 gives "manage/manage_03", the bundle that
            // StartLoadAsset_ManageAll loads and Load2_manage reads from.
            string path = string.Format("manage/manage_{0:D2}", manage_type_id);
            return path;
        }

        private static string GetPath_manage(int manage_id) {
            string path = string.Format("{0:D4}", manage_id);
            return path;
        }

        //bgm
        private static string GetPath_bgm(string bgm_name) {
            string path = string.Format("bgm/" + bgm_name);
            return path;
        }

        private static string GetPath_Se(string se_id) {
            // se_id must parse as an integer or int.Parse throws; ids below 5000 use the se_0001
            // bundle, others se_5000, e.g. "0012" gives "se/se_0001_se_0012".
            if (int.Parse(se_id) < 5000) {
                string path = string.Format("se/se_0001_se_{0:D4}", se_id);
                return path;
            } else {
                string path = string.Format("se/se_5000_se_{0:D4}", se_id);
                return path;
            }
        }

        //リーグ背景
        private static string GetPath_LeagueBg(int league_bg_id) {
            string path = string.Format("league_bg/league_bg_{0:D4}", league_bg_id);
            return path;
        }

        //リーグビリティssp
        private static string GetPath_LeagueSkillSsp(string skill_type_name, int effect_id) {
            // Skill bundles live under "ssp5" like the other effect bundles: type "fire", effect 7
            // gives "ssp5/league_skill_ssp_sp_fire_0007".
            string path = string.Format("ssp5/league_skill_ssp_sp_{0}_{1:D4}", skill_type_name, effect_id);
            return path;
        }

		//リクルートssp
		private static string GetPath_ScoutSsp(string ssp_id) {
			string path = string.Format("ssp5/scout_ssp_" + ssp_id);
			return path;
		}









        // リソースパスからキャラのIDに変換
        public static string GetCharaIdFromServerPath(string filePath) {
            string charaId = string.Empty;
            // Only paths starting with "chara/" are read at offset 6: "chara/0012/chara_0012_0102"
            // gives "0012".
            if( filePath.IndexOf( "chara/" ) == 0 ) {
                charaId = filePath.Substring( 6, 4 );
            }
            else if( filePath.IndexOf( "chara_voice" ) == 0 ) {
                // "chara_voiceN/" and "chara_voiceN_" are 13 characters each, so offset 26 is the
                // padded id: "chara_voice3/chara_voice3_0012_01" gives "0012"; any other path
                // returns an empty string.
                charaId = filePath.Substring( 26, 4 );
            }

            return charaId;
        }

        //キャラクター読み込み開始
        public void StartLoadAsset_Chara(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key) {
            // Character bodies are handed to GameMgr, which drives both the disk write and the
            // memory load for this ctrl_key.
            GameMgr.GetInstance().StartLoad_Chara_ToDisk_ToMemory( chara_id, pose, costume, ctrl_key );
        }

        //キャラクターアイコン読み込み開始
        public void StartLoadAsset_CharaIcon(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key) {
            string path = GetPath_chara_icon(chara_id, pose, costume);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //キャラクターアイコン読み込み開始2
        public void StartLoadAsset_CharaIcon2(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key, int prio) {
            string path = GetPath_chara_icon(chara_id, pose, costume);
            // prio is forwarded to StartLoadAsset, where only the server download branch passes it
            // on to the bank.
            StartLoadAsset(mono_behaviour, path, ctrl_key, false, prio);
        }

        //キャラクターカットイン読み込み開始
        public void StartLoadAsset_CharaCutin(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key) {
            string path = GetPath_chara_cutin(chara_id, pose, costume);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

		//キャラクターボイス読み込み開始
        public void StartLoadAsset_CharaVoice(MonoBehaviour mono_behaviour, int chara_id, int type, string ctrl_key) {
            // Voice loads go only to the disk cache; type is ignored here because the ToDisk
            // method always builds the type 1 path.
            StartLoadAsset_CharaVoice_ToDisk( chara_id, ctrl_key );
        }

        //キャラクター3ボイス読み込み開始
        public void StartLoadAsset_CharaVoice3(MonoBehaviour mono_behaviour, int chara_id, int costume, string ctrl_key) {
            StartLoadAsset_CharaVoice3_ToDisk( chara_id, costume, ctrl_key );
        }

        //キャラクター4ボイス読み込み開始
        public void StartLoadAsset_CharaVoice4(MonoBehaviour mono_behaviour, int chara_id, int costume, int user_id, string ctrl_key) {
            StartLoadAsset_CharaVoice4_ToDisk( chara_id, costume, user_id, ctrl_key );
        }

        //キャラクター5ボイス読み込み開始
		public void StartLoadAsset_CharaVoice5(MonoBehaviour mono_behaviour, int chara_id, int user_id, string ctrl_key) {
            StartLoadAsset_CharaVoice5_ToDisk( chara_id, user_id, ctrl_key );
        }

        //キャラクターリーグ読み込み開始
        public void StartLoadAsset_CharaLeague(MonoBehaviour mono_behaviour, int chara_id, string ctrl_key) {
			string path = GetPath_chara_league( chara_id );
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //キャラクターユニフォーム
        public void StartLoadAsset_CharaUniform(MonoBehaviour mono_behaviour, int chara_id, string uniform_type, string ctrl_key) {
            string path = GetPath_chara_uniform(chara_id, uniform_type);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //キャラクター2ユニフォーム
        public void StartLoadAsset_CharaUniform2(MonoBehaviour mono_behaviour, int uniform_id, string ctrl_key) {
            string path = GetPath_chara_uniform2(uniform_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //キャラクター3ユニフォーム
        public void StartLoadAsset_CharaUniform3(MonoBehaviour mono_behaviour, string uniform_id, string ctrl_key) {
            string path = GetPath_chara_uniform3(uniform_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //背景読み込み開始
        public void StartLoadAsset_Bg(MonoBehaviour mono_behaviour, int bg_id, string ctrl_key) {
            string path = GetPath_bg(bg_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //アイテム読み込み開始
        public void StartLoadAsset_Item(MonoBehaviour mono_behaviour, int item_id, string ctrl_key) {
            string path = GetPath_item(item_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //シナリオアイテムリストファイル用
        public void StartLoadAsset_ScenarioItemAll(MonoBehaviour mono_behaviour, int scenario_item_id, string ctrl_key) {
            string path = string.Format("scenario_item/scenario_item");
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }
        //bgmリストファイル用
        public void StartLoadAsset_BgmAll(MonoBehaviour mono_behaviour, string ctrl_key) {
            string path = string.Format("bgm/bgm");
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //BGM読み込み開始
        public void StartLoadAsset_Bgm(MonoBehaviour mono_behaviour, string bgm_name, string ctrl_key) {
            string path = GetPath_bgm(bgm_name);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //サバイバルssp
        public void StartLoadAsset_Ssp(MonoBehaviour mono_behaviour, string ssp_id, string ctrl_key) {
            string path = GetPath_ssp(ssp_id);
            // Effect bundles are requested with isUseManifest true, so their URLs and hashes use
            // the path without ".dat" and local loads go through the SSP manifest.
            StartLoadAsset(mono_behaviour, path, ctrl_key, true);
        }

        //サバイバルSE読み込み開始
        public void StartLoadAsset_Se(MonoBehaviour mono_behaviour, string se_id, string ctrl_key) {
            string path = GetPath_Se(se_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }
        //管理クラス
        public void StartLoadAsset_ManageAll(MonoBehaviour mono_behaviour, int manage_type_id, string ctrl_key) {
            // GetPath_manage_type's result is used as a format string, e.g. "manage/manage_03".
            string path = string.Format(GetPath_manage_type(manage_type_id));
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //リーグssp
        public void StartLoadAsset_LeagueSSPAll(MonoBehaviour mono_behaviour, string ctrl_key) {
            string path = string.Format("ssp5/league_ssp");
            StartLoadAsset(mono_behaviour, path, ctrl_key, true);
        }

        //リーグ背景
        public void StartLoadAsset_LeagueBg(MonoBehaviour mono_behaviour, int league_bg_id, string ctrl_key) {
            string path = GetPath_LeagueBg(league_bg_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, false);
        }

        //リーグpkssp
        public void StartLoadAsset_LeaguePKSSPAll(MonoBehaviour mono_behaviour, string ctrl_key) {
            string path = string.Format("ssp5/league_pk_ssp");
            StartLoadAsset(mono_behaviour, path, ctrl_key, true);
        }

        //リーグビリティssp
        public void StartLoadAsset_LeagueSkillSSP(MonoBehaviour mono_behaviour, string skill_type_name, int effect_id, string ctrl_key) {
            string path = GetPath_LeagueSkillSsp(skill_type_name, effect_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, true);
        }

        //リクルートssp
        public void StartLoadAsset_ScoutSSP(MonoBehaviour mono_behaviour, string scout_ssp_id, string ctrl_key) {
            string path = GetPath_ScoutSsp(scout_ssp_id);
            StartLoadAsset(mono_behaviour, path, ctrl_key, true);
        }



        //指定したアセットの読み込みが完了しているか判定
        public bool IsLoadAsset(string resource_path) {
            // A bundle counts as loaded as soon as the bank returns it under the name GetAssetName
            // derives; objects inside are not checked.
            string name = GetAssetName(resource_path);
            AssetBundle asset_bundle = _asset_bank.GetAsset(name);
            if (asset_bundle == null) {
                return false;
            }
            return true;
        }


        // ディスクキャッシュ書き込み完了コールバック
        private void onEndLoad( bool isSuccess, string url, System.Object cbParam ) {
            // Only successful results run the callback and decrement; when isSuccess is false the
            // key's count stays raised.
            if( isSuccess ) {
                Dictionary<string, System.Object> param = (Dictionary<string, System.Object>)cbParam;
                // The optional callback runs before the counter drops, so code inside it still
                // sees this write as pending in IsEndLoadAsset.
                if( param.ContainsKey( "callback" ) ) {
                    ( (System.Action)param[ "callback" ] )();
                }

                // Every request built in this class stores "ctrl_key" in its parameter dictionary,
                // so this entry is present for all of them.
                string ctrlKey = param[ "ctrl_key" ].ToString();
                DecCacheCtrlCnt( ctrlKey );
            }
        }

        // ファイル書き込み＆ロード制御カウンタの設定
        private void AddCacheCtrlCnt( string ctrl_key ) {
            // Counts are per ctrl_key; several writes under one key must each finish before the
            // key reads as complete.
            if( !_cacheCtrlKeyDict.ContainsKey( ctrl_key ) ) {
                _cacheCtrlKeyDict[ ctrl_key ] = 0;
            }

            _cacheCtrlKeyDict[ ctrl_key ]++;
        }
        // ファイル書き込み＆ロード制御カウンタのデクリメント
        private void DecCacheCtrlCnt( string ctrl_key ) {
            // Called only after AddCacheCtrlCnt for the same key; removal at zero keeps the
            // dictionary holding positive counts only.
            _cacheCtrlKeyDict[ ctrl_key ]--;
            if( _cacheCtrlKeyDict[ ctrl_key ] <= 0 ) {
                _cacheCtrlKeyDict.Remove( ctrl_key );
            }
        }
        // ファイル保存待機
        private bool IsEndCache( string ctrl_key ) {
            // An absent key reads as finished, so a key that never had writes is complete
            // immediately.
            if( _cacheCtrlKeyDict.ContainsKey( ctrl_key ) && _cacheCtrlKeyDict[ ctrl_key ] > 0 ) {
                return false;
            }

            return true;
        }
        public int GetLeftCacheNum( string ctrl_key) {
            // Returns the number of writes still pending for the key, 0 once the last one finished
            // and the entry was removed.
            if (_cacheCtrlKeyDict.ContainsKey(ctrl_key)) {
                return _cacheCtrlKeyDict[ctrl_key];
            }
            return 0;
        }

        //接続先を見に行ってディスクにファイルを保存
        public void StartLoadAsset_Chara_ToDisk(int chara_id, int pose, int costume, string ctrl_key, System.Action a_callback = null, bool a_event_flg = false ) {

            // インストールデータ時は保存処理走らせない
            if( IsCharaInstalled( chara_id ) ) {
                return;
            }

            // Installed characters return before any counter or request is created, so they add
            // nothing pending to ctrl_key.
            string path = GetPath_chara( chara_id, pose, costume );
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "pose" ] = pose;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            //アセットバンドルはパス+.datで保存されるので郵送
            path += ".dat";
            // The file name includes ".dat", e.g. "chara_0012_0102.dat", and is the name
            // EventCacheMgr is asked about.
            string[] name_array = path.Split( '/' );
            string fileName = name_array[ name_array.Length - 1];

            // 保存先を決定
            string cacheDir = Common.GetDataCacheDirPath();
            // The event cache is used when the caller forces it with a_event_flg or EventCacheMgr
            // already lists this file for the character.
            if( a_event_flg || Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                cacheDir = Common.GetDataEventCacheDirPath();
            }

            // The writer gets the root directory and the ".dat" relative path; the same path is
            // the request key passed to the cache manager.
            ResFileWriterOne ifile = new ResFileWriterOne();
            ifile._rootDicrectory = cacheDir;
            ifile._fileName = path;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            if( cacheDir == Common.GetDataEventCacheDirPath() ) {
                // The chosen directory also picks the manager: event-cache writes go through
                // EventCacheMgr, the rest through CacheMgr, and both report back through
                // onEndLoad.
                Singleton<EventCacheMgr>.GetInstance().requestLoad( path, ifile, param, onEndLoad );
            }else {
                Singleton<CacheMgr>.GetInstance().requestLoad( path, ifile, param,  onEndLoad );
            }
        }

        //接続先を見に行って、ロードを発火　ロードはすでにキャッシュ上にあればアセットバンドルなので吐いて捨てるのは禁止
        public void StartLoadAsset_Chara_ToMemory(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key) {

            //アセットディレクトリに格納
            string path = GetPath_chara(chara_id, pose, costume);

            //read dirを保存場所が正しいか
            string[] name_array = path.Split( '/' );
            // ".dat" is added to the name only for the EventCacheMgr query; the path passed to
            // StartLoadAssetFromCache stays bare because that method appends ".dat" itself.
            string fileName = name_array[ name_array.Length - 1 ] + ".dat";

            // Directory priority is install directory for installed characters, then event cache
            // if it holds the file, otherwise the normal data cache, matching where
            // StartLoadAsset_Chara_ToDisk writes.
            string rootDir = Common.GetDataCacheDirPath();

            // 基本データチェック
            if( IsCharaInstalled( chara_id ) ) {
                // The install check comes first, so an installed character is never read from the
                // event cache even if that cache also lists the file.
                rootDir = Common.GetInstallDirPath();
            }

            // 新規キャラのイベントデータチェック
            else if( Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                // Checked only for non-installed characters.
                rootDir = Common.GetDataEventCacheDirPath();
            }

            StartLoadAssetFromCache( mono_behaviour, path, ctrl_key, rootDir );
        }






        //接続先を見に行ってディスクにファイルを保存
        public void StartLoadAsset_CharaCutin_ToDisk(int chara_id, int pose, int costume, string ctrl_key, System.Action a_callback = null ) {

            // インストールデータ時は保存処理走らせない
            if( IsCharaInstalled( chara_id ) ) {
                return;
            }

            string path = GetPath_chara_cutin( chara_id, pose, costume );
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "pose" ] = pose;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            //アセットバンドルはパス+.datで保存されるので郵送
            path += ".dat";

            ResFileWriterOne ifile = new ResFileWriterOne();
            // Cutins always use the normal data cache and CacheMgr, which is where
            // StartLoadAsset_CharaCutin_ToMemory reads by default.
            ifile._rootDicrectory = Common.GetDataCacheDirPath();
            ifile._fileName = path;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            Singleton<CacheMgr>.GetInstance().requestLoad( path, ifile, param, onEndLoad );
        }

        //接続先を見に行って、ロードを発火　ロードはすでにキャッシュ上にあればアセットバンドルなので吐いて捨てるのは禁止
        public void StartLoadAsset_CharaCutin_ToMemory(MonoBehaviour mono_behaviour, int chara_id, int pose, int costume, string ctrl_key) {

            //アセットディレクトリに格納
            string path = GetPath_chara_cutin(chara_id, pose, costume);


            // No directory is passed, so the file is read from the normal data cache.
            StartLoadAssetFromCache( mono_behaviour, path, ctrl_key );
        }






        //接続先を見に行ってディスクにファイルを保存 読み込み対応するokが不正でエラーになるときがあるロード制御をする場合はこちらを使用すること
        public void StartLoadAsset_CharaVoice_ToDisk( int chara_id, string ctrl_key, System.Action a_callback = null, bool a_event_flg = false ) {

            // IsChaceVoiceExists returns true for every id, so this guard never returns early.
            if( !IsChaceVoiceExists( chara_id ) ) {
                return;
            }

            // インストールキャラボイスチェック
            if( IsCharaVoiceInstalled( chara_id ) ) {
                // Installed voices (ids up to 50) are not written; GetCharaVoiceFilePath reads
                // them from the install location instead.
                return;
            }

            // The request key has no ".dat" and is always type 1; e.g. chara 60 gives
            // "chara_voice1/chara_voice1_0060".
            string path = GetPath_chara_voice( chara_id, 1 );

            //キャラボイスファイルチェック
            string[] name_array = path.Split( '/' );
            string fileName = name_array[ name_array.Length - 1];
            string cacheDir = Common.GetDataCacheDirPath();
            // The last segment, e.g. "chara_voice1_0060", is the same name GetCharaVoiceFilePath
            // rebuilds as event_id, so writer and reader agree on which cache holds the voices.
            if( a_event_flg || Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                cacheDir = Common.GetDataEventCacheDirPath();
            }

            // ロード完了コールバック設定
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            // CharaSoundFileWriter receives both the folder for the clips and the marker path used
            // to check whether the set exists.
            CharaSoundFileWriter file = new CharaSoundFileWriter();
            file._rootDicrectory = cacheDir;
            file._outFolder = GetLocalVoice1Path(chara_id);
            file._fileName = GetLocalVoice1ExistFilePath(chara_id);
            file._charaId = chara_id;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            if( cacheDir == Common.GetDataEventCacheDirPath() ) {
                // As with character bodies, the event directory routes the request to
                // EventCacheMgr and anything else to CacheMgr.
                Singleton<EventCacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }else {
                Singleton<CacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }
        }


        //キャラ3ボイス読込
        public void StartLoadAsset_CharaVoice3_ToDisk( int chara_id, int costume, string ctrl_key, System.Action a_callback = null, bool a_event_flg = false ) {

            if( !IsChaceVoiceExists( chara_id ) ) {
                return;
            }

            // インストールキャラボイスチェック
            if( IsCharaVoiceInstalled( chara_id ) && costume == 0 ) {
                // Only costume 0 of an installed character is skipped; other costumes continue and
                // are written under the install directory.
                return;
            }

            string path = GetPath_chara_voice3( chara_id, costume );

            //キャラボイスファイルチェック
            string[] name_array = path.Split( '/' );
            string fileName = name_array[ name_array.Length - 1 ];
            string cacheDir = Common.GetDataCacheDirPath();

            // Installed characters reaching here have a non-zero costume and are written to the
            // install directory; since that is not the event directory, the request goes through
            // CacheMgr.
            if( IsCharaVoiceInstalled( chara_id ) ) {
                cacheDir = Common.GetInstallDirPath();
            }else if( a_event_flg || Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                cacheDir = Common.GetDataEventCacheDirPath();
            }

            // ロード完了コールバック設定
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            CharaSoundFileWriter file = new CharaSoundFileWriter();
            file._rootDicrectory = cacheDir;
            file._outFolder = GetLocalVoice3Path(chara_id, costume);
            file._fileName = GetLocalVoice3ExistFilePath(chara_id, costume);
            file._charaId = chara_id;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            if( cacheDir == Common.GetDataEventCacheDirPath() ) {
                Singleton<EventCacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }else {
                Singleton<CacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }
        }

        //キャラ4ボイス読込
        public void StartLoadAsset_CharaVoice4_ToDisk( int chara_id, int costume, int user_id, string ctrl_key, System.Action a_callback = null, bool a_event_flg = false ) {

            if( !IsChaceVoiceExists( chara_id ) ) {
                return;
            }

            // インストールキャラボイスチェック
            if( IsCharaVoiceInstalled( chara_id ) && costume == 0 ) {
                return;
            }

            // Same costume and install rules as voice3; user_id -1 leaves the user part out of
            // both the bundle name and the folders.
            string path = GetPath_chara_voice4( chara_id, costume, user_id );

            //キャラボイスファイルチェック
            string[] name_array = path.Split( '/' );
            string fileName = name_array[ name_array.Length - 1 ];
            string cacheDir = Common.GetDataCacheDirPath();

            if( IsCharaVoiceInstalled( chara_id ) ) {
                cacheDir = Common.GetInstallDirPath();
            }else if( a_event_flg || Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                cacheDir = Common.GetDataEventCacheDirPath();
            }

            // ロード完了コールバック設定
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            CharaSoundFileWriter file = new CharaSoundFileWriter();
            file._rootDicrectory = cacheDir;
            file._outFolder = GetLocalVoice4Path(chara_id, costume, user_id);
            file._fileName = GetLocalVoice4ExistFilePath(chara_id, costume, user_id);
            file._charaId = chara_id;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            if( cacheDir == Common.GetDataEventCacheDirPath() ) {
                Singleton<EventCacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }else {
                Singleton<CacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }
        }

        //キャラ5ボイス読込
		public void StartLoadAsset_CharaVoice5_ToDisk( int chara_id, int user_id, string ctrl_key, System.Action a_callback = null, bool a_event_flg = false ) {

            if( !IsChaceVoiceExists( chara_id ) ) {
                return;
            }

            // インストールキャラボイスチェック
            if( IsCharaVoiceInstalled( chara_id ) ) {
                // Every installed character returns here, so the install-directory branch below is
                // reached only for ids above 50, where it does not apply.
                return;
            }

            // e.g. chara 60, user 77 gives "chara_voice5/chara_voice5_0060_77", and the event name
            // checked is "chara_voice5_0060_77".
            string path = GetPath_chara_voice5( chara_id, user_id );

            //キャラボイスファイルチェック
            string[] name_array = path.Split( '/' );
            string fileName = name_array[ name_array.Length - 1 ];
            string cacheDir = Common.GetDataCacheDirPath();

            if( IsCharaVoiceInstalled( chara_id ) ) {
                cacheDir = Common.GetInstallDirPath();
            }else if( a_event_flg || Singleton<EventCacheMgr>.GetInstance().Exist( chara_id, fileName ) ) {
                cacheDir = Common.GetDataEventCacheDirPath();
            }

            // ロード完了コールバック設定
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            CharaSoundFileWriter file = new CharaSoundFileWriter();
            file._rootDicrectory = cacheDir;
            file._outFolder = GetLocalVoice5Path(chara_id, user_id);
            file._fileName = GetLocalVoice5ExistFilePath(chara_id, user_id);
            file._charaId = chara_id;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            if( cacheDir == Common.GetDataEventCacheDirPath() ) {
                Singleton<EventCacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }else {
                Singleton<CacheMgr>.GetInstance().requestLoad( path, file, param, onEndLoad );
            }
        }



        //接続先を見に行ってディスクにファイルを保存
        public void StartLoadAsset_CharaLeague_ToDisk( int chara_id, string ctrl_key, System.Action a_callback = null ) {

            // インストールデータ時は保存処理走らせない
            if( IsCharaInstalled( chara_id ) ) {
                return;
            }

            string path = GetPath_chara_league( chara_id );
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            param[ "charaId" ] = chara_id;
            param[ "ctrl_key" ] = ctrl_key;
            if( a_callback != null ) {
                param[ "callback" ] = a_callback;
            }

            //アセットバンドルはパス+.datで保存されるので郵送
            path += ".dat";

            ResFileWriterOne ifile = new ResFileWriterOne();
            // League bundles always use the normal data cache and CacheMgr; the path already holds
            // the light draw variant chosen when it was built.
            ifile._rootDicrectory = Common.GetDataCacheDirPath();
            ifile._fileName = path;

            // ロード制御カウンタ増加
            AddCacheCtrlCnt( ctrl_key );

            // キャッシュ書き込み処理
            Singleton<CacheMgr>.GetInstance().requestLoad( path, ifile, param, onEndLoad );
        }

        //接続先を見に行って、ロードを発火　ロードはすでにキャッシュ上にあればアセットバンドルなので吐いて捨てるのは禁止
        public void StartLoadAsset_CharaLeague_ToMemory(MonoBehaviour mono_behaviour, int chara_id, string ctrl_key ) {

            //アセットディレクトリに格納
			string path = GetPath_chara_league( chara_id );


            StartLoadAssetFromCache( mono_behaviour, path, ctrl_key );
        }


		public void StartLoadAssetFromCache(MonoBehaviour mono_behaviour, string resource_path, string ctrl_key, string directory = null) {
            // The default directory matches where the cutin and league ToDisk methods write.
            if (directory == null) {
                directory = Common.GetDataCacheDirPath();
            }

            //アセットバンドルはパス+.datで保存されるので郵送
            string file_path = directory + resource_path + ".dat";
            string asset_path = resource_path;
            // The bank is given the disk file, e.g. cache dir + "chara/0012/chara_0012_0102.dat",
            // and the bare resource path as the asset key that GetAsset later looks up.
            _asset_bank.StartReq_Local(mono_behaviour, file_path, asset_path, ctrl_key);
        }

		//ロードの発火
		public void StartLoadAsset(MonoBehaviour mono_behaviour, string resource_path, string ctrl_key, bool isUseManifest, int prio = 0) {
            string[] path_ary = new string[1];
            path_ary[0] = resource_path;

            StartLoadAsset(mono_behaviour, path_ary, ctrl_key, isUseManifest, prio);
        }

        public void StartLoadAsset(MonoBehaviour mono_behaviour, string[] resource_path_ary, string ctrl_key, bool isUseManifest, int prio = 0) {
            // Until installation has finished nothing is queued for any of the paths and only an
            // error is logged, so IsEndLoadAsset keeps reflecting earlier work for this ctrl_key.
            if (!InstallMgr.GetInstance().IsEndInstall()) {
                Debug.LogError("StartLoadAsset: InstallMgr not Install ");
                return;
            }

            // Each path is handled on its own; one ctrl_key groups all of them so completion and
            // release apply to the whole batch.
            for (int i = 0; i < resource_path_ary.Length; ++i) {
                string filePath = resource_path_ary[i];

                //すでにDLCの場合はキャッシュを確認しに行かない
                bool isDownload = SingletonMonoBehaviour2<InstallMgr>.GetInstance().IsDownloadFile(filePath);
				//アセットバンドルの場合はmanifestを見るようにします。
				bool isdat = true;


                //サーバーからDLしてくるモード
                if (Common.INSTALL_TYPE_CACHE && !isDownload) {
                    // This branch runs only in cache install mode for files InstallMgr does not
                    // already report as downloaded; everything else takes the local install
                    // branch.
                    string resource_path = resource_path_ary[i];
                    string server_url = null;
                    string hash = null;

                    //ファイル名に.datが付かないので別で処理
                    if(isUseManifest) {
                        // Manifest bundles are addressed without ".dat", so both URL and hash
                        // lookup use the bare path; ordinary bundles use "path.dat" for both.
                        server_url = Common.GetTargetDataServerURL(resource_path_ary[i]);
                        hash = GetFileHash(resource_path);
                    }
                    else {
                        server_url = Common.GetTargetDataServerURL(resource_path_ary[i] + ".dat");
                        hash = GetFileHash(resource_path + ".dat");
                    }

                    // The hash goes in as a "v=" query, e.g. "...bg/bg_0003.dat" with a mapped
                    // hash "ab12" becomes that URL plus "v=ab12", and "v=0" when unmapped.
                    server_url = Common.AddURLGetQuery( server_url, "v=" + hash );
                    // The bank is keyed by the bare resource path, so later GetAsset calls use the
                    // path without ".dat".
                    _asset_bank.StartReq_DL( mono_behaviour, server_url, _data_ver, resource_path, ctrl_key, prio );

                //インストール
                } else {

                    // The local branch reads from the install location; prio is not passed to the
                    // bank here.
                    string file_path = Common.GetLocalInstallFilePath(resource_path_ary[i]);
                    string asset_path = resource_path_ary[i];
                    //ロードの発火
                    if(isUseManifest) {
                        // Manifest bundles are loaded without ".dat" and always under the SSP
                        // manifest category.
                        _asset_bank.StartReq_LocalWithManifest(mono_behaviour, AssetBank.ManifestCategory.SSP, file_path, asset_path, ctrl_key);
                    }
                    else if(isdat) {
                        //アセットバンドルはパス+.datで保存されるので郵送
                        file_path += ".dat";
                        // isdat is always true, so every non-manifest path ends up here with
                        // ".dat" appended.
                        _asset_bank.StartReq_Local(mono_behaviour, file_path, asset_path, ctrl_key);
                    }


                }
            }
        }

        //ロードの発火 単体で送信しWAIT状態にする
        public void StartLoadAsset_Wait(MonoBehaviour mono_behaviour, string resource_path, string ctrl_key) {
            string[] path_ary = new string[1];
            path_ary[0] = resource_path;

            StartLoadAsset_Wait(mono_behaviour, path_ary, ctrl_key);
        }



        //ロードの発火　WAIT状態で放り込む
        public void StartLoadAsset_Wait(MonoBehaviour mono_behaviour, string[] resource_path_ary, string ctrl_key) {
            // Same installation guard as StartLoadAsset; nothing is queued before installation
            // ends.
            if (!InstallMgr.GetInstance().IsEndInstall()) {
                Debug.LogError("StartLoadAsset: InstallMgr not Install ");
                return;
            }

            for (int i = 0; i < resource_path_ary.Length; ++i) {
                // Unlike StartLoadAsset there is no download branch or manifest case: every path
                // is read from the install location with ".dat".
                string file_path = Common.GetLocalInstallFilePath(resource_path_ary[i]);

                //アセットバンドルはパス+.datで保存されるので郵送
                file_path += ".dat";

                string asset_path = resource_path_ary[i];
                // The bank receives a waiting request; it is not started by this call.
                _asset_bank.StartReq_Wait(mono_behaviour, file_path, asset_path, ctrl_key); // LoadStart後のコールで行う

            }
        }


        /*
		 * ロード完了判定
		 */

        //ロード完了判定 どっちもキャンセル周りがひっかかる
        public bool IsEndLoadAsset( string ctrl_key ) {
            // A key is complete only when its disk writes have all succeeded and the bank reports
            // the category done; a key with neither writes nor bank requests depends only on what
            // the bank reports.
            return IsEndCache( ctrl_key ) && _asset_bank.IsCmp_forCategory( ctrl_key );
        }

        /*
		 * アセットの取り出し
		 */

        //全てのアセット丸ごと取り出し
        public Object[] LoadAll(string name, System.Type type) {
            // The bundle comes from the first two or three path segments; LoadAll uses the whole
            // bundle and ignores any object name after them.
            string asset_name = GetAssetName(name);

            AssetBundle asset_bundle = _asset_bank.GetAsset(asset_name);
            if (asset_bundle == null) {
                // A missing bundle gives an empty array, never null.
                return new Object[0];
            }

            List<Object> result_list = new List<Object>();

            // All assets are loaded without a type filter and then filtered here, so the exact
            // type and any subclass both pass.
            Object[] asset_list = asset_bundle.LoadAllAssets();

            for (int i = 0; i < asset_list.Length; ++i) {
                System.Type asset_type = asset_list[i].GetType();
                // e.g. asking for Object returns everything, while Texture2D skips sprites and
                // audio in the same bundle.
                if (asset_type.IsSubclassOf(type) || asset_type == type) {
                    result_list.Add(asset_list[i]);
                }
            }

            return result_list.ToArray();
        }

        public T[] LoadAll<T>(string name) where T : class {
            //取得したオブジェクトを1体づつ無理矢理キャストして配列にぶち込みます
            Object[] original_array = LoadAll(name, typeof(T));
            // The result has the same length and order as LoadAll's output; an entry that cannot
            // be cast with "as" becomes null.
            T[] result_array = new T[original_array.Length];
            for (int i = 0; i < result_array.Length; ++i) {
                result_array[i] = original_array[i] as T;
            }

            return result_array;
        }


        //***************************************************************
        // ロードオブジェクト取り出し
        //***************************************************************

        //キャラ
        public T Load_chara<T>(string name) where T : class {
            // The prefix plus name is split by GetAssetName and GetAssetLocalPath, e.g.
            // "chara/chara_0012/face" reads object "face" from bundle "chara/chara_0012".
            return Load<T>("chara/" + name);
        }
        //背景
        public T Load_bg<T>(string name) where T : class {
            return Load<T>("bg/" + name);
        }
        //アイテム
        public T Load_item<T>(string name) where T : class {
            return Load<T>("item/" + name);
        }
        //bgm
        public T Load_bgm<T>(string name) where T : class {
            // "bgm/bgm/" targets the list bundle loaded by StartLoadAsset_BgmAll, with name as the
            // object.
            return Load<T>("bgm/bgm/" + name);
        }
        //シナリオアイテムリストファイル用
        public T Load_scenario_item<T>(string name) where T : class {
            return Load<T>("scenario_item/scenario_item/" + name);
        }
        //サバイバルssp
        public T Load_scenario_ssp<T>(string name) where T : class {
            return Load<T>("ssp/" + name);
        }
        //管理クラス
        public T Load_manage<T>(string type, string name) where T : class {
            // type is a string here, so it must already carry the padding, e.g. "03" for
            // "manage/manage_03/".
            return Load<T>("manage/manage_" + type + "/" + name);
        }

        /*
		 * オブジェクトを取り出す 後続の文字列でファイル名とオブジェクト名を加工する
		 * リストロードを置き換える
		 */

        //キャラ
        public T Load2_chara<T>(int chara_id, string name) where T : class {
            // The two-segment bundle path gains the object name: chara 12, "face" reads object
            // "face" from "chara/chara_0012".
            return Load<T>(GetPath_chara(chara_id) + "/" + name);
        }
        public T Load2_chara<T>(int chara_id, int pose, int costume, string name) where T : class {
            // "chara/0012/chara_0012_0102/face" has a middle segment without "chara_", so the
            // bundle is the first three segments and the object is "face".
            return Load<T>(GetPath_chara(chara_id, pose, costume) + "/" + name);
        }

        //キャラアイコン
        public T Load2_chara_icon<T>(int chara_id, int pose, int costume) where T : class {
            // The object name repeats pose and costume: pose 1, costume 2 reads "icon_0102" from
            // "chara/0012/chara_0012_icon_0102".
            return Load<T>(GetPath_chara_icon(chara_id, pose, costume) + "/" + string.Format("icon_{0:D2}{1:D2}", pose, costume));
        }

        //キャラカットイン
        public T Load2_chara_cutin<T>(int chara_id, int pose, int costume, int no) where T : class {
            // Cutin frames are numbered objects: pose 1, costume 2, no 5 reads "cutin_0102_05".
            return Load<T>(GetPath_chara_cutin(chara_id, pose, costume) + "/" + string.Format("cutin_{0:D2}{1:D2}_{2:D2}", pose, costume, no));
        }

        //キャラボイス
        public T Load2_chara_voice<T>(int chara_id, int type, string name) where T : class {
            return Load<T>(GetPath_chara_voice(chara_id, type) + "/" + name);
        }
        //キャラボイス３
        public T Load2_chara_voice3<T>(int chara_id, int costume, string name) where T : class {
            return Load<T>(GetPath_chara_voice3(chara_id, costume) + "/" + name);
        }
        //キャラボイス４
        public T Load2_chara_voice4<T>(int chara_id, int costume, int user_id, string name) where T : class {
            return Load<T>(GetPath_chara_voice4(chara_id, costume, user_id) + "/" + name);
        }
        //キャラボイス５
        public T Load2_chara_voice5<T>(int chara_id, int user_id, string name) where T : class {
            return Load<T>(GetPath_chara_voice5(chara_id, user_id) + "/" + name);
        }


        //キャラリーグ
        public T Load2_chara_league<T>(int chara_id, string name) where T : class {
            return Load<T>(GetPath_chara_league(chara_id) + "/" + name);
        }
        //キャラリーグフェイス
        public T Load2_chara_league_face<T>(int chara_id, string name) where T : class {
            string filePath = GetPath_chara_league( chara_id );
            bool isLeagueLightDrawMode = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if( !isLeagueLightDrawMode ) {
                // In normal mode the object name is used as given inside the full league bundle.
                filePath = filePath + "/" + name;
            }else {
                // In light mode both bundle and object change: the mini bundle is read and "_mini"
                // is appended, e.g. "face" becomes "face_mini".
                filePath = filePath + "/" + name + "_mini";
            }
            return Load<T>( filePath );
        }

        //キャラユニフォーム
        public T Load2_chara_uniform<T>(int chara_id, string name) where T : class {
            // The uniform type is used twice, as part of the bundle name and as the object name,
            // e.g. "uniform/uniform_home/home".
            return Load<T>(GetPath_chara_uniform(chara_id, name) + "/" + name);
        }
        public T Load2_chara_uniform2<T>(int uniform_id, string name) where T : class {
            return Load<T>(GetPath_chara_uniform2(uniform_id) + "/" + name);
        }
        public T Load2_chara_uniform3<T>(string uniform_id, string name) where T : class {
            return Load<T>(GetPath_chara_uniform3(uniform_id) + "/" + name);
        }

        //背景
        public T Load2_bg<T>(int bg_id, string name) where T : class {
            return Load<T>(GetPath_bg(bg_id) + "/" + name);
        }

        //アイテム
        public T Load2_item<T>(int item_id, string name) where T : class {
            return Load<T>(GetPath_item(item_id) + "/" + name);
        }

        //サバイバルssp
        public T Load2_ssp<T>(string ssp_id, string name) where T : class {
            return Load<T>(GetPath_ssp(ssp_id) + "/" + name);
        }

        //サバイバルSE
        public T Load2_se<T>(string name) where T : class {
            return Load<T>(GetPath_Se(name));
        }

        //管理クラス
        public T Load2_manage<T>(int type_id, int manage_id) where T : class {
            // The object name is the four-digit form from GetPath_manage.
            return Load<T>(GetPath_manage_type(type_id) + "/" + GetPath_manage(manage_id));
        }

        //リーグssp
        public T Load2_league_ssp_old<T>(string league_ssp_id) where T : class {
            // The old layout has one folder per effect with the prefab named after the id; the
            // lookup uses the full in-bundle path, not the short object name.
            string fileName = string.Format("assets/resources/league_ssp/{0}/prefab1/{0}.prefab", league_ssp_id);

            //パス + ファイル名 + .prefab
            T result = LoadSSPAsset<T>("ssp5/league_ssp", fileName);

            return result;
        }

        public T Load2_league_ssp<T>( string league_ssp_id ) where T : class {
            // The current layout keeps every league prefab in one shared "_league/prefab" folder,
            // read from the "ssp5/league_ssp" bundle loaded by StartLoadAsset_LeagueSSPAll.
            string fileName = string.Format( "assets/resources/league_ssp/_league/prefab/{0}.prefab", league_ssp_id );

            //パス + ファイル名 + .prefab
            T result = LoadSSPAsset<T>( "ssp5/league_ssp", fileName );

            return result;
        }


        //ビリティssp（実際使ってないが…ビリティssp音声再生の為のbgm取得）
        public T Load2_bgm<T>(string name) where T : class {
            // "bgm/name/name" splits into bundle "bgm/name", the path StartLoadAsset_Bgm loads,
            // and object "name".
            return Load<T>(GetPath_bgm(name + "/" + name));
        }

        //リーグpkssp
        public T Load2_league_pk_ssp_old<T>(string league_pk_ssp_id) where T : class {
            string fileName = string.Format("assets/resources/league_pk_ssp/{0}/prefab1/{0}.prefab", league_pk_ssp_id);

            //パス + ファイル名 + .prefab
            T result = LoadSSPAsset<T>("ssp5/league_pk_ssp", fileName);

            return result;
        }

        public T Load2_league_pk_ssp<T>( string league_pk_ssp_id ) where T : class {
            string fileName = string.Format( "assets/resources/league_pk_ssp/_league_pk/prefab/{0}.prefab", league_pk_ssp_id );

            //パス + ファイル名 + .prefab
            T result = LoadSSPAsset<T>( "ssp5/league_pk_ssp", fileName );

            return result;
        }

        //リクルートssp
        public T Load2_scout_ssp<T>(string scout_ssp_id, string name) where T : class {
            // The bundle name "ssp5/scout_ssp_" + id is the path GetPath_ScoutSsp gives
            // StartLoadAsset_ScoutSSP, so the same id must be used for load and lookup.
            string fileName = string.Format("assets/resources/scout_ssp/{0}/prefab/{1}.prefab", scout_ssp_id, name);

            //パス + ファイル名 + .prefab
            T result = LoadSSPAsset<T>("ssp5/scout_ssp_" + scout_ssp_id, fileName);

            // A null result is logged with the id and name but still returned, so callers must
            // handle null.
            if (result == null) {
                Debug.LogWarning("Load2_scout_ssp :" + scout_ssp_id + "/" + name);
            }
            return result;
        }







        //***************************************************************
        // ロードオブジェクト全取り出し
        //***************************************************************

        //キャラ
        public T[] LoadAll2_chara<T>(int chara_id) where T : class {
            // Returns every matching object in the character-wide bundle, or an empty array if it
            // is not loaded.
            return LoadAll<T>(GetPath_chara(chara_id));
        }
        public T[] LoadAll2_chara<T>(int chara_id, int pose, int costume) where T : class {
            return LoadAll<T>(GetPath_chara(chara_id, pose, costume));
        }

        //キャラアイコン
        public T[] LoadAll2_chara_icon<T>(int chara_id, int pose, int costume) where T : class {
            return LoadAll<T>(GetPath_chara_icon(chara_id, pose, costume));
        }

        //キャラカットイン
        public T[] LoadAll2_chara_cutin<T>(int chara_id, int pose, int costume) where T : class {
            return LoadAll<T>(GetPath_chara_cutin(chara_id, pose, costume));
        }

        //キャラボイス
        public T[] LoadAll2_chara_voice<T>(int chara_id, int type) where T : class {
            return LoadAll<T>(GetPath_chara_voice(chara_id, type));
        }
        //キャラボイス３
        public T[] LoadAll2_chara_voice3<T>(int chara_id, int costume) where T : class {
            return LoadAll<T>(GetPath_chara_voice3(chara_id, costume));
        }
        //キャラボイス４
        public T[] LoadAll2_chara_voice4<T>(int chara_id, int costume, int user_id) where T : class {
            return LoadAll<T>(GetPath_chara_voice4(chara_id, costume, user_id));
        }

        //キャラボイス５
        public T[] LoadAll2_chara_voice5<T>(int chara_id, int user_id) where T : class {
            return LoadAll<T>(GetPath_chara_voice5(chara_id, user_id));
        }


        //キャラリーグ
        public T[] LoadAll2_chara_league<T>(int chara_id) where T : class {
            return LoadAll<T>(GetPath_chara_league(chara_id));
        }

        //背景
        public T[] LoadAll2_bg<T>(int bg_id) where T : class {
            return LoadAll<T>(GetPath_bg(bg_id));
        }

        //アイテム
        public T[] LoadAll2_item<T>(int item_id) where T : class {
            return LoadAll<T>(GetPath_item(item_id));
        }

        //サバイバルssp
        public T[] LoadAll2_ssp<T>(string ssp_id) where T : class {
            return LoadAll<T>(GetPath_ssp(ssp_id));
        }

        //リーグ背景
        public T[] LoadAll2_league_bg<T>(int league_bg_id) where T : class {
            return LoadAll<T>(GetPath_LeagueBg(league_bg_id));
        }

        //リーグスキルssp
        public T[] LoadAll2_league_skill_ssp<T>(string skill_type_name, int effect_id) where T : class {
            return LoadAll<T>(GetPath_LeagueSkillSsp(skill_type_name, effect_id));
        }



        //全てのオブジェクトを取り出す " "区切りのオブジェクト名を検索して返す
        public T[] LoadAll_chara<T>(string name) where T : class {
            return LoadAll<T>("chara/" + name);
        }
        public T[] LoadAll_bg<T>(string name) where T : class {
            return LoadAll<T>("bg/" + name);
        }
        public T[] LoadAll_item<T>(string name) where T : class {
            return LoadAll<T>("item/" + name);
        }
        public T[] LoadAll_bgm<T>() where T : class {
            // Reads the whole BGM list bundle; no object name is involved.
            return LoadAll<T>("bgm/bgm");
        }
        public T[] LoadAll_se<T>() where T : class {
            // Reads the "se/se" bundle as a whole.
            return LoadAll<T>("se/se");
        }
        public T[] LoadAll_scenario_item<T>(string name) where T : class {
            return LoadAll<T>("scenario_item/scenario_item/" + name);
        }
        public T[] LoadAll_ssp<T>(string name) where T : class {
            return LoadAll<T>("ssp/" + name);
        }
        //リーグssp専用
        public Texture2D[] LoadAll_league_ssp_texutre() {
            // The texture paths are full in-bundle paths inside "ssp5/league_ssp" and must match
            // its stored names exactly.
            string[] fileNameList = new string[] {	"assets/resources/league_ssp/_league/Texture/ball.png",
													"assets/resources/league_ssp/_league/Texture/call.png",
													"assets/resources/league_ssp/_league/Texture/net.png",
													"assets/resources/league_ssp/_league/Texture/referee_00.png",
													"assets/resources/league_ssp/_league/Texture/referee_uf_00.png" };

            List<Texture2D> texList = new List<Texture2D>();


            for( int i = 0; i < fileNameList.Length; i++ ) {
                // Entries are added even when null, so the array always has one slot per listed
                // file in list order; every slot is null if the bundle is not loaded.
                Texture2D texture = LoadSSPAsset<Texture2D>( "ssp5/league_ssp", fileNameList[ i ] );
                texList.Add( texture );
            }
            return texList.ToArray();
        }
        
		//リーグpkssp専用
        public Texture2D[] LoadAll_league_pk_ssp_texutre() {
            string[] fileNameList = new string[] {	"assets/resources/league_pk_ssp/_league_pk/Texture/pk_sozai.png",
			                                        "assets/resources/league_pk_ssp/_league_pk/Texture/net.png",
													"assets/resources/league_pk_ssp/_league_pk/Texture/ball.png",
													"assets/resources/league_pk_ssp/_league_pk/Texture/call.png" };

            List<Texture2D> texList = new List<Texture2D>();


            for( int i = 0; i < fileNameList.Length; i++ ) {
                Texture2D texture = LoadSSPAsset<Texture2D>( "ssp5/league_pk_ssp", fileNameList[ i ] );
                texList.Add( texture );
            }
            return texList.ToArray();
        }
        // ロールアップ背景
        public Texture2D[] LoadAll_skill_mixer_ssp_texutre() {
            // The same pattern reads the one texture from the "ssp5/ssp_skillmixer" bundle, using
            // the capitalised path as stored.
            string[] fileNameList = new string[] {	"Assets/Resources/ssp/skillmixer/Texture/skillmixer_texture.png",
                                                };

            List<Texture2D> texList = new List<Texture2D>();


            for( int i = 0; i < fileNameList.Length; i++ ) {
                Texture2D texture = LoadSSPAsset<Texture2D>( "ssp5/ssp_skillmixer", fileNameList[ i ] );
                texList.Add( texture );
            }
            return texList.ToArray();
        }

        /*
		 *その他
		 */

        //型のみ
        public T Load<T>(string name) where T : class {
            // The non-generic Load does the lookup; "as T" turns a result of another type into
            // null.
            return Load(name, typeof(T)) as T;
        }

        //ファイル書き出し型
        public Object Load(string name, System.Type type) {
            // The path is split twice: the leading segments name the bundle and the last segment
            // names the object, e.g. "bg/bg_0003/sky" reads "sky" from "bg/bg_0003".
            string asset_name = GetAssetName(name);
            string asset_local_path = GetAssetLocalPath(name);

            AssetBundle asset_bundle = _asset_bank.GetAsset(asset_name);
            if (asset_bundle == null) {
                return null;
            }

            // Filtering by type inside the bundle is done by Unity, so only objects of the
            // requested type or a subclass are compared by name.
            Object[] asset_list = asset_bundle.LoadAllAssets(type);
            for (int i = 0; i < asset_list.Length; ++i) {
                // Names are compared exactly, case included; the first object of a fitting type
                // with that name is returned.
                if (asset_list[i].name != asset_local_path) continue;


                System.Type asset_type = asset_list[i].GetType();
                // A repeat of the type test applied to the filtered list; null is returned when
                // nothing matches or the bundle is not loaded.
                if (asset_list[i].GetType().IsSubclassOf(type) || asset_type == type) {
                    return asset_list[i];
                }
            }

            return null;
        }

        //型＋アセット名
        public T Load<T>(string name, string asset_local_path) where T : class {
            return Load(name, asset_local_path, typeof(T)) as T;
        }

        /// <summary>
        /// Same search as Load(name, type), but the object name is passed explicitly, so name only
        /// needs enough segments to name the bundle.
        /// </summary>
        public Object Load(string name, string asset_local_path, System.Type type) {
            string asset_name = GetAssetName(name);

            AssetBundle asset_bundle = _asset_bank.GetAsset(asset_name);
            if (asset_bundle == null) {
                return null;
            }

            Object[] asset_list = asset_bundle.LoadAllAssets(type);
            for (int i = 0; i < asset_list.Length; ++i) {
                if (asset_list[i].name != asset_local_path) continue;


                System.Type asset_type = asset_list[i].GetType();
                if (asset_list[i].GetType().IsSubclassOf(type) || asset_type == type) {
                    return asset_list[i];
                }
            }

            return null;
        }

        //型＋アセット名＋アセットファイルを直接指定
        public Object Load(string name, AssetBundle asset, System.Type type) {
            // The supplied bundle is searched instead of one from the bank; the object name still
            // comes from the last segment of name.
            string asset_name = GetAssetName(name);
            string asset_local_path = GetAssetLocalPath(name);
            if (asset == null) {
                return null;
            }

            Object[] asset_list = asset.LoadAllAssets(type);
            for (int i = 0; i < asset_list.Length; ++i) {
                if (asset_list[i].name != asset_local_path) continue;


                System.Type asset_type = asset_list[i].GetType();
                if (asset_list[i].GetType().IsSubclassOf(type) || asset_type == type) {
                    return asset_list[i];
                }
            }

            return null;
        }

        //サバイバルssp
        private T LoadSSPAsset<T>(string asset_name, string fileName) where T : class {
            // The bank is queried with the same string the matching StartLoadAsset_* call passed
            // as resource path, e.g. "ssp5/league_ssp"; an absent bundle gives null.
            AssetBundle asset_b = _asset_bank.GetAsset(asset_name);
            if (asset_b == null) {
                return null;
            }
            
            //直接ファイルを指定するパターンssp用
            return asset_b.LoadAsset(fileName, typeof(T)) as T;
        }

        //全部消す
        public void ReleaseAll() {
            // Drops every bundle the bank holds, whatever ctrl_key requested it; the disk write
            // counters are left as they are.
            _asset_bank.DeleteAll();
        }

        //アセットバンク取得
        public AssetBank GetAssetBank() {
            return _asset_bank;
        }


        //指定したカテゴリ分だけ破棄
        public void ReleaseAsset(string ctrl_name, bool is_force = false) {
            // Releases only what was requested under this ctrl_key; is_force is passed straight to
            // the bank.
            _asset_bank.DeleteAsset_forCategory(ctrl_name, is_force);
        }


        /*
		 *特殊
		 */

        //全部指定したファイルのオブジェクト名をアセット名から取得する
        protected string GetAssetName(string local_path) {
            //" "区切りのオブジェクト名を検索して返す
            string[] split_local_path = local_path.Split('/');

            // A path without any "/" has no bundle part, so an empty name is returned and bank
            // lookups find nothing.
            if (split_local_path.Length < 2) {
                return string.Empty;
            }

            // The three-segment form applies only to chara paths whose second segment lacks
            // "chara_", such as "chara/0012/chara_0012_0102/face"; "chara/chara_0012/face" falls
            // through to two segments.
            if (split_local_path.Length >= 3 && split_local_path[0] == "chara" && split_local_path[1].IndexOf("chara_") < 0) {
                return split_local_path[0] + "/" + split_local_path[1] + "/" + split_local_path[2];
            }
            // All other paths use two segments: "bgm/bgm/title" gives "bgm/bgm",
            // "manage/manage_03/0042" gives "manage/manage_03".
            return split_local_path[0] + "/" + split_local_path[1];
        }

        //local_pathからアセットの保存先を抽出
        protected string GetAssetLocalPath(string local_path) {
            //" "区切りのオブジェクト名を検索して返す
            string[] split_local_path = local_path.Split('/');

            if (split_local_path.Length < 2) {
                return string.Empty;
            }


            // The last segment is the object name: "bgm/bgm/title" gives "title", and a
            // one-segment path gives an empty string.
            return split_local_path[split_local_path.Length - 1];
        }

        /*
		 * 外部ファイルからの読み込み用
		 */
        public Object[] LoadAllAsync(string filePath, System.Type type, string ctrl_key) {
            // filePath is turned into an install-location file and also passed as the bank key,
            // together with ctrl_key.
            string file_path = Common.GetLocalInstallFilePath(filePath);
            // The bundle returned by the bank is used right away; null gives an empty array, and
            // otherwise every asset of type or a subclass is returned, as in LoadAll.
            AssetBundle asset_b = _asset_bank.LoadAsyncLocal(file_path, filePath, ctrl_key);

            if (asset_b == null) {
                return new Object[0];
            }

            List<Object> result_list = new List<Object>();

            Object[] asset_list = asset_b.LoadAllAssets();

            for (int i = 0; i < asset_list.Length; ++i) {
                System.Type asset_type = asset_list[i].GetType();
                if (asset_type.IsSubclassOf(type) || asset_type == type) {
                    result_list.Add(asset_list[i]);
                }
            }

            return result_list.ToArray();
        }
    }
}
