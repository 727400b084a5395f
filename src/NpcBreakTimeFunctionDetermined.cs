using Marlboro.AI;

// What the NPC boxer picks at a break between rounds (recover, raise its rage, go on): its AI's break time weights
// (Npc sets them from the NPC's data), one pick per break at those odds.
public class NpcBreakTimeFunctionDetermined : MonoSingleton<NpcBreakTimeFunctionDetermined>
{
	private readonly BreakTimeSelection selection = new BreakTimeSelection();

	public void Set(BreakTimeData data)
	{
		selection.Set(data);
	}

	public void Reset()
	{
		selection.Reset();
	}

	public BreakTimeSelectionEnum ApplyFunctionDetermined()
	{
		return selection.Random();
	}

	public override void OnReset()
	{
		Reset();
	}
}
