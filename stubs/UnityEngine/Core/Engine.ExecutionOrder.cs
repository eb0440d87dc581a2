// Stand-in for Unity's Script Execution Order project setting (no Unity API): the host sets it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Script type -> order (default 0; lower runs first), as the project's Script Execution
		/// Order settings: scripts woken together (a scene load, an activation) get Awake/OnEnable
		/// in this order, and each frame phase runs in it; equal orders keep hierarchy order.
		/// </summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		private static List<MonoBehaviour> Ordered(IEnumerable<MonoBehaviour> scripts)
		{
			if (ExecutionOrder.Count == 0)
			{
				return scripts.ToList();
			}
			return scripts.OrderBy(mb =>
			{
				int order;
				return ExecutionOrder.TryGetValue(mb.GetType(), out order) ? order : 0;
			}).ToList();
		}
	}
}
