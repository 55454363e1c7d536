/*
 * Holds one reply value: an integer count of invited users.
 */
using P31RestKit;

public class API_maingame_inviteUserToQuest : ApiParserBase
{

	public class result
	{
		public int invitedUserCount;
	}
}
