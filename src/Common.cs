/*
 * Gathers the static helpers shared across the game. Server URLs are built by joining a domain, a
 * folder and a path with no separator added, so the domain fields must be filled (see isSetDomain)
 * before URLs are built. Local paths hang off the persistent data folder. JSON replies are
 * flattened by JsonData2DictionaryEx into string-keyed dictionaries, and
 * SetMemberValue_fromMetaObj then pours such a dictionary into an object's fields by reflection
 * through ConvertValue. The rest covers hierarchy search, layers and sorting, text and number
 * formatting, timed recovery, weighted draws and 2D hit tests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using LitJson;

/// <summary>
/// Shared helpers of the game: finding objects, logging, server URLs and domains, local paths,
/// JSON and reflection, text and numbers, geometry, platform and version.
/// </summary>
public static class Common
{
	//==============================================================
	// 定数.
	//==============================================================

	/// バイナリバージョン(サーバーのbin_verと照合される).
	public const string BIN_VERSION = "1.0.0";

	/// 暗号化キー(ローカルDB).
	public const string ENCRYPT_KEY = "YOUR_LOCAL_DB_KEY";

	/// 画面の基準サイズ.
	public const int WINDOW_STANDARD_WIDTH = 1138;
	/// <summary>
	/// Together with the width this gives the design aspect 1138:640, about 1.78, which
	/// CameraUtility compares with the screen's aspect.
	/// </summary>
	public const int WINDOW_STANDARD_HEIGHT = 640;

	/// インストール.
	public static bool ENABLE_INSTALL = true;
	public static bool INSTALL_TYPE_CACHE = false;

	/// データダウンロードのタイムアウト(秒).
	public static float DataDownloadTimeOut = 20.0f;

	/// キャッシュ番号(インストール情報で更新).
	public static string DATA_CACHE_NO = "1";
	/// <summary>
	/// Both are strings because they go straight into the cv query; DATA_CACHE_NO is what
	/// GetTargetDataServerURL uses when no cache number is passed.
	/// </summary>
	public static string ADV_FILE_CACHE_NO = "1";

	/// 端末情報.
	public static int OSVersion = 0;
	public static string DeviceName = string.Empty;

	public enum PlatformType
	{
		PLATFORM_GOOGLE = 1,
		PLATFORM_APPLE = 2,
		PLATFORM_AMAZON = 3,
	}

	public enum OSType
	{
		OS_ANDROID = 1,
		OS_IOS = 2,
	}

	/// シーンパラメータの番号.
	public static class PARAM
	{
		public static class Type
		{
			public const int SCOUT_ID = 0;
		}
	}

	//==============================================================
	// ログ.
	//==============================================================
	public enum LogLv { BASIC, DETAIL }
	/// <summary>
	/// None of these enums is read by any branch here; they only tag lines through Log2.
	/// </summary>
	public enum LogLevel { NORMAL, IMPORTANT }
	public enum DEBUG_LOG_LEVEL { LOW, MIDDLE, HIGH }
	public enum LOG_TYPE { DEBUG1, KENSAKU }
	public enum LOG_LEVEL { TERMINAL, LOG_UTAGE_LEVEL_1 }
	public enum LOG_FLG { STORY }
	public enum LogType { NET }
	public enum LOGTYPE { ERROR }
	public enum LOG { COMMON }

	public static void Log(object a_msg)
	{
		Debug.Log(a_msg);
	}

	/// <summary>
	/// a_level is a number or one of the log enums above; it only tags the line.
	/// </summary>
	public static void Log2(object a_msg, object a_level = null)
	{
		if( a_level == null ) {
			Debug.Log(a_msg);
		} else {
			// Concatenation calls ToString on the tag, so Log2("done", LogLv.DETAIL) writes
			// "[DETAIL] done".
			Debug.Log("[" + a_level + "] " + a_msg);
		}
	}

	/// 処理時間計測用ログ.
	public static void DebugTimeOut(string a_msg)
	{
		// Local time with milliseconds, e.g. "14:03:07.250 load end", so the gap between two lines
		// shows how long a step took.
		Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " " + a_msg);
	}

	/// ユニットテスト状態.
	public static int _unit_test_state = 0;
	public static void SetUnitTestState(int a_state)
	{
		_unit_test_state = a_state;
	}

	//==============================================================
	// サーバー・ドメイン.
	//==============================================================

	/// <summary>
	/// ドメインサーバーのURL. The start and the tests point it at the game's server stand-in.
	/// </summary>
	public static string DomainServerURL = null;

	/// <summary>
	/// All three stay null until a domain reply fills them; ResetDomain clears them again.
	/// </summary>
	public static string web_domain = null;
	public static string asset_domain = null;
	public static string page_domain = null;

	public static string WebFolder = string.Empty;
	public static string AssetFolder = string.Empty;
	public static string PageFolder = string.Empty;

	private static string _information_base_url = string.Empty;
	private static bool _is_https_mode = false;

	/// <summary>
	/// page_domain is not checked, so domains can count as set while page URLs still start from a
	/// null domain, which concatenates as empty.
	/// </summary>
	public static bool isSetDomain {
		get { return web_domain != null && asset_domain != null; }
	}

	/// WEBサーバー(ドメイン+フォルダ).
	public static string RequestDomain {
		get { return web_domain + WebFolder; }
	}

	/// アセットサーバー(ドメイン+フォルダ).
	public static string RequestDomainAsset {
		get { return asset_domain + AssetFolder; }
	}

	/// <summary>
	/// a_no 0 and 1 are the first and the second try; both go to the one domain server setting.
	/// </summary>
	public static string GetDomainServerURL(int a_no)
	{
		return DomainServerURL;
	}

	public static void SetWebFolder(string a_folder)
	{
		WebFolder = a_folder;
	}

	public static void SetAssetFolder(string a_folder)
	{
		AssetFolder = a_folder;
	}

	public static void SetInformationBaseURL(string a_url)
	{
		_information_base_url = a_url;
	}

	/// <summary>
	/// With https on, the domains read from the domain reply are used with https.
	/// </summary>
	public static void SetHTTPSMode(bool a_flg)
	{
		_is_https_mode = a_flg;
		// Only the values present at this call are rewritten; a domain assigned afterwards keeps
		// the scheme it was given.
		web_domain = ToScheme(web_domain);
		asset_domain = ToScheme(asset_domain);
		page_domain = ToScheme(page_domain);
	}

	private static string ToScheme(string a_domain)
	{
		if( a_domain == null ) {
			return null;
		}
		if( _is_https_mode ) {
			return a_domain.Replace("http://", "https://");
		}
		return a_domain.Replace("https://", "http://");
	}

	/// ドメイン情報を消す(次回起動時に取り直す).
	public static void ResetDomain()
	{
		// The folders are kept; isSetDomain reads false until the domains are filled again.
		web_domain = null;
		asset_domain = null;
		page_domain = null;
	}

	public static string GetWebServerURL(string a_path)
	{
		return RequestDomain + a_path;
	}

	public static string GetWebPageServerURL(string a_path)
	{
		return page_domain + PageFolder + a_path;
	}

	public static string GetInformationServerURL(string a_path)
	{
		return _information_base_url + a_path;
	}

	/// <summary>
	/// Asset server URL of a file, with the cache number as query so a new number skips old caches.
	/// </summary>
	public static string GetTargetDataServerURL(string a_path, string a_cache_no = null)
	{
		if( a_cache_no == null ) {
			a_cache_no = DATA_CACHE_NO;
		}
		return RequestDomainAsset + a_path + "?cv=" + a_cache_no;
	}

	public static string GetDataServerURL(string a_path, string a_dir, string a_cache_no = null)
	{
		// a_dir goes in front of the file name, so it needs its own trailing "/".
		return GetTargetDataServerURL(a_dir + a_path, a_cache_no);
	}

	/// "k=v" をURLに追加.
	public static string AddURLGetQuery(string a_url, string a_query)
	{
		// "u" with "k=v" gives "u?k=v", and "u?cv=1" gives "u?cv=1&k=v"; the query text is not
		// escaped.
		if( a_url.IndexOf("?") == -1 ) {
			return a_url + "?" + a_query;
		}
		return a_url + "&" + a_query;
	}

	//==============================================================
	// 端末・バージョン.
	//==============================================================
	public static string GetBinVersion()
	{
		return BIN_VERSION;
	}

	public static PlatformType GetPlatformType()
	{
		// Both this and GetOSType return fixed values, whatever device the build runs on.
		return PlatformType.PLATFORM_GOOGLE;
	}

	public static OSType GetOSType()
	{
		return OSType.OS_ANDROID;
	}

	/// トークンの暗号化(サーバーから受けたトークンをENCRYPT_KEYで変換する).
	public static string Encrypt(string a_token)
	{
		// The result is a SHA-1 digest of the token with ENCRYPT_KEY appended, so it is one-way:
		// the token cannot be read back from it.
		return create_hash_from_str(a_token + ENCRYPT_KEY);
	}

	/// 文字列のハッシュ(SHA1の16進文字列).
	public static string create_hash_from_str(string a_str)
	{
		using( System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create() ) {
			// The text is encoded as UTF-8 before hashing; the 20-byte digest becomes 40 lowercase
			// hex digits through the "x2" format.
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(a_str));
			StringBuilder sb = new StringBuilder();
			for( int i = 0; i < hash.Length; i++ ) {
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}

	//==============================================================
	// ローカルパス.
	//==============================================================
	public static string ApplicationPresistentDataPath {
		get { return Application.persistentDataPath; }
	}

	public static string ApplicationStreamingAssetsPath {
		get { return Application.streamingAssetsPath; }
	}

	public static string GetLocalFilePath(string a_name)
	{
		// Joined with "/", so a_name "save.dat" gives persistentDataPath + "/save.dat".
		return ApplicationPresistentDataPath + "/" + a_name;
	}

	/// インストール先(末尾は/).
	public static string GetInstallDirPath()
	{
		return GetLocalFilePath("data") + "/";
	}

	public static string GetLocalInstallFilePath(string a_path)
	{
		return GetInstallDirPath() + a_path;
	}

	/// キャッシュ先(末尾は/).
	public static string GetDataCacheDirPath()
	{
		return GetLocalFilePath("cache") + "/";
	}

	/// イベントキャッシュ先(末尾は/).
	public static string GetDataEventCacheDirPath()
	{
		return GetLocalFilePath("event_cache") + "/";
	}

	/// WWWで読めるStreamingAssetsのパス(末尾は/).
	public static string getStreamFolderFilePath()
	{
		return "file://" + ApplicationStreamingAssetsPath + "/";
	}

	//==============================================================
	// GameObject.
	//==============================================================

	/// <summary>
	/// Finds a descendant by name, depth first. When none has that name, Transform.Find answers.
	/// </summary>
	public static GameObject GetFindGameObj(GameObject a_obj, string a_name)
	{
		if( a_obj == null ) {
			return null;
		}
		// a_obj itself is never compared, only its descendants.
		Transform found = FindChildRecursive(a_obj.transform, a_name);
		if( found == null ) {
			// The recursive search compares whole names only, so a slash path like "a/b" reaches
			// this fallback, which resolves it from a_obj.
			found = a_obj.transform.Find(a_name);
		}
		return found == null ? null : found.gameObject;
	}

	private static Transform FindChildRecursive(Transform a_parent, string a_name)
	{
		// Each child's whole subtree is searched before its next sibling, so a deep match under an
		// earlier child wins over a later direct child of the same name.
		foreach( Transform child in a_parent ) {
			if( child.name == a_name ) {
				return child;
			}
			Transform found = FindChildRecursive(child, a_name);
			if( found != null ) {
				return found;
			}
		}
		return null;
	}

	/// "a/b/c" のパスで子を探す.
	public static GameObject GetFindGameObj_formPath(GameObject a_obj, string a_path)
	{
		if( a_obj == null ) {
			return null;
		}
		// The path is resolved from a_obj's children, so "a/b" is the child b of a's direct child
		// a.
		Transform found = a_obj.transform.Find(a_path);
		return found == null ? null : found.gameObject;
	}

	/// 名前で探したTextUnitに文字を設定.
	public static void SetFindTextVal(GameObject a_obj, string a_name, object a_text, int a_line = 0)
	{
		GameObject obj = GetFindGameObj(a_obj, a_name);
		// The object must exist and carry a TextUnit; a null a_text is shown as empty text.
		obj.GetComponent<TextUnit>().SetText(a_text == null ? string.Empty : a_text.ToString(), a_line);
	}

	/// パスで探したTextUnitに文字を設定(色タグ・改行記号付き).
	public static void SetFindTextVal2(GameObject a_obj, string a_path, object a_text, int a_line = 0)
	{
		GameObject obj = GetFindGameObj_formPath(a_obj, a_path);
		obj.GetComponent<TextUnit>().SetText2(a_text == null ? string.Empty : a_text.ToString(), a_line);
	}

	/// パスで探したUI.Textに文字を設定.
	public static void SetFindUITextVal(GameObject a_obj, string a_path, string a_text)
	{
		GameObject obj = GetFindGameObj_formPath(a_obj, a_path);
		obj.GetComponent<UnityEngine.UI.Text>().text = a_text;
	}

	/// <summary>
	/// Written as an extension method, so callers can write obj.Add_OR_GetComponent&lt;T&gt;() and
	/// get one component whether or not it was already there.
	/// </summary>
	public static T Add_OR_GetComponent<T>(this GameObject a_obj) where T : Component
	{
		T comp = a_obj.GetComponent<T>();
		if( comp == null ) {
			comp = a_obj.AddComponent<T>();
		}
		return comp;
	}

	/// 直下の子を全てアクティブ/非アクティブにする.
	public static void SetActive_OneChild(GameObject a_obj, bool a_active)
	{
		foreach( Transform child in a_obj.transform ) {
			child.gameObject.SetActive(a_active);
		}
	}

	public static void SetActive_fromObjPath(GameObject a_obj, string a_path, bool a_active)
	{
		GetFindGameObj_formPath(a_obj, a_path).SetActive(a_active);
	}

	/// 子を全て削除.
	public static void DeleteChildAll(GameObject a_obj)
	{
		// All children are gathered before any Destroy call, so the loop over the transform does
		// not run while objects are being removed; the children stay in the hierarchy until
		// Destroy takes effect at the end of the frame.
		List<GameObject> list = new List<GameObject>();
		foreach( Transform child in a_obj.transform ) {
			list.Add(child.gameObject);
		}
		for( int i = 0; i < list.Count; i++ ) {
			UnityEngine.Object.Destroy(list[i]);
		}
	}

	/// 子を全て(孫以下も)リストにする.
	public static List<GameObject> CreateAllChildGameObjList(GameObject a_obj)
	{
		List<GameObject> list = new List<GameObject>();
		foreach( Transform child in a_obj.transform ) {
			// Pre-order: each child is followed by all of its own descendants before its next
			// sibling; a_obj itself is not in the list.
			list.Add(child.gameObject);
			list.AddRange(CreateAllChildGameObjList(child.gameObject));
		}
		return list;
	}

	/// <summary>
	/// Sets the layer of the object and all below it. Objects already on a_skip_layer keep theirs.
	/// </summary>
	public static void SetLayer(GameObject a_obj, string a_layer_name, string a_skip_layer = null)
	{
		SetLayer(a_obj, LayerMask.NameToLayer(a_layer_name), a_skip_layer);
	}

	/// 指定オブジェクトと同じレイヤーにする.
	public static void SetLayer(GameObject a_obj, GameObject a_layer_obj, string a_skip_layer = null)
	{
		SetLayer(a_obj, a_layer_obj.layer, a_skip_layer);
	}

	public static void SetLayer(GameObject a_obj, int a_layer, string a_skip_layer = null)
	{
		// The skip check covers only this object's own layer; its children are still visited, so a
		// skipped parent can have children that are changed. If a_skip_layer is not a defined
		// layer, NameToLayer gives -1, no object matches, and every object is set.
		if( a_skip_layer == null || a_obj.layer != LayerMask.NameToLayer(a_skip_layer) ) {
			a_obj.layer = a_layer;
		}
		foreach( Transform child in a_obj.transform ) {
			SetLayer(child.gameObject, a_layer, a_skip_layer);
		}
	}

	/// 配下のRendererの描画順をずらす.
	public static void SetOffsetOrder_All(GameObject a_obj, int a_offset)
	{
		// GetComponentsInChildren includes a_obj's own renderer but, by default, not renderers on
		// inactive objects, so those keep their order.
		Renderer[] renderers = a_obj.GetComponentsInChildren<Renderer>();
		for( int i = 0; i < renderers.Length; i++ ) {
			renderers[i].sortingOrder += a_offset;
		}
	}

	/// 配下のRendererのソーティングレイヤーと描画順を設定.
	public static void SetOrder_All(GameObject a_obj, string a_sorting_name, int a_order)
	{
		Renderer[] renderers = a_obj.GetComponentsInChildren<Renderer>();
		for( int i = 0; i < renderers.Length; i++ ) {
			renderers[i].sortingLayerName = a_sorting_name;
			renderers[i].sortingOrder = a_order;
		}
	}

	/// Animatorでステートを再生.
	public static void PlayAnim(GameObject a_obj, string a_state, bool a_restart = false, float a_speed = 1.0f)
	{
		Animator anim = a_obj.GetComponent<Animator>();
		anim.enabled = true;
		anim.speed = a_speed;
		// Playing with normalized time 0 on layer 0 restarts the state from its first frame;
		// without a_restart, a state already playing carries on.
		if( a_restart ) {
			anim.Play(a_state, 0, 0.0f);
		} else {
			anim.Play(a_state);
		}
	}

	public static void PlayAnim_fromObjPath(GameObject a_obj, string a_path, string a_state, bool a_restart = false, float a_speed = 1.0f)
	{
		PlayAnim(GetFindGameObj_formPath(a_obj, a_path), a_state, a_restart, a_speed);
	}

	public static void EnableAnim(GameObject a_obj, bool a_enable)
	{
		a_obj.GetComponent<Animator>().enabled = a_enable;
	}

	/// マウス(タッチ)位置をワールド座標で取得.
	public static Vector3 GetMousePosition(Camera a_camera = null)
	{
		if( a_camera == null ) {
			a_camera = Camera.main;
		}
		// Input.mousePosition has z 0, so the point lies in the camera's own plane; x and y match
		// the cursor for an orthographic camera.
		return a_camera.ScreenToWorldPoint(Input.mousePosition);
	}

	/// <summary>
	/// True when the object's position is outside the camera's view widened by the margins
	/// (in viewport units).
	/// </summary>
	public static bool IsOutOfScreen(GameObject a_obj, Camera a_camera, float a_up, float a_down, float a_left, float a_right)
	{
		Vector3 pos = a_camera.WorldToViewportPoint(a_obj.transform.position);
		// Viewport coordinates run 0 to 1 across the view, so with a_up 0.1 the object counts as
		// out only once its y passes 1.1.
		return pos.y > 1.0f + a_up || pos.y < 0.0f - a_down || pos.x < 0.0f - a_left || pos.x > 1.0f + a_right;
	}

	//==============================================================
	// JSON・リフレクション.
	//==============================================================

	/// <summary>
	/// Converts JSON to plain values: objects and arrays become Dictionary&lt;string, object&gt;
	/// (arrays keyed "0", "1", ...), numbers int/long/double, and the rest string/bool/null.
	/// </summary>
	public static Dictionary<string, object> JsonData2DictionaryEx(JsonData a_json, Dictionary<string, object> a_dst = null)
	{
		// When a_dst is given it is filled in place and returned, and keys already in it are
		// overwritten.
		Dictionary<string, object> dict = a_dst ?? new Dictionary<string, object>();
		if( a_json == null ) {
			return dict;
		}
		if( a_json.IsArray ) {
			for( int i = 0; i < a_json.Count; i++ ) {
				// Arrays use their index as the key, so [5,"a"] becomes {"0":5,"1":"a"}.
				dict[i.ToString()] = JsonData2Object(a_json[i]);
			}
		} else if( a_json.IsObject ) {
			foreach( string key in a_json.Keys ) {
				dict[key] = JsonData2Object(a_json[key]);
			}
		}
		return dict;
	}

	public static IDictionary<string, object> JsonData2DictionaryEx2(JsonData a_json)
	{
		return JsonData2DictionaryEx(a_json);
	}

	/// トップがJSON配列のデータを番号キーの辞書にする.
	public static Dictionary<string, object> JsonData2DictionaryEx_array(JsonData a_json)
	{
		return JsonData2DictionaryEx(a_json);
	}

	private static object JsonData2Object(JsonData a_json)
	{
		if( a_json == null ) {
			return null;
		}
		if( a_json.IsObject || a_json.IsArray ) {
			return JsonData2DictionaryEx(a_json);
		}
		// The checks run from int to long to double, so each number keeps the JSON type LitJson
		// gave it instead of being widened.
		if( a_json.IsInt ) {
			return (int)a_json;
		}
		if( a_json.IsLong ) {
			return (long)a_json;
		}
		if( a_json.IsDouble ) {
			return (double)a_json;
		}
		if( a_json.IsBoolean ) {
			return (bool)a_json;
		}
		// Anything that is none of the above is read as a string.
		return (string)a_json;
	}

	/// JSON配列を辞書の配列にする.
	public static Dictionary<string, object>[] ConvertJsonDataToList(JsonData a_json)
	{
		Dictionary<string, object>[] list = new Dictionary<string, object>[a_json.Count];
		for( int i = 0; i < a_json.Count; i++ ) {
			// Each element becomes a dictionary; a scalar element gives an empty one, because
			// JsonData2DictionaryEx fills only arrays and objects.
			list[i] = JsonData2DictionaryEx(a_json[i]);
		}
		return list;
	}

	public static string ConvertObjectToJsonStr(object a_obj)
	{
		return JsonMapper.ToJson(a_obj);
	}

	public static object GetDictionaryVal(IDictionary a_dict, string a_key, object a_default)
	{
		// A key that is present but holds null also yields a_default.
		if( a_dict != null && a_dict.Contains(a_key) && a_dict[a_key] != null ) {
			return a_dict[a_key];
		}
		return a_default;
	}

	public static T ConvertObjectToType<T>(object a_val, T a_default = default(T))
	{
		if( a_val == null ) {
			return a_default;
		}
		try {
			// Any conversion error becomes a_default, so ConvertObjectToType<int>("abc", -1)
			// returns -1.
			return (T)ConvertValue(a_val, typeof(T));
		} catch( Exception ) {
			return a_default;
		}
	}

	private static object ConvertValue(object a_val, Type a_type)
	{
		if( a_val == null || a_type.IsInstanceOfType(a_val) ) {
			return a_val;
		}
		if( a_type.IsEnum ) {
			// long.Parse needs numeric text, so "3" gives the member with value 3, while a member
			// name such as "NONE" throws.
			return Enum.ToObject(a_type, long.Parse(a_val.ToString()));
		}
		if( a_type == typeof(bool) ) {
			int num;
			// Numbers are read first, so "0" gives false and "2" gives true; otherwise "true" or
			// "false" are parsed.
			if( int.TryParse(a_val.ToString(), out num) ) {
				return num != 0;
			}
			return bool.Parse(a_val.ToString());
		}
		if( a_type == typeof(DateTime) ) {
			return TimeManager.String2DateTime(a_val.ToString());
		}
		// The value goes through its text and is parsed with InvariantCulture, so a field of type
		// float receives 1.5 from the text "1.5".
		return Convert.ChangeType(a_val.ToString(), a_type, System.Globalization.CultureInfo.InvariantCulture);
	}

	private static FieldInfo[] GetMemberFields(object a_obj)
	{
		// Private fields declared in base classes are not returned by GetFields on the derived
		// type, so the copy and dictionary helpers skip them.
		return a_obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	private static FieldInfo GetMemberField(object a_obj, string a_key)
	{
		Type type = a_obj.GetType();
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// The underscore form is tried first: key "name" fills "_name" when it exists, otherwise
		// "name".
		FieldInfo field = type.GetField("_" + a_key, flags);
		if( field == null ) {
			field = type.GetField(a_key, flags);
		}
		return field;
	}

	/// <summary>
	/// Copies each key of the reply into the field of the same name ("key" -> "_key", or "key"
	/// itself), converting the value to the field's type. Fields named in a_exclude are left.
	/// </summary>
	public static void SetMemberValue_fromMetaObj(object a_obj, object a_meta, string[] a_exclude = null)
	{
		IDictionary meta = a_meta as IDictionary;
		if( meta == null ) {
			return;
		}
		foreach( DictionaryEntry entry in meta ) {
			FieldInfo field = GetMemberField(a_obj, entry.Key.ToString());
			if( field == null ) {
				continue;
			}
			// Exclusions are matched against the real field name, so a reply key "id" is excluded
			// by listing "_id".
			if( a_exclude != null && Array.IndexOf(a_exclude, field.Name) != -1 ) {
				continue;
			}
			// A nested dictionary is left out unless the field's type can hold it as it is.
			if( entry.Value != null && !field.FieldType.IsInstanceOfType(entry.Value) && entry.Value is IDictionary ) {
				continue;
			}
			// A value that fails to convert throws out of this method, and fields set earlier in
			// the loop stay set.
			field.SetValue(a_obj, ConvertValue(entry.Value, field.FieldType));
		}
	}

	/// フィールドを辞書にする(キーは先頭の_を除いた名前).
	public static IDictionary CreateMemberDictionary(object a_obj, string[] a_exclude = null)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		foreach( FieldInfo field in GetMemberFields(a_obj) ) {
			if( a_exclude != null && Array.IndexOf(a_exclude, field.Name) != -1 ) {
				continue;
			}
			// TrimStart removes every leading underscore, so "_id" and "__id" both become "id",
			// and a second field mapping to the same key overwrites the first.
			dict[field.Name.TrimStart('_')] = field.GetValue(a_obj);
		}
		return dict;
	}

	/// a_src のフィールドを a_dst にコピー.
	public static void CopyMembery<T>(T a_dst, T a_src, string[] a_exclude = null)
	{
		foreach( FieldInfo field in GetMemberFields(a_src) ) {
			if( a_exclude != null && Array.IndexOf(a_exclude, field.Name) != -1 ) {
				continue;
			}
			// Fields are taken from a_src's runtime type, so a_dst must be of that type or
			// SetValue throws.
			field.SetValue(a_dst, field.GetValue(a_src));
		}
	}

	//==============================================================
	// 文字列・数値.
	//==============================================================

	/// 区切り文字で分割(空文字なら空リスト).
	public static List<string> SplitText(string a_text, string a_sep)
	{
		if( string.IsNullOrEmpty(a_text) ) {
			return new List<string>();
		}
		// Empty pieces are kept: "a,,b" gives ["a","","b"], while empty or null text gives an
		// empty list rather than [""].
		return new List<string>(a_text.Split(new string[] { a_sep }, StringSplitOptions.None));
	}

	public static string JoinText<T>(List<T> a_list, string a_sep = ",")
	{
		return JoinTextEx(a_list, a_sep);
	}

	public static string JoinTextEx<T>(List<T> a_list, string a_sep)
	{
		StringBuilder sb = new StringBuilder();
		for( int i = 0; i < a_list.Count; i++ ) {
			if( i != 0 ) {
				sb.Append(a_sep);
			}
			// Each element is appended through its ToString; a null element adds nothing but its
			// separator stays.
			sb.Append(a_list[i]);
		}
		return sb.ToString();
	}

	/// a_len 文字ごとに改行(0なら何もしない).
	public static string CreateLineText(string a_text, int a_len)
	{
		if( a_len <= 0 || string.IsNullOrEmpty(a_text) ) {
			return a_text;
		}
		StringBuilder sb = new StringBuilder();
		for( int i = 0; i < a_text.Length; i++ ) {
			// The break goes before every a_len-th character: "abcdef" with 4 gives "abcd\nef".
			if( i != 0 && i % a_len == 0 ) {
				sb.Append("\n");
			}
			sb.Append(a_text[i]);
		}
		return sb.ToString();
	}

	/// 3桁区切り.
	public static string GetValueCommaStr(long a_val)
	{
		// Groups of three use the current culture's separator, e.g. 1234567 gives "1,234,567"
		// under English settings.
		return a_val.ToString("#,0");
	}

	public static void Clamp(ref int a_val, int a_min, int a_max)
	{
		// If a_min is above a_max the result is a_min.
		a_val = Math.Max(a_min, Math.Min(a_max, a_val));
	}

	public static void Clamp(ref float a_val, float a_min, float a_max)
	{
		a_val = Math.Max(a_min, Math.Min(a_max, a_val));
	}

	/// 小数点以下 a_digits 桁で切り上げ.
	public static float ToRoundUp(this float a_val, int a_digits)
	{
		double scale = Math.Pow(10, a_digits);
		// Rounding at four places before Ceiling drops float noise: 1.1f times 10 is about
		// 11.0000002, which rounds to 11, so the result stays 1.1 instead of 1.2.
		return (float)(Math.Ceiling(Math.Round(a_val * scale, 4)) / scale);
	}

	/// 平均(小数点以下 a_digits 桁で四捨五入、分母0なら0).
	public static float Average(long a_total, long a_count, int a_digits)
	{
		if( a_count == 0 ) {
			return 0.0f;
		}
		// Halves round away from zero: 5 over 2 with 0 digits gives 3, and 7 over 3 with 2 digits
		// gives 2.33.
		return (float)Math.Round((double)a_total / a_count, a_digits, MidpointRounding.AwayFromZero);
	}

	public static int GetCalcSum(int[] a_ary)
	{
		int sum = 0;
		for( int i = 0; i < a_ary.Length; i++ ) {
			sum += a_ary[i];
		}
		return sum;
	}

	public static void AddList_NoDuplication<T>(ref List<T> a_list, T a_val, bool a_is_create = true)
	{
		// A null list is created through the ref only when a_is_create is true; otherwise the call
		// does nothing.
		if( a_list == null ) {
			if( !a_is_create ) {
				return;
			}
			a_list = new List<T>();
		}
		if( !a_list.Contains(a_val) ) {
			a_list.Add(a_val);
		}
	}

	//==============================================================
	// 時間表示.
	//==============================================================

	/// 秒を "H:mm:ss" にする.
	public static string GetTimeLeftStr(int a_sec)
	{
		if( a_sec < 0 ) {
			a_sec = 0;
		}
		// Negative input counts as 0, and hours do not wrap: 3725 gives "1:02:05" and 90000 gives
		// "25:00:00".
		return string.Format("{0}:{1:D2}:{2:D2}", a_sec / 3600, (a_sec / 60) % 60, a_sec % 60);
	}

	/// <summary>
	/// Time until a_now reaches a_max: a_time is when the next point comes, and each further point
	/// takes a_interval seconds. At a_max, or with no time, a_default is returned.
	/// </summary>
	public static string GetTimeLeft(long a_now, long a_max, string a_time, long a_interval = 0, string a_default = "", int a_format = 0)
	{
		string end_time = GetTimeLeftTimeString(a_now, a_max, a_time, a_interval, false);
		if( string.IsNullOrEmpty(end_time) ) {
			return a_default;
		}
		// Part seconds are rounded up, so 0.2 seconds left still counts as one second instead of
		// already done.
		int sec = (int)Math.Ceiling(TimeManager.DiffTime(end_time).TotalSeconds);
		if( sec <= 0 ) {
			return a_default;
		}
		if( a_format != 0 ) {
			return GetTimeLeftStr(sec);
		}
		// Minutes are also rounded up: 61 seconds shows "0:02", and 3600 shows "1:00".
		int min = (sec + 59) / 60;
		return string.Format("{0}:{1:D2}", min / 60, min % 60);
	}

	/// <summary>
	/// The time ("yyyy-MM-dd HH:mm:ss") at which a_now reaches a_max, or null when it already has.
	/// a_is_min: a_interval is in minutes instead of seconds.
	/// </summary>
	public static string GetTimeLeftTimeString(long a_now, long a_max, string a_time, long a_interval, bool a_is_min)
	{
		if( a_now >= a_max || string.IsNullOrEmpty(a_time) ) {
			return null;
		}
		long interval = a_is_min ? a_interval * 60 : a_interval;
		// a_time is when the next point arrives, and the last of the a_max - a_now points comes
		// (a_max - a_now - 1) intervals later. For now 3, max 5, a_time 12:00:00 and interval 300,
		// the end is 12:05:00.
		DateTime end = TimeManager.String2DateTime(a_time).AddSeconds((a_max - a_now - 1) * interval);
		return TimeManager.DateTime2String(end, "yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// Recovery: while a_val is under a_max and a_time (the next point's time) has passed, adds a
	/// point and moves a_time on by a_interval seconds. True when a_val changed.
	/// </summary>
	public static bool updateCure(ref int a_val, int a_max, ref string a_time, int a_interval)
	{
		return updateCureStep(ref a_val, a_max, ref a_time, a_interval, 1);
	}

	/// updateCure の逆(a_min まで減らす).
	public static bool updateCureRev(ref int a_val, int a_min, ref string a_time, int a_interval)
	{
		return updateCureStep(ref a_val, a_min, ref a_time, a_interval, -1);
	}

	private static bool updateCureStep(ref int a_val, int a_limit, ref string a_time, int a_interval, int a_step)
	{
		if( string.IsNullOrEmpty(a_time) ) {
			return false;
		}
		DateTime now = TimeManager.GetNowDateTime();
		DateTime next = TimeManager.String2DateTime(a_time);
		bool changed = false;
		// Multiplying both sides by a_step makes one test serve both directions: with -1 it reads
		// a_val > a_limit. For val 3, max 5, time 10:00, interval 600 and now 10:15, val goes to 4
		// (next 10:10), then to 5 (next 10:20), and the loop stops at the limit.
		while( a_val * a_step < a_limit * a_step && next <= now ) {
			a_val += a_step;
			next = next.AddSeconds(a_interval);
			changed = true;
		}
		if( changed ) {
			// a_time is written only when a point was added and then holds the time of the
			// following point, which may already lie in the past if the limit stopped the loop.
			a_time = TimeManager.DateTime2String(next, "yyyy-MM-dd HH:mm:ss");
		}
		return changed;
	}

	//==============================================================
	// 乱数.
	//==============================================================
	private static ObretiaRandom _rand = new ObretiaRandom((int)DateTime.Now.Ticks);

	/// <summary>
	/// Returns the one generator used by the helpers below that are given none; it is seeded from
	/// the clock ticks when the class is first used.
	/// </summary>
	public static ObretiaRandom GetRandClass()
	{
		return _rand;
	}

	/// min 以上 max 未満.
	public static int GetRandVal(int a_min, int a_max, ObretiaRandom a_rand)
	{
		return a_rand.GetRandVal(a_min, a_max);
	}

	public static float GetRandVal(float a_min, float a_max, ObretiaRandom a_rand)
	{
		return a_rand.GetRandVal(a_min, a_max);
	}

	public static bool IsPercentTrue(int a_percent, ObretiaRandom a_rand)
	{
		return a_rand.GetRandVal(0, 100) < a_percent;
	}

	/// <summary>
	/// Draws one key, each with the chance of its weight over the sum of weights.
	/// </summary>
	public static T DrawLot<T>(Dictionary<T, int> a_lot, ObretiaRandom a_rand = null)
	{
		if( a_rand == null ) {
			a_rand = _rand;
		}
		int total = 0;
		foreach( int weight in a_lot.Values ) {
			total += weight;
		}
		// All weights zero, or a sum below one, yields default(T) without drawing.
		if( total <= 0 ) {
			return default(T);
		}
		int val = a_rand.GetRandVal(0, total);
		foreach( KeyValuePair<T, int> pair in a_lot ) {
			// Weights are walked in dictionary order, subtracting each one: for {A:1, B:3} the
			// total is 4, and a draw of 2 skips A (2 is not below 1), leaves 1, and picks B.
			if( val < pair.Value ) {
				return pair.Key;
			}
			val -= pair.Value;
		}
		return default(T);
	}

	public static T GetRandamListNode<T>(List<T> a_list)
	{
		// An empty list gives default(T).
		if( a_list.Count == 0 ) {
			return default(T);
		}
		return a_list[_rand.GetRandVal(0, a_list.Count)];
	}

	/// 半径内のランダムな点.
	public static Vector2 GetRandamPoint(Vector2 a_pos, float a_radius)
	{
		float deg = _rand.GetRandVal(0.0f, 360.0f);
		// The length is drawn evenly along the radius, not over the area, so points lie more
		// densely near the centre than near the rim.
		float len = _rand.GetRandVal(0.0f, a_radius);
		return a_pos + new Vector2(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad)) * len;
	}

	//==============================================================
	// 幾何.
	//==============================================================
	public static float GetSqr(float a_val)
	{
		return a_val * a_val;
	}

	/// 2点間の距離の2乗.
	public static float GetCalcPointLengthSqr(Vector2 a_pos1, Vector2 a_pos2)
	{
		return (a_pos1 - a_pos2).sqrMagnitude;
	}

	public static Vector2 GetNearestPoint(Vector2 a_pos, params Vector2[] a_points)
	{
		// a_points needs at least one entry; on equal distances the earlier point is kept because
		// the test is strictly less.
		Vector2 nearest = a_points[0];
		for( int i = 1; i < a_points.Length; i++ ) {
			if( GetCalcPointLengthSqr(a_pos, a_points[i]) < GetCalcPointLengthSqr(a_pos, nearest) ) {
				nearest = a_points[i];
			}
		}
		return nearest;
	}

	public static bool IsHitRect2Point(Rect a_rect, Vector2 a_pos)
	{
		return a_rect.Contains(a_pos);
	}

	public static bool IsHitCircle2Point(Vector2 a_center, float a_radius, Vector2 a_pos)
	{
		// Squared distances are compared, so no square root is taken, and a point exactly on the
		// rim counts as a hit.
		return GetCalcPointLengthSqr(a_center, a_pos) <= a_radius * a_radius;
	}

	public static bool IsHitCircle2Circle(Vector2 a_center1, float a_radius1, Vector2 a_center2, float a_radius2)
	{
		return GetCalcPointLengthSqr(a_center1, a_center2) <= GetSqr(a_radius1 + a_radius2);
	}

	/// <summary>
	/// Circle against the segment a_start-a_end. On a hit, a_hit_pos is the segment's point nearest
	/// the centre.
	/// </summary>
	public static bool IsHitCircle2Line(Vector2 a_center, float a_radius, Vector2 a_start, Vector2 a_end, ref Vector2 a_hit_pos)
	{
		Vector2 line = a_end - a_start;
		float t = 0.0f;
		if( line.sqrMagnitude > 0.0f ) {
			// t projects the centre onto the segment and is clamped to it: from (0,0) to (10,0)
			// with centre (15,3), t is 1.5, clamped to 1, so the nearest point is (10,0). A
			// zero-length segment keeps t 0 and tests its start.
			t = Mathf.Clamp01(Vector2.Dot(a_center - a_start, line) / line.sqrMagnitude);
		}
		Vector2 nearest = a_start + line * t;
		if( GetCalcPointLengthSqr(a_center, nearest) > a_radius * a_radius ) {
			return false;
		}
		// On a miss a_hit_pos is left unchanged.
		a_hit_pos = nearest;
		return true;
	}

	/// <summary>
	/// Where circle 1 must move to so that it just touches circle 2 (pushed out along the line
	/// between the centres). Circles that do not overlap stay where they are.
	/// </summary>
	public static Vector2 GetCalcHitCicleRebellion(Vector2 a_center1, float a_radius1, Vector2 a_center2, float a_radius2)
	{
		Vector2 dir = a_center1 - a_center2;
		float len = a_radius1 + a_radius2;
		// Circles that only touch or lie apart are returned unchanged.
		if( dir.sqrMagnitude >= len * len ) {
			return a_center1;
		}
		if( dir.sqrMagnitude == 0.0f ) {
			// Equal centres give no direction, so the push goes along +x.
			dir = new Vector2(1.0f, 0.0f);
		}
		// c1 (1,0) r1 1 against c2 (0,0) r2 1 gives len 2 along (1,0), so circle 1 moves to (2,0).
		return a_center2 + dir.normalized * len;
	}

	//==============================================================
	// シーン.
	//==============================================================

	/// 読み込んだシーンのCommonManager.
	public static CommonManager GetFindCommonMgr()
	{
		// Null when the scene holds no active CommonManager; with several, only one of them is
		// returned.
		return (CommonManager)UnityEngine.Object.FindObjectOfType(typeof(CommonManager));
	}
}
