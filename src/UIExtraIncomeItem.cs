using UnityEngine;

/// <summary>
/// One reward of the extra-income list (an item of the grid an IExtraIncome screen fills); the
/// screen checks each item with CheckRewardItem.
/// </summary>
public class UIExtraIncomeItem : MonoBehaviour
{
}
