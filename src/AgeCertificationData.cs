// Age certification: the chosen age range and the real money spent since StartTime (saved as SaveAgeCertification)
public class AgeCertificationData
{
	private int		m_ageRange = AppDefine.AGE_CERTIFICATION_RANGE_NONE;
	private long	m_startTime = 0;
	private int		m_useRealMoney = 0;

	public int AgeRange
	{
		get { return m_ageRange; }
		set { m_ageRange = value; }
	}

	// Seconds of the certification; a new start begins a new month, so the spending counts from zero
	public long StartTime
	{
		get { return m_startTime; }
		set { m_startTime = value; m_useRealMoney = 0; }
	}

	public int UseRealMoney
	{
		get { return m_useRealMoney; }
		set { m_useRealMoney = value; }
	}

	public void Reset()
	{
		m_ageRange = AppDefine.AGE_CERTIFICATION_RANGE_NONE;
		m_startTime = 0;
		m_useRealMoney = 0;
	}
}
