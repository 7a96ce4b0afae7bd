// Stand-in for the Unity engine (not rebuilt here): the engine's enumerations that scripts name,
// with the engine's numbers.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		Czech = 7,
		English = 10,
		French = 14,
		German = 15,
		Greek = 16,
		Italian = 21,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		Spanish = 34,
		Thai = 36,
		Turkish = 37,
		Vietnamese = 39,
		Unknown = 42
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	/// <summary>
	/// Only None and Escape are here, unlike the engine's full list of keys; Escape keeps the
	/// engine's number.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}
