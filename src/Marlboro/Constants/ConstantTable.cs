namespace Marlboro.Constants
{
	// The tuning constants by type; a constant the table lacks reads 0 through Get.
	public class ConstantTable : global::BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>
	{
		protected override void OnLoad(ConstantContainer loaded)
		{
			if (loaded == null)
			{
				return;
			}
			foreach (ConstantData data in loaded.items)
			{
				Items[data.type] = data.value;
			}
		}
	}
}
