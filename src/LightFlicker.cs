/*
 * Flickers a light by pulsing its intensity and range along one sine cycle while gliding its
 * object toward random local positions, each effect on its own timer of random length. Slot 0 of
 * the two timer arrays drives the light and slot 1 drives the position. When a cycle ends, that
 * slot is restarted with new random values.
 */
using UnityEngine;

public class LightFlicker : BaseMonoBehaviour
{
	private enum eRange
	{
		LIGHT,
		POSITION,
		MAX
	}

	/// <summary>
	/// Range and intensity read at start; every pulse swings around these base values.
	/// </summary>
	private float m_baseLightRange;
	private float m_baseIntensity;
	public float m_lightRangeMin;
	public float m_lightRangeMax;
	public float m_intensityRange;
	public float m_lightRangeAttenuation = 2f;
	public Vector3 m_positionRange;
	private Vector3 m_startPosition;
	private Vector3 m_endPosition;
	private float[] m_timerTotal;
	private float[] m_timerMoveFix;
	public float m_timerPositionMin;
	public float m_timerPositionMax;
	public float m_timerLightRangeMin;
	public float m_timerLightRangeMax;
	private float m_lightRangeFix;

	protected override void _Start()
	{
		m_baseLightRange = base.light.range;
		m_baseIntensity = base.light.intensity;
		m_timerTotal = new float[2];
		m_timerMoveFix = new float[2];
		SetFlickerPosition();
	}

	protected override void _OnDestroy()
	{
	}

	protected override void _Update()
	{
		UpdateFlickerLightRangeAndFlickerIndensity();
		UpdateFlickerPosition();
	}

	private void UpdateFlickerLightRangeAndFlickerIndensity()
	{
		int lightSlot = 0;
		m_timerTotal[lightSlot] += Time.deltaTime;
		// On the first update the light duration is still 0, so with a positive frame time this
		// gives infinity. f then clamps to 1 and the light cycle at once gets its first random
		// duration and range swing.
		float inverseDuration = 1f / m_timerMoveFix[lightSlot];
		float f = inverseDuration * m_timerTotal[lightSlot];
		if (f >= 1f)
		{
			f = 1f;
		}
		// One full sine period per cycle: 0 at the start, +1 at a quarter, -1 at three quarters,
		// back to 0 at the end.
		float pulse = Mathf.Sin(6.2831855f * f);
		base.light.intensity = m_baseIntensity + pulse * m_intensityRange;
		// The shrinking half is divided by the attenuation, e.g. base range 10, swing 4 and
		// attenuation 2 give a peak of 14 and a dip to 8.
		if (pulse < 0f)
		{
			base.light.range = m_baseLightRange + pulse * m_lightRangeFix / m_lightRangeAttenuation;
		}
		else
		{
			base.light.range = m_baseLightRange + pulse * m_lightRangeFix;
		}
		if (f >= 1f)
		{
			SetFlickerLightRange();
		}
	}

	private void UpdateFlickerIntensity()
	{
	}

	private void UpdateFlickerPosition()
	{
		int positionSlot = 1;
		m_timerTotal[positionSlot] += Time.deltaTime;
		float inverseDuration = 1f / m_timerMoveFix[positionSlot];
		float t = inverseDuration * m_timerTotal[positionSlot];
		if (t >= 1f)
		{
			t = 1f;
		}
		base.transform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, t);
		if (t >= 1f)
		{
			SetFlickerPosition();
		}
	}

	private void SetFlickerPosition()
	{
		int positionSlot = 1;
		m_timerTotal[positionSlot] = 0f;
		m_timerMoveFix[positionSlot] = Random.Range(m_timerPositionMin, m_timerPositionMax);
		// The next move starts from wherever the object is now, so consecutive moves join without
		// jumps.
		m_startPosition = base.transform.localPosition;
		// The target is an absolute local position around the origin, not an offset from the
		// start, and y reaches only half as far down as up (a y range of 2 gives -1 to 2).
		m_endPosition = new Vector3(Random.Range(0f - m_positionRange.x, m_positionRange.x), Random.Range(0f - m_positionRange.y / 2f, m_positionRange.y), Random.Range(0f - m_positionRange.z, m_positionRange.z));
	}

	private void SetFlickerLightRange()
	{
		int lightSlot = 0;
		m_timerTotal[lightSlot] = 0f;
		m_timerMoveFix[lightSlot] = Random.Range(m_timerLightRangeMin, m_timerLightRangeMax);
		m_lightRangeFix = Random.Range(m_lightRangeMin, m_lightRangeMax);
	}

	protected override void _FixedUpdate()
	{
	}

	protected override void _LateUpdate()
	{
	}
}
