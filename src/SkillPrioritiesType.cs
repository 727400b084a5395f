// What puts a boxer's skill effects of a kind on cooldown when it ends: groggy (no new groggy for a while), a
// shock buff, a buff that changes the boxer's motion (speed, invincibility, stealth, bleeding, resurrection).
public enum SkillPrioritiesType
{
	Groggy = 0,
	Shock,
	MotionBuff,
}
