/// <summary>
/// Declares an empty subclass of HiScoreTableData that adds no members.
/// </summary>
public class HiScoreTableDataFriends : HiScoreTableData
{
}
