/// <summary>
/// The kinds of vehicle, one per lane type of the city and PR level tables.
/// </summary>
public enum VehicleType
{
	Car,
	Train,
	Ship,
	Helicopter,
	LightPlane,
	Plane
}
