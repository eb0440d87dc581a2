public class HiScoreTableDataFriends : HiScoreTableData
{
    public HiScoreTableDataFriends()
    {
    }
}
