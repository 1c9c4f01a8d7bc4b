/*
 * Subclass of ButtonScene whose Awake, Start and Update only call the base versions, adding no
 * behaviour of its own.
 */
using UnityEngine;

namespace OwnerRoom
{
    public class OwnerRoomMenuIcon : ButtonScene
    {	
        /**
	    * 起動
	    */
	    void Awake()
	    {
            base.Awake();
	    }

        /**
        * アニメーションキーを利用した初期化
        * 起動後の１フレーム目で呼び出される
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
    }
}
