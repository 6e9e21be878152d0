using UnityEngine;

public static class MathUtil
{
	/// <summary>
	/// Spherical interpolation from i_start to i_target along the shorter arc; i_t is clamped to 0..1.
	/// </summary>
	public static Quaternion slerpRotateTarget( Quaternion i_start, Quaternion i_target, float i_t )
	{
		return Quaternion.Slerp( i_start, i_target, i_t );
	}
}
