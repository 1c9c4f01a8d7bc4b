/*
 * Holds fixed layout values for the name input box, an 8-character limit for both name kinds, and
 * a static change type that every caller shares until it is set again.
 */
using GameLib;


namespace NameChange
{
    public static class StdNameChange 
    {
        public const int INPUT_BOX_X = 150;
        public const int INPUT_BOX_Y = 278;
        public const int INPUT_BOX_WIDTH = 550;
        public const int INPUT_BOX_HEIGHT = 50;
        public const int INPUT_FONT_SIZE = 36;
        public const int INPUT_STRING_LIMIT = 8;
        public const int INPUT_STRING_LIMIT_OWNER = 8;
        private static int _type = 0;


        /// <summary>
        /// Calling with no argument resets the type to 0.
        /// </summary>
        public static void setChangeType(int _t = 0)
        {
            _type = _t;
        }

        public static int getChangeType()
        {
            return _type;
        }
    }
}
