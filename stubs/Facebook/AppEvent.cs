// Stand-in for the Facebook SDK: one app event FB kept (name, value to sum, parameters).
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public sealed class AppEvent
    {
        public readonly string Name;
        public readonly float? ValueToSum;
        public readonly IDictionary<string, object> Parameters;

        public AppEvent(string name, float? valueToSum, IDictionary<string, object> parameters)
        {
            Name = name;
            ValueToSum = valueToSum;
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public override string ToString()
        {
            string value = ValueToSum.HasValue ? " " + ValueToSum.Value : "";
            return Name + value + " {" + string.Join(", ", Parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
