/*
 * Wraps one clinical summary category and turns its panel factors into display strings. Lookups go
 * through the `GetValue(panel, factor)` overload, which finds the panel by name and matches
 * factors by name within the panel's first factor group. It converts each matching factor with
 * `TryParseValue`. `GetValues` flattens that result to a list of strings, and the single-name
 * `GetValue` joins the list with commas. `GetTheRest` walks every panel not in a skip list and
 * yields name/value pairs for all of its factors.
 */
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Helpers
{
    public class EncounterSummaryWrapper
    {
        private ClinicalSummaryCategoryModel _summary;

        public EncounterSummaryWrapper(ClinicalSummaryCategoryModel encounterDemographicSummary)
        {
            _summary = encounterDemographicSummary;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is read until enumeration. Panels are skipped by
        /// exact name match, and only the first factor group of each panel is read.
        /// </summary>
        public IEnumerable<System.Tuple<string,string>> GetTheRest(List<string> panelNamesToSkip)
        {
            foreach(var p in _summary.Panels)
            {
                if (!panelNamesToSkip.Contains(p.Name))
                { 
                    foreach(var f in p.FactorGroups[0].Factors)
                    {
                        var x = TryParseValue(f);
                        // A boolean or date that fails to parse comes back null and is shown as an
                        // empty string.
                        string valueInString = x == null ? "" : x.ToString();
                        yield return new System.Tuple<string, string>(f.Name, valueInString);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a factor whose name equals its panel's name. Several matches come back as "a,
        /// b", and a missing panel or factor gives null.
        /// </summary>
        public string GetValue(string name)
        {
            var values = GetValues(name, name);
            return values == null ? null : string.Join(", ", values);
        }

        public List<string> GetValues(string panelName, string factorName)
        {
            var value = GetValue(panelName, factorName);
            if (value == null) return null;
            // Several matching factors arrive as a `List<object>`. Null items stay null rather
            // than becoming text.
            if (value is List<object>)
            {
                return ((List<object>)value).Select(v => v == null ? null : v.ToString()).ToList();
            }
            if (!(value is List<string>))
            {
                return new List<string> { (string)value };
            }
            return (List<string>)value;
        }

        public object GetValue(string panelName, string factorName)
        {
            var panel = _summary.Panels.FirstOrDefault(x => x.Name == panelName);
            if (panel == null) return null;

            // The panel must have at least one factor group, or the index throws.
            var factors = panel.FactorGroups[0].Factors.Where(x => x.Name == factorName).ToList();
            if (factors == null) return null;

            var count = factors.Count;

            // One match returns a single value, several return a list in factor order, and none
            // returns null.
            if(count == 1)
            {
                return TryParseValue(factors[0]);                
            }
            else if(count > 1)
            {
                List<object> result = new List<object>();
                foreach(var f in factors)
                {
                    result.Add(TryParseValue(f));
                }
                return result;
            }

            return null;
        }

        private static object TryParseValue(Factor factor)
        {
            object value = null;
            // `Type.GetType` needs a full name such as "System.Boolean". An unresolved name yields
            // null and falls through to the raw value.
            var type = System.Type.GetType(factor.ValueType);
            if (type == typeof(bool))
            {
                bool parsedValue;
                if (bool.TryParse(factor.Value, out parsedValue))
                {
                    // A value that fails to parse leaves the result null.
                    value = parsedValue ? "Yes" : "No";
                }
            }
            else if (type == typeof(System.DateTime))
            {
                System.DateTime parsedValue;
                if (System.DateTime.TryParse(factor.Value, out parsedValue))
                {
                    value = parsedValue.ToString("MM/dd/yyyy");
                }
            }
            else
            {
                value = factor.Value;
            }

            return value;
        }
    }
}
