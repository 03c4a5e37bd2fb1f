/*
 * Holds one static label string, set once from K5KyuKwqyI(12136).
 */
namespace MessageStrings
{
	internal class LabelStrings
	{
		public static string Label;

		static LabelStrings()
		{
			Label = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(12136);
		}
	}
}
