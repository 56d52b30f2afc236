/// <summary>
/// Eleven effect identifiers grouped by prefix, such as three audience variants.
/// </summary>
public enum EffectTypes
{
	FallenCylinder,
	Audience_1,
	Audience_2,
	Audience_3,
	RampAudio,
	ElectricWheelchair_1,
	ElectricWheelchair_2,
	ElectricWheelchair_3,
	WheelchairSkid_1,
	Wheelchair_1,
	WheelchairFall
}
