/*
 * Declares MenuManager with no members of its own; everything it has comes from
 * SingletonMonoBehaviour2<MenuManager>.
 */
using UnityEngine;

namespace Menu
{
    public class MenuManager : SingletonMonoBehaviour2<MenuManager>
    {
    }
}
