// Stands in for the I2 Localization asset (namespace I2.Loc): the terms are the English texts in
// Resources/Localization.json, a flat object of term to text that ships with the game (src/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> terms;

        /// <summary>
        /// The term's text; an unknown term gives the term itself.
        /// </summary>
        public static string Get(string term)
        {
            if (terms == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.json");
                terms = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            }
            string text;
            return terms.TryGetValue(term, out text) ? text : term;
        }
    }

    /// <summary>
    /// Shows a term's text in the Text on its game object.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        /// <summary>
        /// The secondary term (for fonts) is unused: the stand-in draws nothing.
        /// </summary>
        public void SetTerm(string primary, string secondary = null)
        {
            GetComponent<Text>().text = ScriptLocalization.Get(primary);
        }
    }
}
