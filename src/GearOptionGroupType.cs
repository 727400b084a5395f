// The groups of a gear's options (DEFAULT, a gear's main option, first: the detail view lists the groups in this order).
public enum GearOptionGroupType
{
	DEFAULT,
	Fix,
	arrangement,
	Main,
	Sub,
	MAIN,
	특수공격,
	Random,
	RANDOM,
	FIXED,
	Hard,
	Normal,
	BaseCreateAttach,
	Equip,
}
