/*
 * Shows the clinch progress line in the tutorial UI, formatting the localized message with the
 * current count and a fixed target of 5.
 */
using System.Collections.Generic;
using Marlboro.StringTable;
using Marlboro.Xml;

public class ClinchTutorialFlow : TutorialBase
{
    public void OnCurrentClinchCount(int count)
    {
        TutorialUI.instance.ProgressInfoActive(true);

        TutorialUI.instance.ProgressInfo(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Tutorial_Guide_016_MS_001", new object[] { count, 5 }));
    }
}
