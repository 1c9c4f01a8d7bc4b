/*
 * Confirm window built on ConfirmBase that shows an item icon, a character icon, the level,
 * rarity, name and parameter texts, each filled by its own setter. Init must be called before use:
 * it runs base.Awake, binds the close button to HideWindow and leaves the window hidden.
 * ShowWindow and HideWindow toggle visibility through the base On and Off. Every setter writes
 * into references assigned in the inspector, so any index argument must lie within the assigned
 * array.
 */
using UnityEngine;
using static StdChara;

namespace OwnerRoom
{
    public class OwnerRoomOverConfirm : ConfirmBase
    {
        /// <summary>
        /// SetWords writes into these slots by index.
        /// </summary>
        [SerializeField] private TextUnit[] _words;
        [SerializeField] private SpriteRenderer _item_icon;
        [SerializeField] private SpriteRenderer _chara_icon;
        [SerializeField] private CharaLv _lv;
        [SerializeField] private SpriteRenderer _rarity;
        [SerializeField] private TextUnit _chara_name;
        [SerializeField] private GameObject[] _player_param_icon;
        [SerializeField] private GameObject[] _staff_param_icon;
        [SerializeField] private TextUnit[] _chara_param;
        [SerializeField] private ButtonAction _btn_close;

        /**
	    * 起動
	    */
	    void Start()
	    {
            base.Start();
	    }
	
	    /**
	    * 毎フレーム更新
	    */
	    void Update()
	    {
            base.Update();
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Awake is run here explicitly through base.Awake, so Init performs the base setup.
            base.Awake();

            // The close button's decision state is cleared, then a handler is added that hides
            // this window.
            _btn_close.SetDecisionState(ButtonAction.State.NONE);
            _btn_close.AddActionFunction(
                delegate
                {
                    HideWindow();
                }
            );

             //非表示
            base.Off();
        }





        /// <summary>
        /// ウィンドウ表示
        /// </summary>
        public void ShowWindow()
        {
            base.On();
        }

         /// <summary>
         /// ウィンドウ非表示
         /// </summary>
        public void HideWindow()
        {
            base.Off();
        }


        /// <summary>
        /// セット文言 (左側の■□__／___の文言)
        /// </summary>
        /// <param name="index">インデックス番号 ※アート指定</param>
        /// <param name="text">表示する文字列</param>
        public void SetWords(int index,string text)
        {
            // An index outside _words throws IndexOutOfRangeException.
            _words[index]._text = text;
        }


         /// <summary>
         /// セットアイテムアイコン
         /// </summary>
         /// <param name="object_id">A_object_i
         /// クラスでリソースパスを決定し、スプライトを取得する</param>
        public void SetItemIcon(long object_id)
        {
            //引数へのパスを取得
            string path = Resource.GetPath(Resource.Type.Item,Resource.Kind.Middle,(int)object_id,0,0);

            //引数のパスからスプライトを取得
            Sprite sprite = SpriteManager.SetSprite(path);

            //生成したスプライトをセット
            _item_icon.sprite = sprite;
        }

        

        

        /// <summary>
        /// セットキャラアイコン
        /// </summary>
        /// <param name="object_id">C_chara_id</param>
        public void SetCharaIcon(long object_id)
        {
            //引数へのパスを取得
            string path = Resource.GetPath(Resource.Type.Chara, Resource.Kind.Middle, (int)object_id, 0, 0);

            //引数のパスからスプライトを取得
            Sprite sprite = SpriteManager.SetSprite(path);

            //生成したスプライトをセット
            _chara_icon.sprite = sprite;
        } 



        
        /// <summary>
        /// キャラクターのレベルをセット
        /// </summary>
        /// <param name="num">キャラのレベル</param>
        public void SetCharaLevel(int num)
        {
            // Puts the level on the "front" sorting layer at order 8 before setting the value.
            _lv.SetLayerName("front");//レイヤー順のプロパティにフロント固定を指定
            _lv.SetOrder(8);
            _lv.SetLv(num);
        }


        /// <summary>
        /// セットレアリティ
        /// </summary>
        /// <param name="rarity">StdChara.RARITY型</param>
        public void SetRarity(StdChara.RARITY rarity,int rank)
        {
            // This GetPath overload returns a string array, and its first two elements are passed
            // to SetSprite.
            string[] path = Resource.GetPath(Resource.Type.CharaRarity, Resource.Kind.Small, rarity, rank);
            Sprite sprite = SpriteManager.SetSprite(path[0],path[1]);
            _rarity.sprite = sprite;
        }


        /// <summary>
        /// キャラクターの名前をセットする
        /// </summary>
        /// <param name="chara_name">キャラクター名</param>
        public void SetCharaName(string chara_name)
        {
            _chara_name._text = chara_name;
        }

        /// <summary>
        /// キャラクターのパラメータ数値セット
        /// </summary>
        /// <param name="index">どのパラメータ数値か指定</param>
        /// <param name="param_num">パラメータ数値をセットする</param>
        public void SetCharaParam(int index,string param_num)
        {
            // An index outside _chara_param throws IndexOutOfRangeException.
            _chara_param[index]._text = param_num;
        }


        /// <summary>
        /// プレイヤーパラメータのアイコン制御
        /// </summary>
        public void ActivePlayerParamIcon()
        {
            // Icons are only ever switched on here. Calling both this and ActiveStaffParamIcon
            // leaves both sets visible.
            foreach (GameObject obj in _player_param_icon)
            {
                obj.SetActive(true);
            }
        }

        public void ActiveStaffParamIcon()
        {
            foreach (GameObject obj in _staff_param_icon)
            {
                obj.SetActive(true);
            }
        }
    }
}
