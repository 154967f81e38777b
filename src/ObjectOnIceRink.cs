/// <summary>
/// An actor on an ice rink: while the rink updates it, the actor's friction is the ice's, so pushes
/// carry it on sliding; the rink gives back normal friction when it leaves.
/// </summary>
public class ObjectOnIceRink {
	public Actor actorScript;
	public Puck puckScript;
	
	public ObjectOnIceRink(Actor actorScript) {
		this.actorScript = actorScript;
		puckScript = actorScript.GetComponent<Puck>();
	}
	
	public void update() {
		actorScript.friction = IceRink.ICE_FRICTION_DECIMAL;
	}
}
