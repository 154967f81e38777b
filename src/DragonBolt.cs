/// <summary>
/// The final boss; the HUD shows its health bar when it arrives.
/// </summary>
public class DragonBolt : Enemy {
}
