/*
 * Placeholder input with no behaviour beyond the base position and size defaults.
 */
using UnityEngine;

public class DebugInputDummy : DebugInputBase
{
}
