/*
 * Holds a player's name, sex, division and three wheelchair settings. StorageManager's formatter
 * writes them through GetObjectData and rebuilds them through the serialization constructor, under
 * the same six keys. Clone gives a separate copy whose fields can be changed on their own.
 */
using System;
using System.Runtime.Serialization;

//The player's character and wheelchair, kept inside the GameConfiguration
[Serializable]
public class WheelchairProfile : ISerializable, ICloneable
{
	private const string NAME = "Name";
	private const string SEX = "Sex";
	private const string DIVISION = "Division";
	private const string WHEELCHAIR_TYPE = "WheelchairType";
	private const string WHEELCHAIR_MANUAL_DRIVE_TYPE = "WheelchairManualDriveType";
	private const string WHEELCHAIR_ROTATION_PIVOT = "WheelchairRotationPivot";

	/// <summary>
	/// A new profile starts with the guest name; the serialization constructor replaces it with the
	/// saved one.
	/// </summary>
	public string Name = GameConfiguration.GUEST_NAME;

	public CompetitorGenre Sex;

	public Divisions Division;

	public WheelchairTypes WheelchairType;

	public WheelchairManualDriveType WheelchairManualDriveType;

	public WheelchairRotationPivot WheelchairRotationPivot;

	public WheelchairProfile()
	{
	}

	/// <summary>
	/// StorageManager.FromXml calls this by reflection; every key must be in the file, as the
	/// SerializationInfo getters throw when one is missing.
	/// </summary>
	public WheelchairProfile (SerializationInfo info, StreamingContext ctxt)
	{
		Name = info.GetString(NAME);
		Sex = (CompetitorGenre)info.GetValue(SEX, typeof(CompetitorGenre));
		Division = (Divisions)info.GetValue(DIVISION, typeof(Divisions));
		WheelchairType = (WheelchairTypes)info.GetValue(WHEELCHAIR_TYPE, typeof(WheelchairTypes));
		WheelchairManualDriveType = (WheelchairManualDriveType)info.GetValue(WHEELCHAIR_MANUAL_DRIVE_TYPE, typeof(WheelchairManualDriveType));
		WheelchairRotationPivot = (WheelchairRotationPivot)info.GetValue(WHEELCHAIR_ROTATION_PIVOT, typeof(WheelchairRotationPivot));
	}

	/// <summary>
	/// MemberwiseClone copies each field's value into a new object, so assigning a field on the
	/// copy leaves this profile as it was.
	/// </summary>
	public object Clone()
	{
		return this.MemberwiseClone();
	}

	#region ISerializable Members

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(NAME, Name);
		info.AddValue(SEX, Sex);
		info.AddValue(DIVISION, Division);
		info.AddValue(WHEELCHAIR_TYPE, WheelchairType);
		info.AddValue(WHEELCHAIR_MANUAL_DRIVE_TYPE, WheelchairManualDriveType);
		info.AddValue(WHEELCHAIR_ROTATION_PIVOT, WheelchairRotationPivot);
	}

	#endregion
}
