using UnityEngine;

public static class MathUtil
{
	/// <summary>
	/// Spherical interpolation from i_start to i_target along the shorter arc; i_t is clamped to 0..1.
	/// </summary>
	public static Quaternion slerpRotateTarget( Quaternion i_start, Quaternion i_target, float i_t )
	{
		float t = Mathf.Clamp01( i_t );
		float dot = i_start.x * i_target.x + i_start.y * i_target.y + i_start.z * i_target.z + i_start.w * i_target.w;
		float sign = 1f;
		if( dot < 0f ) {
			dot = -dot;
			sign = -1f;
		}

		float a = 1f - t;
		float b = t;
		// Nearly equal rotations fall back to a linear blend, which avoids dividing by sin(0).
		if( dot < 0.9995f ) {
			float angle = (float)System.Math.Acos( dot );
			float sin = (float)System.Math.Sin( angle );
			a = (float)System.Math.Sin( a * angle ) / sin;
			b = (float)System.Math.Sin( b * angle ) / sin;
		}
		b *= sign;

		Quaternion q = new Quaternion(
			a * i_start.x + b * i_target.x,
			a * i_start.y + b * i_target.y,
			a * i_start.z + b * i_target.z,
			a * i_start.w + b * i_target.w );
		float len = (float)System.Math.Sqrt( q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w );
		return new Quaternion( q.x / len, q.y / len, q.z / len, q.w / len );
	}
}
