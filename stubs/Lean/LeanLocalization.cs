// Stand-in for Lean Localization (Lean.Localization): the current language and phrase look-up, read from Resources/Localization/phrases.json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        public const string DefaultLanguage = "Vietnamese";
        static string currentLanguage = DefaultLanguage;
        static Dictionary<string, Dictionary<string, string>> phrases;

        public static event Action OnLocalizationChanged;

        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                value ??= "";
                if (value == currentLanguage) return;
                currentLanguage = value;
                OnLocalizationChanged?.Invoke();
            }
        }

        static Dictionary<string, Dictionary<string, string>> Phrases
        {
            get
            {
                if (phrases != null) return phrases;
                // Phrases come from a JSON text asset keyed by language, then phrase name, whereas
                // Lean Localization builds them from phrase and source objects in the project.
                var asset = Resources.Load<TextAsset>("Localization/phrases");
                if (asset == null) return new Dictionary<string, Dictionary<string, string>>();
                return phrases = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text)
                    ?? new Dictionary<string, Dictionary<string, string>>();
            }
        }

        static bool TryGet(string language, string name, out string text)
        {
            text = null;
            return name != null && language != null && Phrases.TryGetValue(language, out var d) && d.TryGetValue(name, out text);
        }

        /// <summary>The phrase in the current language; else, when useDefaultLanguage, in the default language; else fallback.</summary>
        public static string GetTranslationText(string name, string fallback = null, bool useDefaultLanguage = false)
        {
            if (TryGet(currentLanguage, name, out var text)) return text;
            if (useDefaultLanguage && TryGet(DefaultLanguage, name, out text)) return text;
            return fallback;
        }
    }
}
