/*
 * Subclass of RingScroll that keeps the base Awake, Start and Update. After base Start, it turns
 * the ring to 102.2 degrees about the Z axis.
 */
using UnityEngine;

namespace OwnerRoom 
{
    public class OwnerRoomMenuList : RingScroll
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

            _trans.SetRotate(new Vector3(0.0f, 0.0f, 102.2f));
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
