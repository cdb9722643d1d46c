/*
 * Models for a JSON mapping, read with Newtonsoft.Json, that gives Bronze, Silver and Gold values
 * for gradients, card images, font colors and work rates under a "17" key. FifaMapping holds a
 * Fifa17Mapping. Its Card splits into a mini and a large CardMapping plus a FontColorMapping. Each
 * of these has rare entries keyed by string and one non-rare entry. The three value classes each
 * expose a For(Quality) selector that returns the matching member, or an empty value for any other
 * Quality.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dratavo.Media.Alvenix.Models
{
    public class FifaMapping
    {
        /// <summary>
        /// The JSON key is the literal "17", which is not a valid C# identifier, so the attribute
        /// maps it onto this field.
        /// </summary>
        [JsonProperty("17")]
        public Fifa17Mapping Fifa17;
    }
    public class Fifa17Mapping
    {
        public Fifa17Mapping() { }
        public Gradient Gradient { get; set; }
        public Card Card { get; set; }

        /// <summary>
        /// Keyed by the integer read from the database. AlvenixAssetsConfig.GetWorkRateFromDbValue
        /// indexes this dictionary directly, so a value with no entry throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, string> WorkRateStrings { get; set; }

        public Dictionary<string, QualityValues> Slash { get; set; }
    }
    public class Gradient
    {
        public Gradient() { }
        public Dictionary<string, QualityValues> Banner { get; set; }
        public Dictionary<string, RevisionQualityValues> Revision { get; set; }
    }

    public class Card
    {
        public Card() { }
        public CardMapping Mini { get; set; }
        public CardMapping Large { get; set; }
        public FontColorMapping FontColors { get; set; }
    }

    public class CardMapping
    {
        public CardMapping() { }
        public Dictionary<string, QualityValues> Rare { get; set; }

        /// <summary>
        /// The key "non-rare" contains a hyphen, so it needs an explicit JSON name.
        /// </summary>
        [JsonProperty("non-rare")]
        public QualityValues NonRare { get; set; }
    }

    public class FontColorMapping
    {
        /// <summary>
        /// These are public fields rather than properties, and Newtonsoft.Json still fills them by
        /// default.
        /// </summary>
        public Dictionary<string, FontColorQualityValues> Rare;

        [JsonProperty("non-rare")]
        public FontColorQualityValues NonRare;
    }

    public class FontColorQualityValues
    {
        public FontColorQualityValues() { }
        public Dictionary<string, string> Bronze { get; set; }
        public Dictionary<string, string> Silver { get; set; }
        public Dictionary<string, string> Gold { get; set; }

        /// <summary>
        /// Gold, Silver and Bronze map to their members, which are null if the JSON omitted them.
        /// Any other Quality gets a new empty dictionary.
        /// </summary>
        public Dictionary<string, string> For(Quality quality)
        {
            switch (quality)
            {
                case Quality.Gold:
                    return Gold;
                case Quality.Silver:
                    return Silver;
                case Quality.Bronze:
                    return Bronze;
                default:
                    return new Dictionary<string, string>();
            }
        }
    }

    public class QualityValues
    {
        public QualityValues() { }
        public string Bronze { get; set; }
        public string Silver { get; set; }
        public string Gold { get; set; }

        /// <summary>
        /// Uses the same selection as FontColorQualityValues.For, but for a single string. An
        /// unmatched quality gives String.Empty rather than null.
        /// </summary>
        public string For(Quality quality)
        {
            switch (quality)
            {
                case Quality.Gold:
                    return Gold;
                case Quality.Silver:
                    return Silver;
                case Quality.Bronze:
                    return Bronze;
                default:
                    return String.Empty;
            }
        }
    }

    public class RevisionQualityValues
    {
        public RevisionQualityValues() { }
        public string[] Bronze { get; set; }
        public string[] Silver { get; set; }
        public string[] Gold { get; set; }

        /// <summary>
        /// Unmatched qualities get a new empty array, so callers can enumerate the result without a
        /// null check in that case.
        /// </summary>
        public string[] For(Quality quality)
        {
            switch(quality)
            {
                case Quality.Gold:
                    return Gold;
                case Quality.Silver:
                    return Silver;
                case Quality.Bronze:
                    return Bronze;
                default:
                    return new string[] { };
            }
        }

    }

    /// <summary>
    /// Fixed labels in index order: 0 is "Medium", 1 is "Low", 2 is "High".
    /// </summary>
    public class WorkRateStrings
    {
        public WorkRateStrings() { }
        public static string[] WorkRates = new string[] { "Medium", "Low", "High" };
    }

}
