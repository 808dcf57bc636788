using System.Collections.Generic;
using System.Linq;
using System.Text;
using Claunia.PropertyList;

namespace Belrorel.Framework.Localization.Readers.Plist
{
    /// <summary>
    /// Reads the texts of a property list whose root is a dictionary of strings.
    /// </summary>
    public static class PlistReader
    {
        public static Dictionary<string, string> Read(string plist)
        {
            var root = (NSDictionary)PropertyListParser.Parse(Encoding.UTF8.GetBytes(plist));
            return root.ToDictionary(entry => entry.Key, entry => ((NSString)entry.Value).Content);
        }
    }
}
