using System.Collections.Generic;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.Framework.Services.Abstractions;
using UnityEngine;

namespace Belrorel.Framework.Services
{
    /// <summary>
    /// Texts read from a property list under Resources.
    /// </summary>
    public class PlistLocalization : ILocalization
    {
        private readonly Dictionary<string, string> texts;

        /// <param name="resourcePath">Path of the property list, relative to a Resources folder.</param>
        public PlistLocalization(string resourcePath)
        {
            texts = PlistReader.Read(Resources.Load<TextAsset>(resourcePath).text);
        }

        /// <summary>
        /// The text of the key, or the key itself when it has no text.
        /// </summary>
        public string GetText(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
