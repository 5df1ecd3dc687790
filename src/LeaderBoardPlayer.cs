/*
 * A player as the leaderboard shows one: name, rank (text shown as is), best distance and the
 * Facebook id whose photo goes with the row.
 */
public class LeaderBoardPlayer
{
	public string Name { get; set; }
	public string Rank { get; set; }
	public int Distance { get; set; }
	public string FbID { get; set; }
}
