/*
 * Displays one help list element whose public fields are filled right after it is instantiated.
 * Start copies the non-empty fields into the title text, the detail text and its color, and an
 * image sprite.
 */
using UnityEngine;
namespace helpdetail
{
	public class HelpDetail : MonoBehaviour {

		[SerializeField]
		private TextUnit _detail_title;
		[SerializeField]
		private SpriteRenderer _detail_img;
		[SerializeField]
		private TextUnit _detail_text;

		/// <summary>
		/// Left empty when unset; Start skips each empty field.
		/// </summary>
		public string _title = string.Empty;
		public string _detail = string.Empty;
		public string _img = string.Empty;
		public string _color = string.Empty;
		// Use this for initialization
		void Start () {
			//HelpdetailからAPI経由で取得してきた情報を上記のTitle　Detail Imgに格納して
			//画面に表示させている。
			if(_title != string.Empty){
				_detail_title.SetText(_title);
			}

			if(_detail != string.Empty){
				_detail_text.SetText(_detail);

				//システムカラーの色情報をここで格納させている
				if(_color != string.Empty){
					if( _color == "black" ) {
						_detail_text.SetColor(Color.black);
					} else if( _color == "blue" ) {
						_detail_text.SetColor(Color.blue);
					} else if( _color == "cyan" ) {
						_detail_text.SetColor(Color.cyan);
					} else if( _color == "gray" ) {
						_detail_text.SetColor(Color.gray);
					} else if( _color == "green" ) {
						_detail_text.SetColor(Color.green);
					} else if( _color == "grey" ) {
						_detail_text.SetColor(Color.grey);
					} else if( _color == "magenta" ) {
						_detail_text.SetColor(Color.magenta);
					} else if( _color == "red" ) {
						_detail_text.SetColor(Color.red);
					} else if( _color == "white" ) {
						_detail_text.SetColor(Color.white);
					} else if( _color == "yellow" ) {
						_detail_text.SetColor(Color.yellow);
					}
				}

			}
			//テクスチャ関連の情報を格納させる
			if(_img != string.Empty){
				// The image name is appended to a fixed texture folder path before SpriteManager
				// turns it into a sprite.
				string texture_bundle_name_ = "Texture/Parts/help/" + _img;
				//Textureを取得する為のカテゴリー指定
				
				if (texture_bundle_name_ != string.Empty) {
					//ここでスプライト貼り付けのメソッドに読み込んだ取得先を代入し、SPRITE化してimgに貼り付け
					_detail_img.sprite = SpriteManager.SetSprite(texture_bundle_name_);
					
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
