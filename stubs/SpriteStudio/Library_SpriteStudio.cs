// Stand-in for the SpriteStudio 5 player library's callback type (Library_SpriteStudio): the
// end-of-play callback, given the playing object.
using UnityEngine;

namespace Library_SpriteStudio
{
    public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);
}
