// Stand-in for the Adjust SDK: com.adjust.sdk.AdjustEvent (an event to track: its token, revenue, partner
// parameters).
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly List<KeyValuePair<string, string>> partnerParameters = new List<KeyValuePair<string, string>>();

        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
        public double? Revenue { get; private set; }
        public string Currency { get; private set; }

        public IList<KeyValuePair<string, string>> PartnerParameters
        {
            get { return partnerParameters.AsReadOnly(); }
        }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }

        public void addPartnerParameter(string key, string value)
        {
            partnerParameters.Add(new KeyValuePair<string, string>(key, value));
        }

        public override string ToString()
        {
            string revenue = Revenue.HasValue ? " " + Revenue.Value + " " + Currency : "";
            List<string> parameters = new List<string>();
            foreach (KeyValuePair<string, string> p in partnerParameters)
                parameters.Add(p.Key + "=" + p.Value);
            return EventToken + revenue + " {" + string.Join(", ", parameters) + "}";
        }
    }
}
