using UnityEngine;

//-----------------------------------------------
/*!
  * @brief API key pair from the game server
  *
  * Reply: two lines, the secret key then the answer key.
  */
//-----------------------------------------------
public class KeyAPI : BaseAPIVege
{
	private string m_secretKey = string.Empty;
	private string m_answerKey = string.Empty;

	public string GetSecretKey {
		get { return m_secretKey; }
	}

	public string GetAnswerKey {
		get { return m_answerKey; }
	}

	protected override string GetEndPoint()
	{
		return "api/key";
	}

	protected override bool Parse( string i_text )
	{
		string[] lines = i_text.Trim().Split( '\n' );
		if( lines.Length != 2 ) {
			return false;
		}
		string secretKey = lines[0].Trim();
		string answerKey = lines[1].Trim();
		if( secretKey == string.Empty || answerKey == string.Empty ) {
			return false;
		}
		m_secretKey = secretKey;
		m_answerKey = answerKey;
		return true;
	}
}
