/*
 * Holds one reply: an integer result and an integer point value.
 */
using P31RestKit;

public class API_maingame_sendYell : ApiParserBase
{

	public class result
	{
		public int yellResult;
		public int yellPt;
	}
}
