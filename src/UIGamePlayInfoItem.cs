/*
 * Fills one row of the play-record list with a formatted title and value, and can reveal a
 * mode-change button whose label and game type it stores.
 */
using Marlboro;
using Marlboro.StringTable;
using UnityEngine;

public class UIGamePlayInfoItem : MonoBehaviour
{
  [SerializeField]
  private UISprite backSprite;
  [SerializeField]
  private UILabel titleLabel;
  [SerializeField]
  private UILabel valueLabel;
  [SerializeField]
  private GameObject modeChangeBtn;
  private GameType modeChangeType;

  public void SetGamePlayInfo(int makeCount, string title, string value)
  {
    // Odd row counts (1, 3, 5) get a background alpha of 1/255, while even rows (0, 2, 4) keep
    // whatever alpha the sprite already has.
    bool flag = makeCount % 2 == 1;
    if (flag)
      this.backSprite.alpha = (float) (1.0 / byte.MaxValue);
    this.titleLabel.text = StringTable.Instance.Format("Scene_ProfilePlayLogTap_RecordTitleColor", (object) title);
    this.valueLabel.text = StringTable.Instance.Format("Scene_ProfilePlayLogTap_RecordValueColor", (object) value);
  }

  public void SetButton(string name, GameType modeType)
  {
    this.modeChangeBtn.SetActive(true);
    this.modeChangeBtn.GetComponentInChildren<UILabel>().text = name;
    this.modeChangeType = modeType;
  }
}
