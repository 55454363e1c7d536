/*
 * Holds one reply: an integer result plus a title and text.
 */
using P31RestKit;

public class API_maingame_resignQuest : ApiParserBase
{

	public class result
	{
		public int resignResult;
		public string freeTextTitle;
		public string freeText;
	}
}
