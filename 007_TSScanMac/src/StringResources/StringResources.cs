// Placeholder for the product's hidden string table, which is not in these sources: it decodes
// nothing and holds no text. Each id comes back as its own number, written as text.
namespace StringResources
{
    internal static class StringResources
    {
        internal static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
