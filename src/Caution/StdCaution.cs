/*
 * Holds static state for the title screen's app dialog and friend-invite flow, plus Android
 * helpers that go through Unity's JNI bridge. initTitleAppData must run first, because it resets
 * the counters and flags and creates the reward list that setTitleDBData later clears and refills.
 * setTitleDBData takes a server result dictionary and, depending on its type argument, stores
 * either the startup invite and friend figures or the invite result with its reward items. The get
 * methods return those stored values. The Android helpers read the app's version name and check
 * whether a given package is installed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Caution
{
	#region アプリダイアログデータ
	/// <summary>
	/// Start and Update are empty, and every other member is static, so the class works without an
	/// instance in the scene.
	/// </summary>
	public class StdCaution : MonoBehaviour {
		// field
		public const int DB_TYPE_START = 0; // 起動時
		/// <summary>
		/// Picks the setTitleDBData branch; any a_type other than DB_TYPE_START or DB_TYPE_INVITE
		/// stores nothing and only logs.
		/// </summary>
		public const int DB_TYPE_INVITE = 1; // 入力時
		public const int INPUT_BOX_X = 300;
		public const int INPUT_BOX_Y = 295;
		public const int INPUT_BOX_WIDTH = 350;
		public const int INPUT_BOX_HEIGHT = 38;
		public const int INPUT_FONT_SIZE = 36;
		public const int INPUT_STRING_LIMIT = 12;
		public const string INVITE_TITLE = "招待タイトル";
		public const string INVITE_TEXT = "招待テキスト内容";

		public enum DialogType
		{
			NONE = -1,
			FRIEND_INVITE = 0,
			CODE_INPUT = 1,
			FRIEND_INVITE_REWARD = 2,
		};

		public enum InviteResultType
		{
			NONE = 0,
			INVITE_SUCCESS = 1,
			INVITE_END = 2,
		}

		/// <summary>
		/// One reward entry built by setTitleDBData from an invite result; _work_obj is not filled
		/// there, so it stays null.
		/// </summary>
		public struct RewardData
		{
			public int _Reward_type;
			public int _item_id;
			public int _item_num;
			public string _item_name;
			public System.Object _work_obj;
		}

		// field - App Dialog -
		private static List<RewardData> _reward_data_list;
		private static int _friend_invite_num;
		private static int _friend_request_receive_num;
		private static string _user_friend_code;
		private static bool _app_friend_invite_flg; // フレンド一括招待フラグ
		private static string _input_code;
		private static bool _app_dialog_view_flg; // ダイアログ出すかflg
		private static bool _app_dialog_fnc_flg; // ダイアログ回収
		private static int _app_dialog_type; // ダイアログCaseType
		private static int _exe_result_type;
		
			
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		// ---
		// バージョン情報の取得
		// ---
		public static string GetAppVersion() {
			string app_version = string.Empty;
			
				app_version = GetAppVersionName_Android();
			
			return app_version;
		}
		
		// Android
		private static string GetAppVersionName_Android() {
			AndroidJavaObject pi = GetPackageInfo();
			return pi.Get<string> ("versionName");
		}
		
		/// <summary>
		/// Walks from UnityPlayer.currentActivity to the application context and its
		/// PackageManager, then requests this app's PackageInfo by its own package name with the
		/// GET_ACTIVITIES flag; GetAppVersionName_Android reads versionName from the result.
		/// </summary>
		private static AndroidJavaObject GetPackageInfo() {
			AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject context = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
			AndroidJavaObject packageManager = context.Call<AndroidJavaObject> ("getPackageManager");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", 
			                                                                        context.Call<string> ("getPackageName"), 
			                                                                        packageManager.GetStatic<int> ("GET_ACTIVITIES"));
			return packageInfo;
		}
		
		
		
		// ---
		// static関連
		// ---
		// App Dialog
		public static void initTitleAppData() {
			_friend_invite_num = 0;
			_friend_request_receive_num = 0;
			_user_friend_code = string.Empty;
			_app_friend_invite_flg = false;
			
			_app_dialog_fnc_flg = false;
			_app_dialog_view_flg = false;
			_app_dialog_type = 0;
			
			// A list handed out earlier by getRewardList is emptied before the field points at a
			// new list, so old references see neither the old nor any later rewards.
			if(_reward_data_list != null) _reward_data_list.Clear();
			_reward_data_list = new List<RewardData>();
			
			
			_exe_result_type = (int)InviteResultType.NONE;
			
			Common.Log2 ("title Appdata init finish!!");
		}
		
		
		public static void setTitleDBData(Dictionary<string, object> a_result_data, int a_type = DB_TYPE_START)
		{
			if(a_type == DB_TYPE_START)
			{
				// 未招待者が存在有無
				int _chk_invite_user =  0;
				// Each value is unboxed with (int), so it must be stored as a boxed int; a missing
				// key, or a value of another numeric type such as long, throws.
				_chk_invite_user = (int)a_result_data["chk_invite"];
				if(_chk_invite_user > 0)
				{
					setFriendInviteViewFlg( true );
				}
				
				int _review_cnt = 0;
				_review_cnt = (int)a_result_data["chk_review"];
				// Any positive count is written back as 1 through UserData.UpdSetUserData; zero or
				// a negative count writes nothing.
				if(_review_cnt > 0)
				{
					// _review_cnt "1" 初期値開始で「ゲームを終了しました」を表示させる
					Dictionary<string, object> add_data = new Dictionary<string, object>();
					add_data["chk_review"] = 1;
					UserData.UpdSetUserData(add_data);
				}
				
				// WSフレンド関連
				setUserFriendCode( (string)a_result_data["friend_code"] );
				setFriendInviteNum( (int)a_result_data["invite_num"] );
				setRequestRecieveNum( (int)a_result_data["request_receive_num"] );				
			}
			else if(a_type == DB_TYPE_INVITE)
			{
				int result = (int)a_result_data["exe_result"];
				setInviteResult( result );
				
				// ret_item_data is keyed by the decimal strings 0 to Count-1, so two items are
				// read from keys "0" and "1"; a gap in the keys throws KeyNotFoundException.
				Dictionary<string, object> item_data = (Dictionary<string, object>)a_result_data["ret_item_data"];
				
				// The list only exists once initTitleAppData has run; before that the field is
				// null.
				_reward_data_list.Clear();
				
				for(int q = 0;q < item_data.Count;q++)
				{
					string l = Convert.ToString(q);
					Dictionary<string, object> item_list = (Dictionary<string, object>)item_data[l];
					
					RewardData r_data;
					r_data = new RewardData();
					
					r_data._Reward_type = (int)item_list["type"];
					r_data._item_id = (int)item_list["id"];
					r_data._item_num = (int)item_list["num"];
					r_data._item_name = (string)item_list["name"];
					
					_reward_data_list.Add( r_data );
				}
			}
			Common.Log2 ("title data call back finish!!");
		}
		
		
		/// <summary>
		/// Every set method below stores its value and logs it through Common.Log2, and each
		/// matching get method returns the stored value unchanged.
		/// </summary>
		public static void setFriendInviteViewFlg( bool a_set_flg )
		{
			_app_friend_invite_flg = a_set_flg;
			Common.Log2 ("setFriendInviteViewFlg:" + _app_friend_invite_flg);
		}
		
		public static bool getFriendInviteViewFlg()
		{
			return _app_friend_invite_flg;
		}
		
		public static void setAppDialogViewFlg( bool a_set_flg )
		{
			_app_dialog_view_flg = a_set_flg;
			Common.Log2 ("setAppDialogViewFlg:" + _app_dialog_view_flg);
		}
		
		public static bool getAppDialogViewFlg()
		{
			return _app_dialog_view_flg;
		}
		
		public static void setAppDialogFncFlg( bool a_set_flg )
		{
			_app_dialog_fnc_flg = a_set_flg;
			Common.Log2 ("setAppDialogFncFlg:" + _app_dialog_fnc_flg);
		}
		
		public static bool getAppDialogFncFlg()
		{
			return _app_dialog_fnc_flg;
		}
		
		public static void setAppDialogViewType( int a_set_type )
		{
			_app_dialog_type = a_set_type;
			Common.Log2 ("setAppDialogViewType:" + _app_dialog_type );
		}
		
		public static int getAppDialogViewType()
		{
			return _app_dialog_type;
		}
		
		public static void setInputCode( string a_str_code )
		{
			_input_code = a_str_code;
			Common.Log2 ("setInputCode:" + _input_code );
		}
		
		public static string getInputCode()
		{
			return _input_code;
		}
		
		public static void setUserFriendCode( string a_code )
		{
			_user_friend_code = a_code;
			Common.Log2 ("setUserFriendCode:" + _user_friend_code );
		}
		
		public static string getUserFriendCode()
		{
			return _user_friend_code;
		}
		
		public static void setFriendInviteNum( int a_invite_num )
		{
			_friend_invite_num = a_invite_num;
			Common.Log2 ("setFriendInviteNum:" + _friend_invite_num );
		}
		
		public static int getFriendInviteNum()
		{
			return _friend_invite_num;
		}
		
		public static void setRequestRecieveNum( int a_request_receive_num )
		{
			_friend_request_receive_num = a_request_receive_num;
			Common.Log2 ("setRequestRecieveNum:" + _friend_request_receive_num );
		}
		
		public static int getRequestRecieveNum()
		{
			return _friend_request_receive_num;
		}
		
		/// <summary>
		/// Returns the live list, not a copy, so callers see later Clear and Add calls; before
		/// initTitleAppData has run it returns null.
		/// </summary>
		public static List<RewardData> getRewardList()
		{
			return _reward_data_list;
		}
		
		public static void setInviteResult( int a_type )
		{
			_exe_result_type = a_type;
			Common.Log2 ("setInviteResult:" + _exe_result_type );
		}
		
		public static int getInviteResult()
		{
			return _exe_result_type;
		}

		// --- packageInstallCheck ---
		public static bool CheckInstalledPackage(string packageName)
		{
			// found stays false when the list is empty, when nothing matches, and when an
			// exception is caught.
			bool found = false;
			// Attaches the thread to the JVM and opens a local reference frame, which the finally
			// block pops whether or not the scan succeeds.
			AndroidJNI.AttachCurrentThread();
			AndroidJNI.PushLocalFrame(0);
			try {
				using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{	
						using (AndroidJavaObject joPackageManager = joActivity.Call<AndroidJavaObject>("getPackageManager"))
						{
							using (AndroidJavaObject joApplicationInfoList = joPackageManager.Call<AndroidJavaObject>("getInstalledApplications", 0))
							{
								int iCount = joApplicationInfoList.Call<int>("size");
								// Each entry is read through GetPackageName, which pushes and pops
								// its own nested frame, so per-item local references are released
								// inside the loop.
								for(int i = 0; i < iCount; ++i)
								{
									string pkg = GetPackageName(joApplicationInfoList, i);
									// Matching is exact and case-sensitive, and the scan stops at
									// the first hit. Empty names, which GetPackageName also
									// returns after a failure, are skipped; a null packageName
									// throws here, is caught, and gives false.
									if(!string.IsNullOrEmpty(pkg) && packageName.Equals(pkg))
									{
										found = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e) {
				Common.Log2 (e.Message);
			}
			finally {
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}
			return found;
		}
		
		/// <summary>
		/// Reads packageName from the ApplicationInfo at the given index; on any exception it logs
		/// and returns an empty string, which CheckInstalledPackage treats as no match.
		/// </summary>
		public static string GetPackageName(AndroidJavaObject joApplicationInfoList, int index)
		{
			string package = string.Empty;
			AndroidJNI.AttachCurrentThread();
			AndroidJNI.PushLocalFrame(0);
			try {
				using (AndroidJavaObject joApplicationInfo =  joApplicationInfoList.Call<AndroidJavaObject>("get", index))
				{
					package = joApplicationInfo.Get<string>("packageName");
				}
			}
			catch (Exception e) {
				Common.Log2 (e.Message);
				return string.Empty;
			}
			finally {
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}
			return package;
		}
		
		
		
	}
	#endregion
	
}
/// <summary>
/// Empty MonoBehaviour with no members, declared outside the Caution namespace.
/// </summary>
public class SampleGUI : MonoBehaviour {
}
