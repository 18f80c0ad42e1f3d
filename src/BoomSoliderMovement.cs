// The bomb soldier the mid-boss (Shooter) throws: it flies to the ground like a rocket and blows up where it lands.
public class BoomSoliderMovement : RocketMovement
{
}
