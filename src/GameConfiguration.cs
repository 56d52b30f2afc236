/*
 * Holds the player's settings (speeds, axis sensitivities, audio volumes, display values,
 * language, input and a wheelchair profile), starting from the public default constants. Several
 * properties keep no state of their own and read or write through to PlayerProfile. Persistence
 * uses ISerializable: GetObjectData writes each field under a private key string, and the special
 * constructor reads the same keys back. A field added on one side must therefore be added on the
 * other under the same key.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class GameConfiguration : ISerializable
{
	/// <summary>
	/// Each key names one entry in SerializationInfo; if a string changes, data written under the
	/// old key can no longer be read.
	/// </summary>
	private const string GAME_SPEED = "GameSpeed";
	private const string ACCESSIBILITY_GAME_SPEED = "AccessibilityGameSpeed";
	private const string SHOW_HINT_LINES = "ShowHintLines";
	private const string LANGUAGE = "Language";
	private const string CONTROL_X_AXIS_SENSITIVITY = "ControlXaxisSensitivity";
	private const string CONTROL_Y_AXIS_SENSITIVITY = "ControlYaxisSensitivity";
    private const string PLAYERS_INPUT = "PlayersInput";
	private const string FX_VOLUME = "FxVolume";
	private const string MUSIC_VOLUME = "MusicVolume";
    private const string WHEELCHAIR_PROFILE = "WheelchairProfile";
	private const string MATCH_MOVE_DIRECTION = "MatchMoveDirection";
    private const string WHEELCHAIR_MAX_FORWARD_SPEED = "WheelchairMaxForwardSpeed";
    private const string CLOSED_CAPTIONS = "ClosedCaptions";
    private const string BRIGHTNESS = "Brightness";
    private const string CONSTRAST = "Contrast";
    private const string ONE_BUTTON_INTERFACE_SPEED = "OneButtonInterfaceSpeed";
	
	public const string CONFIGURATION_FOLDER = "profiles";

    public const string GUEST_NAME = "Guest";

	/// <summary>
	/// These defaults feed the field initializers and are assigned again in the deserialization
	/// constructor before stored values are read.
	/// </summary>
	public const float DEFAULT_GAME_SPEED = 1f;
	public const float DEFAULT_ACCESSIBILTY_GAME_SPEED = 1f;
	public const float DEFAULT_X_AXIS_SENSITIVITY = 1f;
	public const float DEFAULT_Y_AXIS_SENSITIVITY = 1f;
	public const bool DEFAULT_SHOW_HINT_LINES = false;
    public const float DEFAULT_WHEELCHAIR_MAX_FORWARD_SPEED = 6f;
	public const float DEFAULT_FX_VOLUME = 1f;
	public const float DEFAULT_MUSIC_VOLUME = .7f;
    public const float DEFAULT_BRIGHTNESS = 0f;
    public const float DEFAULT_CONTRAST = 1f;
    public const float DEFAULT_ONE_BUTTON_INTERFACE_SPEED = 20f;

	public bool ShowHintLines;
	
	public float GameSpeed = DEFAULT_GAME_SPEED;
	public float AccessibilityGameSpeed = DEFAULT_ACCESSIBILTY_GAME_SPEED;
	public float ControlXaxisSensitivity = DEFAULT_X_AXIS_SENSITIVITY;
	public float ControlYaxisSensitivity = DEFAULT_Y_AXIS_SENSITIVITY;
    /// <summary>
    /// Stored as an object under PLAYERS_INPUT, so its type must be serializable by the formatter
    /// as well.
    /// </summary>
    public PlayerInput playerInput;
	
	public SystemLanguage Language;

	public MatchMoveDirections MatchMoveDirection;

    /// <summary>
    /// The pass-through properties below dereference this without a null check. The default
    /// constructor creates a fresh profile, and deserialization replaces it with the stored one.
    /// </summary>
    public WheelchairProfile PlayerProfile;

    /// <summary>
    /// Passes straight through to PlayerProfile, as do the next five properties. They add no
    /// serialization keys, because the whole profile is stored under WHEELCHAIR_PROFILE.
    /// </summary>
    public WheelchairRotationPivot WheelchairRotationPivot
    {
        get { return PlayerProfile.WheelchairRotationPivot; }
        set { PlayerProfile.WheelchairRotationPivot = value; }
    }

    public WheelchairTypes WheelchairType
    {
        get { return PlayerProfile.WheelchairType; }
        set { PlayerProfile.WheelchairType = value; }
    }

    public CompetitorGenre Sex
    {
        get { return PlayerProfile.Sex; }
        set { PlayerProfile.Sex = value; }
    }

    public WheelchairManualDriveType WheelchairManualDriveType
    {
        get { return PlayerProfile.WheelchairManualDriveType; }
        set { PlayerProfile.WheelchairManualDriveType = value; }
    }

    public Divisions PlayerDivision
    {
        get { return PlayerProfile.Division; }
        set { PlayerProfile.Division = value; }
    }

    public string Name
    {
        get { return PlayerProfile.Name; }
        set { PlayerProfile.Name = value; }
    }

	public float WheelchairMaxForwardSpeed = DEFAULT_WHEELCHAIR_MAX_FORWARD_SPEED;
	
	public float FxVolume = DEFAULT_FX_VOLUME;
	public float MusicVolume = DEFAULT_MUSIC_VOLUME;

    public bool ClosedCaptions;

    public float Brightness = DEFAULT_BRIGHTNESS;     

    public float Contrast = DEFAULT_CONTRAST;

    public float OneButtonInterfaceSpeed = DEFAULT_ONE_BUTTON_INTERFACE_SPEED;

	public GameConfiguration()
	{
		// Language starts as the device's system language; ShowHintLines, ClosedCaptions and
		// MatchMoveDirection keep their type defaults.
		Language = Application.systemLanguage;
        PlayerProfile = new WheelchairProfile();
    }

	/// <summary>
	/// Called by the formatter when deserializing; the StreamingContext is not used.
	/// </summary>
	public GameConfiguration (SerializationInfo info, StreamingContext ctxt)
	{
		//Get the values from info and assign them to the appropriate properties
		GameSpeed = DEFAULT_GAME_SPEED;
		AccessibilityGameSpeed = DEFAULT_ACCESSIBILTY_GAME_SPEED;
		ControlXaxisSensitivity = DEFAULT_X_AXIS_SENSITIVITY;
		ControlYaxisSensitivity = DEFAULT_Y_AXIS_SENSITIVITY;
		WheelchairMaxForwardSpeed = DEFAULT_WHEELCHAIR_MAX_FORWARD_SPEED;
		FxVolume = DEFAULT_FX_VOLUME;
		MusicVolume = DEFAULT_MUSIC_VOLUME;
        Contrast = DEFAULT_CONTRAST;
		OneButtonInterfaceSpeed = DEFAULT_ONE_BUTTON_INTERFACE_SPEED;

		// GetValue, GetBoolean and GetSingle throw when a key is missing, so stored data must
		// contain all sixteen keys or construction fails.
		GameSpeed = (float)info.GetValue(GAME_SPEED, typeof(float));
		AccessibilityGameSpeed = (float)info.GetValue(ACCESSIBILITY_GAME_SPEED, typeof(float));
		ShowHintLines = info.GetBoolean(SHOW_HINT_LINES);
		Language = (SystemLanguage)info.GetValue(LANGUAGE, typeof(SystemLanguage));
		ControlXaxisSensitivity = info.GetSingle(CONTROL_X_AXIS_SENSITIVITY);
		ControlYaxisSensitivity = info.GetSingle(CONTROL_Y_AXIS_SENSITIVITY);
        playerInput = (PlayerInput)info.GetValue(PLAYERS_INPUT, typeof(PlayerInput));
        // Replaces the profile as a whole, so from here on the pass-through properties return the
        // stored profile's values.
        PlayerProfile = (WheelchairProfile)info.GetValue(WHEELCHAIR_PROFILE, typeof(WheelchairProfile));
		MatchMoveDirection = (MatchMoveDirections)info.GetValue(MATCH_MOVE_DIRECTION, typeof(MatchMoveDirections));
		FxVolume = (float)info.GetValue(FX_VOLUME, typeof(float));
		MusicVolume = (float)info.GetValue(MUSIC_VOLUME, typeof(float));
		WheelchairMaxForwardSpeed = (float)info.GetValue(WHEELCHAIR_MAX_FORWARD_SPEED, typeof(float));	
		ClosedCaptions = info.GetBoolean(CLOSED_CAPTIONS);
        Brightness = (float)info.GetValue(BRIGHTNESS, typeof(float));
		Contrast = (float)info.GetValue(CONSTRAST, typeof(float));
		OneButtonInterfaceSpeed = (float)info.GetValue(ONE_BUTTON_INTERFACE_SPEED, typeof(float));
	}

    #region ISerializable Members

    /// <summary>
    /// Implemented explicitly, so it is reachable only through an ISerializable reference such as a
    /// formatter. It writes the same sixteen keys that the constructor reads.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(GAME_SPEED, GameSpeed);
		info.AddValue(ACCESSIBILITY_GAME_SPEED, AccessibilityGameSpeed);
		info.AddValue(SHOW_HINT_LINES, ShowHintLines);
		info.AddValue(LANGUAGE, Language);
		info.AddValue(CONTROL_X_AXIS_SENSITIVITY, ControlXaxisSensitivity);
		info.AddValue(CONTROL_Y_AXIS_SENSITIVITY, ControlYaxisSensitivity);
        info.AddValue(PLAYERS_INPUT, playerInput);
        info.AddValue(WHEELCHAIR_PROFILE, PlayerProfile);      
        info.AddValue(MATCH_MOVE_DIRECTION, MatchMoveDirection);
		info.AddValue(FX_VOLUME, FxVolume);
		info.AddValue(MUSIC_VOLUME, MusicVolume);
		info.AddValue(WHEELCHAIR_MAX_FORWARD_SPEED, WheelchairMaxForwardSpeed);
		info.AddValue(CLOSED_CAPTIONS, ClosedCaptions);
		info.AddValue(BRIGHTNESS, Brightness);
        info.AddValue(CONSTRAST, Contrast);
		info.AddValue(ONE_BUTTON_INTERFACE_SPEED, OneButtonInterfaceSpeed);
	}

    #endregion
}
