namespace MGDef
{
	/// <summary>
	/// ユニットの性別 (GENDERCODE)
	/// </summary>
	public enum UNIT_GENDER_TYPE
	{
		MALE = 0,
		FEMALE = 1,
	}
}
