/// <summary>
/// Plain record for a sound bank: its name, ID, bank type and file names; InvalidBankID is -1.
/// </summary>
public class SoundBank
{
	public enum Type : byte
	{
		Bundle = 0,
		AssetBundle,

		Num,
	};

	public const int InvalidBankID  = -1;

	public string	m_Name;
	public int		m_ID;
	public Type		m_Type;
	public string[] m_Files;

	public SoundBank(string name, int id, Type type, string[] files)
	{
		m_Name  = name;
		m_ID    = id;
		m_Type  = type;
		m_Files = files;
	}
}
