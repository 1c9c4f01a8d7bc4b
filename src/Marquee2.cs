/*
 * Forwards text to a Marquee2TextEffect on the same object. Each frame it also marks the UI Text
 * on the same object dirty while the text is non-empty, so the Text is rebuilt every frame. Both
 * components are looked up on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLib;

public class Marquee2 : MonoBehaviour
{
    /// <summary>
    /// Text流す
    /// </summary>
    public void SetText( string text )
    {
        MarqueeEffect.Init( text );
    }

    private Marquee2TextEffect _marquee2TextEffect;

    Marquee2TextEffect MarqueeEffect
    {
        get
        {
            if( _marquee2TextEffect == null )
            {
                _marquee2TextEffect = GetComponent<Marquee2TextEffect>();
            }

            return _marquee2TextEffect;
        }
    }

    private Text _textMessage;

    Text TextMessage
    {
        get
        {
            if( _textMessage == null )
            {
                _textMessage = GetComponent<Text>();
                // Registration with GameMgr happens only when the Text is first looked up, because
                // after that the cached field is non-null.
                GameMgr.GetInstance().AddCanvasText( _textMessage );
            }

            return _textMessage;
        }
    }

    void Update()
    {
        // Empty or null text skips the per-frame rebuild.
        if( string.IsNullOrEmpty( TextMessage.text ) ) return;

        TextMessage.SetAllDirty();
    }
}
