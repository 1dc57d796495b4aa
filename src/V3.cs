/*
 * Unity's eight axis vectors as static readonly fields, which no code can reassign.
 */
using UnityEngine;

public static class V3
{
	/// <summary>
	/// Each field copies its value once, when the class initializes.
	/// </summary>
	public static readonly Vector3 up = Vector3.up;
	public static readonly Vector3 down = Vector3.down;
	public static readonly Vector3 zero = Vector3.zero;
	public static readonly Vector3 one = Vector3.one;
	public static readonly Vector3 back = Vector3.back;
	public static readonly Vector3 left = Vector3.left;
	public static readonly Vector3 right = Vector3.right;
	public static readonly Vector3 forward = Vector3.forward;
}
