/*
 * Shows a web page in a native WebView overlay fitted inside the main camera's viewport, and hides
 * it again. OpenWebPageWindow builds the full URL, creates and initialises one WebViewObject on
 * its first call and reuses it afterwards, then loads the page, sets margins and makes it visible.
 * CloseWebView only hides that same object, so it needs OpenWebPageWindow to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebView : MonoBehaviour
{
    //今回呼び出しファイルのパス格納用変数
    private string _file_path = "";

    //WebView表示のために生成されたオブジェクトのコンポーネント参照をキャッシュしておくための変数
    private WebViewObject webViewObject;

    //上下左右マージンを指定するためのint変数
    [SerializeField]
    private int _addMargin = 0;

	[SerializeField]
	private int _marginVertical = 50;

	[SerializeField]
    private int _marginHorizontal = 150;



    /// <summary>WebPageオープンWindow</summary>
    /// <parem name="string">URL</parem>
    public void OpenWebPageWindow(string url)       
    {
        //今回のOpen対象のファイルのパスの先頭URL部分を、ドメイン情報から取得して格納する
        if (url.IndexOf("/html/") > 0)      //URLの途中に "/html/"絶対パスがある場合は、先頭URL部分をJsonから取得
        {
            _file_path = Common.GetInformationServerURL(url);
        }
        else        //ない場合は、後ろ側ファイル名は相対パスになっているので、
        {
            // An index of 0 counts as absent here, so a URL beginning with "/html/" is also
            // prefixed with RequestDomain.
            _file_path = Common.RequestDomain + url;   //"/html/"パスを先頭URLに追加する。
        }

        //WebView表示プログラムを開始します
        if (webViewObject == null)
        {
            webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
          
            // Runs once per created object and before LoadURL below.
            webViewObject.Init();
        }

		// Get DeviceScreen' size
		int width_cm = Camera.main.pixelWidth;
		int height_cm = Camera.main.pixelHeight;
		int width = Screen.width;
		int height = Screen.height;

		// Set margin
		int marginH = _marginHorizontal;
		// Eight percent of screen width, e.g. 1920 gives 153 pixels.
		marginH = (int)( width * 0.08f );
		// Half the screen-to-camera height gap plus _marginVertical, e.g. (1080 - 1000) / 2 + 50 =
		// 90; a nonzero _addMargin is a percentage of screen height added to the bottom only, e.g.
		// 10 on 1080 adds 108.
		int marginV = ( height - height_cm ) / 2 + _marginVertical;


		Common.Log("WebView sc_width: " + width);
		Common.Log("WebView cm_width: " + width_cm);
		Common.Log("WebView margin: " + marginH);
        //付加マージンをピクセルに変換
		int _addMargin_Pixel = (int)(height * (_addMargin / 100f));
            //リンク先のURLをセットする
            webViewObject.LoadURL(_file_path);


        //付加マージンの有無で挙動を分岐
        if (_addMargin != 0)
        {
            //ビューのサイズを指定(該当箇所のビューに他オブジェクトが被っていた場合、WebViewの場合はその上に描画されるので注意)
		   webViewObject.SetMargins(22, marginV, marginH, marginV + _addMargin_Pixel);
        }
        else
        {
            //ビューのサイズを指定(デフォルト)
		    webViewObject.SetMargins(22, marginV, marginH, marginV + _addMargin);
        }

        //上記の情報で、WebViewを表示する
        webViewObject.SetVisibility(true);
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {			
    }

    public void CloseWebView()
    {
        webViewObject.SetVisibility(false);
    }
}
