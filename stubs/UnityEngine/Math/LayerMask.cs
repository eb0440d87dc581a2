// Stand-in for Unity 4's UnityEngine.LayerMask (a bit mask of layers, used as an int).
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_mask = intVal;
			return mask;
		}
	}
}
