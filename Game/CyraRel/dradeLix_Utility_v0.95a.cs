/*
 * Declares an empty class with no members inside the CyraRel namespace.
 */
namespace CyraRel
{
	public class HTEmpty
	{
	}
}
