/*
 * Card grades with implicit values from zero in declared order: C, B, A, S, R.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum CardGrade {

		C ,
		B ,
		A ,
		S		,
		R		,
	}
}
