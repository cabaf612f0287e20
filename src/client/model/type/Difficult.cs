/*
 * Difficulty levels valued 0 to 2 in declared order EASY, NORMAL, HARD.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum Difficult
	{
		EASY		,
		NORMAL		,
		HARD		,
	}
}
