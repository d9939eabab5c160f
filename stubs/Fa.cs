// Stand-in for the third-party Persian text-fixer plug-in (System.Collections.Fa): it returns the text in display
// order for a left-to-right renderer, its characters reversed; letter joining is not rebuilt.
using System.Linq;

namespace System.Collections
{
    public static class Fa
    {
        public static string faConvert(string text) => string.Concat(text.Reverse());
    }
}
