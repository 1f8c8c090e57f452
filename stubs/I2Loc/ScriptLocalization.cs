// Stand-in for I2 Localization (I2.Loc namespace): term look-up from script code.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The text of the term (empty for a blank placeholder), or null for an unknown term.</summary>
        public static string Get(string term)
        {
            return LocalizationManager.Lookup(term);
        }
    }
}
