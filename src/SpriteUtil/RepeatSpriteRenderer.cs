using UnityEngine;
namespace SpriteUtil
{
    /// <summary>
    /// Scrolls the texture window horizontally by _dx pixels every frame, creating a new Sprite
    /// each frame.
    /// </summary>
    public class RepeatSpriteRenderer : MonoBehaviour
    {
        [SerializeField]
        float _dx;

        SpriteRenderer _spr;
        float _nowDx;
        Sprite _lastSprite;

        Texture2D _useTexture;
        Rect _defaultRect;

        // Use this for initialization
        void Start()
        {
            _spr = gameObject.GetComponent<SpriteRenderer>();
            Sprite src = _spr.sprite;
            _useTexture = src.texture;
            _defaultRect = src.rect;
        }

        // Update is called once per frame
        void Update()
        {
            Rect newRect = _defaultRect;
            _nowDx += _dx;
            // Wraps the offset after one full width so the rect stays near the source. A negative
            // _dx wraps back by one full width as well.
            if (_nowDx > newRect.width)
            {
                _nowDx -= newRect.width;
            }
            else if (_nowDx < 0f)
            {
                _nowDx += newRect.width;
            }
            float dx = _nowDx;
            newRect.x += dx;

            Sprite src = _spr.sprite;
            Sprite newSprite = Sprite.Create(_useTexture, newRect, new Vector2(0.5f, 0.5f), src.pixelsPerUnit);
            _spr.sprite = newSprite;
            if (_lastSprite != null)
            {
                Destroy(_lastSprite);
            }
            _lastSprite = newSprite;
        }

    }
}
