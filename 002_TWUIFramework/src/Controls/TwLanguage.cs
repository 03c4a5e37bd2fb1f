namespace TWUIFramework.Controls
{
    public static class TwLanguage
    {
        /// <summary>
        /// Product whose registry key holds the chosen language.
        /// </summary>
        public enum RegistryLanguageProductId
        {
            TSScanScanner
        }
    }
}
