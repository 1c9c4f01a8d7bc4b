/*
 * Stores one optional Action, replaced by each SetCallbackAnimationFinish call, and invokes it
 * from onAnimationFinish; with none set, that call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class AnimationCallback : MonoBehaviour {

    private Action _func_animation_finish;

    public void SetCallbackAnimationFinish( Action a_func = null ){
        _func_animation_finish = a_func;

    }

    public void onAnimationFinish( ){
        if ( _func_animation_finish != null ){
            _func_animation_finish( );
        }
    }
}
