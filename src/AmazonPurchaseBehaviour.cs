using UnityEngine;
using Amazing;
using Amazing.Unity;

/// <summary>
/// Empty component with no behavior of its own.
/// </summary>
public class AmazonPurchaseBehaviour : MonoBehaviour
{
}
