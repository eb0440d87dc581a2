/*
 * Four scopes, three global time spans plus a friends-only all-time scope.
 */
using UnityEngine;

public enum LeaderboardScope
{
	GlobalAllTime=0,
	GlobalWeek,
	GlobalDay,
	FriendsAllTime
}
