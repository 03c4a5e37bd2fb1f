/*
 * Holds one static lookup string, set once from K5KyuKwqyI(11522).
 */
namespace ResourceStrings
{
	internal class LookupStrings
	{
		public static string LookupValue;

		static LookupStrings()
		{
			LookupValue = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(11522);
		}
	}
}
