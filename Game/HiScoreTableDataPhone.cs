/*
 * Subclass of HiScoreTableData that adds nothing, so it inherits all of that class's behaviour.
 */
using UnityEngine;

public class HiScoreTableDataPhone:HiScoreTableData
{
}
