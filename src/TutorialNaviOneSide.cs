/*
 * Shows a tutorial message beside one navigator character: Setup finds one child object per
 * character under _naviObj, activates only the chosen one and sets the text, while Show and Hide
 * toggle the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialNaviOneSide : MonoBehaviour {
    // チュートリアルキャラ
    public enum NAVI_CHARA_ID
    {
        NAVI_00,
        NAVI_01,

        NUM,
    }

    [SerializeField]
    private TextUnit _msg;
    [SerializeField]
    private GameObject _naviObj;
    [SerializeField]
    private List<GameObject> _naviList;

    public void Setup(string text, int msgLine = 10, int navi_id = 0 )
    {
        for( int i=0; i < (int)NAVI_CHARA_ID.NUM; ++i ){
            // キャラごとの画像オブジェクトを取得する
            GameObject root = Common.GetFindGameObj_formPath( _naviObj , string.Format( "sd_{0:D4}",i ) )  ;
            _naviList.Add( root );
        }

        // Everything in _naviList is hidden first, so a navi_id outside the list leaves every
        // character hidden.
        for (int i = 0; i < _naviList.Count; i++) {
            _naviList[i].SetActive( false );

            if( navi_id == i ) {
                _naviList[i].SetActive( true );
            }
        }

        _msg.SetText2(text, msgLine, false);
    }

    public void Show()
    {
        this.gameObject.SetActive( true );
    }

    public void Hide()
    {
        this.gameObject.SetActive( false );
    }
}
