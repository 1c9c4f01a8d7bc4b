/*
 * Runs the login bonus scene: InitScene wires the buttons, starts loading the background and
 * launches a coroutine that requests the login bonus data from the web server. When a bonus is
 * received, SetData builds the LoginBonusInfo list with sorted rewards, starts icon asset loads
 * under the same load key as the background, and marks claimed rewards and today's reward.
 * IsStartSceneOK waits for both the coroutine's _isLoadEnd flag and the asset loads, and
 * StartScene then shows the first bonus. Each button press advances _loginBonusCounter through the
 * list, and once every bonus has been shown the scene fades to the owner room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameLib;


namespace Login
{
    public class LoginManager : CommonManager
    {
        /// <summary>
        /// Shared load key: the background, every reward icon load and the release in DestoryScene
        /// all use it, so IsEndLoadAsset on this key covers all of them at once.
        /// </summary>
        private const string LOAD_CTRL_KEY = "login_bonus";

        [SerializeField]
        private LoginStep1 _step1;

        [SerializeField]
        private LoginStep2 _step2;

        [SerializeField]
        private GameObject _rootAnimationObj;

        [SerializeField]
        private ButtonAction _skipBtn;

        [SerializeField]
        private ButtonAction _endBtn;

        [SerializeField]
        private ButtonAction _bgBtn;

        /// <summary>
        /// Index of the next bonus in _loginBonusList for gotoNext to show; it only ever increases,
        /// so each bonus is shown once.
        /// </summary>
        private int                     _loginBonusCounter  = 0;

        /// <summary>
        /// Set to true at the end of sceneInitCoroutine, after the response is parsed and, when a
        /// bonus was received, after the icon assets have loaded; IsStartSceneOK requires it.
        /// </summary>
        private bool                    _isLoadEnd          = false;

        /// <summary>
        /// Filled by SetData in the order of the server's login_data values; it stays empty when
        /// is_receive is false, which makes the first gotoNext leave the scene straight away.
        /// </summary>
        private List<LoginBonusInfo>    _loginBonusList     = new List<LoginBonusInfo>();


        public override void InitScene()
        {
            // The skip button and the background tap both do the same as the end button: advance
            // to the next bonus.
            _skipBtn.SetActionFunction(skipAnimation);
            _bgBtn.SetActionFunction(skipAnimation);
            _endBtn.SetActionFunction(gotoNext);
            LoadBGAsset(LOAD_CTRL_KEY);
            StartCoroutine("sceneInitCoroutine");
            _isLoadEnd = false;
        }

        private IEnumerator sceneInitCoroutine()
        {
            //ロードの開始
            HttpLoader http_loader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            
            http_loader.Startup();
            http_loader.AddRequest("get_login_bonus", Common.GetWebServerURL("web/login/exe_login_bonus.php"), query1,HttpRequest2.SIMPLE_MODE.NONE, true);
            http_loader.StartRequest();
            // Polls once per frame until every queued request has completed.
            while(!http_loader.IsCmpAll()){
                yield return 0;
            }
            yield return 0;

            Dictionary<string, object> ret_data = http_loader.GetResponceData("get_login_bonus");
            // The response must hold login_bonus_data with next_login_bonus_time, is_receive and,
            // when receiving, login_data, all_reward_data and received; a missing key throws
            // KeyNotFoundException, which stops the coroutine before _isLoadEnd is set.
            Dictionary<string, object> login_bonus_data = (Dictionary<string, object>)ret_data["login_bonus_data"];
            
            // The next bonus time is stored whether or not a bonus is received this time.
            UserData.SetNextLoginBonusDate(TimeManager.String2DateTime(login_bonus_data["next_login_bonus_time"].ToString()));
            bool isReceive = bool.Parse(login_bonus_data["is_receive"].ToString());
            if (isReceive)
            {
                // Waits for SetData to finish first, because it starts the icon loads that the
                // loop below then waits on.
                yield return StartCoroutine(SetData (login_bonus_data));
                while (!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(LOAD_CTRL_KEY))
                    yield return 0;
                //ロードを開始してから2フレーム無いにパネル表示が完了。演出が始まる
                yield return 0;
                
                yield return 0;
            }
            
            _isLoadEnd = true;
        }

        

        /// <summary>
        /// Returns true only when the data coroutine has finished and every asset under
        /// LOAD_CTRL_KEY has loaded; the asset check matters when is_receive is false, since the
        /// coroutine then does not wait for the background.
        /// </summary>
        public override bool IsStartSceneOK()
        {
            if (_isLoadEnd
               && Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(LOAD_CTRL_KEY))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void StartScene()
        {
            // Calls gotoNext directly, so the first bonus appears without a press; with an empty
            // list this already fades to the owner room.
            SetupBG ();
            gotoNext();
        }

        //シーンから離れるときに呼び出されます
        public override void DestoryScene()
        {
            PurchasePlugin.EndPaymentPlugin();
            // Releases every asset loaded under LOAD_CTRL_KEY, the background and reward icons
            // alike.
            Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(LOAD_CTRL_KEY, false);
        }
        
        /// <summary>
        /// Builds the LoginBonusInfo objects and their reward lists from the response.
        /// allRewardData maps each bonus id to its rewards, and every reward's login_bonus_id must
        /// be one of the ids from login_data or the indexer throws. It yields once between starting
        /// the icon loads and marking the rewards.
        /// </summary>
        private IEnumerator SetData(Dictionary<string, object> login_bonus_data)
        {
            //バンドル管理クラス
            GameAssetMgr gamgr = Singleton<GameAssetMgr>.GetInstance();
            
            Dictionary<int, List<LoginBonusReward>> allRewardData = new Dictionary<int, List<LoginBonusReward>>();
            
            Dictionary<string, object> login_bonus_ary = (Dictionary<string, object>)login_bonus_data["login_data"];
            
            foreach(object data in login_bonus_ary.Values){
                LoginBonusInfo info = new LoginBonusInfo((Dictionary<string, object>) data);
                _loginBonusList.Add(info);
                allRewardData[info.Id] = new List<LoginBonusReward>();
            }
            
            Dictionary<string, object> all_reward_data = (Dictionary<string, object>) login_bonus_data["all_reward_data"];
            
            foreach(object data in all_reward_data.Values){
                LoginBonusReward reward = new LoginBonusReward((Dictionary<string, object>) data);
                // Only the first entry is read; the LoginBonusReward constructor adds exactly one.
                LoginBonusReward.OneReward oneReward = reward.RewardList[0];
                
                // Character rewards load an icon from the id split by StdChara.CharaFormat into
                // chara_id, pose and costume; item rewards load by id; any other type starts no
                // load.
                if(oneReward.Type == LoginBonusReward.RewardType.Chara)
                {
                    Dictionary<string, int> chara = StdChara.CharaFormat(oneReward.Id);
                    gamgr.StartLoadAsset_CharaIcon(this, chara["chara_id"], chara["pose"],chara["costume"],LOAD_CTRL_KEY);
                }
                else if(oneReward.Type == LoginBonusReward.RewardType.Item)
                {
                    gamgr.StartLoadAsset_Item(this, oneReward.Id, LOAD_CTRL_KEY);
                }
                
                allRewardData[reward.LoginBonusId].Add(reward);
            }
            
            yield return 0;
            
            Dictionary<string, object> get_reward_data = (Dictionary<string, object>)login_bonus_data["received"];
            
            foreach(int loginBonusId in allRewardData.Keys){
                List<LoginBonusReward> data = allRewardData[loginBonusId];
                
                // Sorts by BonusCount ascending so a reward's list position follows its day order.
                data.Sort(   (a, b) => (a.BonusCount - b.BonusCount));
                // received holds, per bonus id as a string, how many rewards have been claimed
                // including today's; for 3, indexes 0 and 1 are marked already got and index 2
                // becomes today's reward.
                int getRewardCount = int.Parse(get_reward_data[loginBonusId.ToString()].ToString());
                
                for(int i = 0; i < getRewardCount - 1; i++){
                    data[i].IsAlreadyGot = true;
                }
                
                LoginBonusReward RewardToday = data[getRewardCount - 1] ;
                RewardToday.IsTodayGet = true;
                
                
                
                // Attaches the sorted list and today's reward to the matching info, which Setup
                // later passes to both step views.
                foreach(LoginBonusInfo loginBonusInfo in _loginBonusList){
                    if(loginBonusInfo.Id == loginBonusId){
                        loginBonusInfo.RewardList = data;
                        loginBonusInfo.RewardToday = RewardToday;
                        break;
                    }
                }
            }
            
        }
        
        
        
        /// <summary>
        /// Hands the same info to both step views, then activates the root animation object before
        /// playing its Animator, so the animation runs again for each bonus shown.
        /// </summary>
        private void Setup(LoginBonusInfo loginBonusInfo){
            
            _step1.SetData(loginBonusInfo);
            
            _step2.SetData(loginBonusInfo);
            
            
            Animator animator = _rootAnimationObj.GetComponent<Animator>();
            
            _rootAnimationObj.SetActive(true);
            
            animator.Play(0);
            
        }
        
        /// <summary>
        /// Shows the bonus at _loginBonusCounter and advances the counter, or fades to the owner
        /// room once the counter reaches the list count; with two bonuses, StartScene shows the
        /// first, the first press shows the second and the second press leaves.
        /// </summary>
        private void gotoNext(){
            
            if(_loginBonusCounter < _loginBonusList.Count){
                Setup(_loginBonusList[_loginBonusCounter]);
                _loginBonusCounter++;
            }
            else{
                FadeManager.Instance.LoadLevel("ownerroom", 0.2f, -0.2f);
            }
        }
        
        private void skipAnimation(){
            gotoNext();
        }
        
        
        /// <summary>
        /// Header data for one login bonus from login_data; RewardList and RewardToday stay null
        /// until SetData fills them from all_reward_data.
        /// </summary>
        public class LoginBonusInfo{

            public LoginBonusInfo(Dictionary<string, object> data){
                Id          = int.Parse(data["login_bonus_id"].ToString());
                Name        = data["login_bonus_name"].ToString();
                StartDate   = TimeManager.String2DateTime(data["start_date"].ToString());
                EndDate     = TimeManager.String2DateTime(data["end_date"].ToString());
                RewardList  = null;
                RewardToday = null;
            }
            
            public int      Id          {get;set;}
            public string   Name        {get;set;}
            public DateTime StartDate   {get;set;}
            public DateTime EndDate     {get;set;}
            
            public List<LoginBonusReward>  RewardList    {get;set;}
            
            public LoginBonusReward         RewardToday     {get;set;}
        }
        
        /// <summary>
        /// One reward row from all_reward_data: the bonus it belongs to, its day number BonusCount
        /// taken from login_num_count, and a single OneReward. IsAlreadyGot and IsTodayGet start
        /// false and are set by SetData.
        /// </summary>
        public class LoginBonusReward{
            public enum RewardType{
                Chara   = 1,
                Item    = 2
            }
            
            public class OneReward
            {
                public OneReward()
                {
                }
                
                public RewardType Type {get;set;}
                public int Id {get;set;}
                public int Num {get;set;}
            }
            
            private List <OneReward> _list = new List<OneReward>();
            public List<OneReward> RewardList
            {
                get{
                    return _list;
                }
            }
            
            public LoginBonusReward(Dictionary<string, object> data)
            {
                IsTodayGet = false;
                IsAlreadyGot = false;
                LoginBonusId    = int.Parse(data["login_bonus_id"].ToString());
                BonusCount      = int.Parse(data["login_num_count"].ToString());
                OneReward one   = new OneReward();
                // object_type 1 is Chara and 2 is Item; other numbers are kept as they are and
                // match neither the Chara nor the Item branch elsewhere, so no icon is loaded or
                // set for them.
                one.Type        = (RewardType)int.Parse(data["object_type"].ToString());
                one.Id          = int.Parse(data["object_id"].ToString());
                one.Num         = int.Parse(data["object_num"].ToString());
                _list.Add(one);
            }
            
            public int LoginBonusId             {get;set;}
            
            public int BonusCount               {get;set;}
            
            public bool IsTodayGet              {get;set;}
            
            public bool IsAlreadyGot            {get;set;}
        }

    }
}
