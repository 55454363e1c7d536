/*
 * Holds one reply value, an integer errorCode.
 */
using P31RestKit;

public class API_present_review : ApiParserBase
{

	public class result
	{
		public int errorCode;
	}
}
