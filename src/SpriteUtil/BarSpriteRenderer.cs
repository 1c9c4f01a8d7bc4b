/*
 * Shows a gauge by cropping the SpriteRenderer's original sprite to a fraction of its width or
 * height. Property setters only mark the bar dirty, and Update rebuilds it once that frame;
 * UpdateSprite may also be called directly. Val is clamped into MinVal..MaxVal, and GetRate turns
 * it into 0..1. A new Sprite is then made from the cached texture and rect, with the pivot on the
 * left or bottom edge so the bar shrinks toward it.
 */
using UnityEngine;
namespace SpriteUtil
{
    public class BarSpriteRenderer : MonoBehaviour
    {
        public enum DIR
        {
            HORIZONTAL, VERTICAL
        }

        SpriteRenderer _spr;
        Texture2D _useTexture;
        Rect _defaultRect;

        bool _isNeedUpdate;

        float _val = 100;
        public float Val { get { return _val; }
            set { _val = value; _isNeedUpdate = true; }
        }
        float _maxVal = 100;
        public float MaxVal { get { return _maxVal; }
            set { _maxVal = value; _isNeedUpdate = true; }
        }
        float _minVal;
        public float MinVal { get { return _minVal; }
            set { _minVal = value; _isNeedUpdate = true; }
        }
        /// <summary>
        /// A value of 0.756 gives Val 75 out of 100; the cast drops the fraction.
        /// </summary>
        public float Percent {set{
                this.Val = (int)(value*100.0f);
                this.MaxVal = 100.0f;
                this.MinVal = 0.0f;
                _isNeedUpdate = true;
            }
        }
        DIR _dir;
        public DIR Dir { get { return _dir; }
            set { _dir = value; _isNeedUpdate = true; }
        }

        bool _init_flg = false;
        /// <summary>
        /// Runs once: the source rect must be read before the first crop replaces the sprite, or
        /// later bars would be cut from an already cut rect.
        /// </summary>
        void Init()
        {
            if (_init_flg)
            {
                return;
            }

            _spr = gameObject.GetComponent<SpriteRenderer>();
            Sprite src = _spr.sprite;
            _useTexture = src.texture;
            _defaultRect = src.rect;

            _init_flg = true;
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        // Update is called once per frame
        void Update()
        {
            if (_isNeedUpdate)
            {
                UpdateSprite();
                _isNeedUpdate = false;
            }
        }
        public void UpdateSprite()
        {
            Init();

            // Clamping writes through Val and sets the dirty flag again; Update clears it right
            // after, but a direct call leaves one extra rebuild for the next frame.
            if (Val >= MaxVal)
            {
                Val = MaxVal;
            }
            else if (Val <= MinVal)
            {
                Val = MinVal;
            }

            float per = GetRate();

            Rect newRect = _defaultRect;

            Vector2 pivot = new Vector2(0.5f, 0.5f);
            if (_dir == DIR.HORIZONTAL)
            {
                newRect.width = newRect.width * per;
                pivot = new Vector2(0.0f, 0.5f);
            }
            else if (_dir == DIR.VERTICAL)
            {
                newRect.height = newRect.height * per;
                pivot = new Vector2(0.5f, 0.0f);
            }

            Sprite src = _spr.sprite;
            Sprite newSprite = Sprite.Create(_useTexture, newRect, pivot, src.pixelsPerUnit);
            _spr.sprite = newSprite;
        }

        public void SetParam(int a_now, int a_max, DIR a_dir = DIR.HORIZONTAL)
        {
            this.Val = a_now;
            this.MaxVal = a_max;
            this.Dir = a_dir;
        }
        public void SetParam(int a_now, int a_max, int a_min, DIR a_dir = DIR.HORIZONTAL)
        {
            this.Val = a_now;
            this.MaxVal = a_max;
            this.MinVal = a_min;
            this.Dir = a_dir;
        }
        public float GetRate()
        {
            // Val 30 between 10 and 50 gives 20 / 40 = 0.5. The result is 0 whenever Val or MaxVal
            // is 0 or less, even inside the range.
            if(Val < MinVal)
            {
                return 0.0f;
            }
            else if (Val > MaxVal)
            {
                return 1.0f;
            }
            else {
                if (Val > 0 && MaxVal > 0)
                {
                    return (float)(Val - MinVal) / (float)(MaxVal - MinVal);
                }
                return 0.0f;
            }
        }
    }
}
