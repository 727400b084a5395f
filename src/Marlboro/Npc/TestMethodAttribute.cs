using System;

namespace Marlboro.Npc
{
	// Marks a service request the game itself doesn't send (kept for the developers' test menus).
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class TestMethodAttribute : Attribute
	{
	}
}
