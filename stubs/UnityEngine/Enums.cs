// Stand-in for Unity's small enums that the game's code names.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13, Space = 32, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightControl = 305, LeftControl = 306
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>
    /// Only Normal here; Unity's FontStyle also has Bold, Italic, BoldAndItalic.
    /// </summary>
    public enum FontStyle { Normal }

    public enum TextAlignment { Left, Center, Right }

    public enum TextureFormat { ARGB4444 = 2, RGB24 = 3 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2 }

    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public enum SendMessageOptions { DontRequireReceiver = 1 }
}
