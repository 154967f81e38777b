/// <summary>
/// An armour's effect on its wearer: health is added to the base health, speed to the base speed,
/// and speedDecimal scales the sum (0.5 is half as fast again). Each resistance lowers the chance
/// of that special effect taking hold by its decimalChance.
/// </summary>
[System.Serializable]
public class DefenseProperties {
	public int health;
	public float speed;
	public float speedDecimal;
	public SpecialEffect[] specialResistances;
}
