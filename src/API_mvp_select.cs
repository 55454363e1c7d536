/*
 * Holds one reply value, the integer selection result.
 */
using P31RestKit;

public class API_mvp_select : ApiParserBase
{

	public class result
	{
		public int selectResult;
	}
}
