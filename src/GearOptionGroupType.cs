// The groups of a gear's options.
public enum GearOptionGroupType
{
	Fix,
	arrangement,
	Main,
	Sub,
	MAIN,
	특수공격,
	Random,
	RANDOM,
	FIXED,
	DEFAULT,
	Hard,
	Normal,
	BaseCreateAttach,
	Equip,
}
