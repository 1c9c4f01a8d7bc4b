/*
 * Declares a component with no members of its own; all it does comes from its
 * SingletonMonoBehaviour2 base.
 */
using UnityEngine;

public class _ConfirmAdvReward : SingletonMonoBehaviour2<_ConfirmAdvReward> {
}
