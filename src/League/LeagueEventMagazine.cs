/*
 * An empty Unity component with no fields or behavior of its own.
 */
using UnityEngine;

namespace League{
public class LeagueEventMagazine : MonoBehaviour{
}

}
