/// <summary>
/// Option enums with a TOD_ prefix for ambient light, clouds, color output, fog, meshes, moon,
/// reflections, sky and stars.
/// </summary>
public enum TOD_AmbientType
{
	None,

	Color,

	Gradient,

	Spherical
}

public enum TOD_CloudQualityType
{
	Low,

	Medium,

	High
}

public enum TOD_ColorOutputType
{
	Raw,

	Dithered
}

public enum TOD_ColorRangeType
{
	/// <summary>
	/// Auto is first in both color range and color space types, so it is their default.
	/// </summary>
	Auto,

	HDR,

	LDR
}

public enum TOD_ColorSpaceType
{
	Auto,

	Linear,

	Gamma
}

public enum TOD_FogType
{
	None,

	Color,

	Directional
}

public enum TOD_MeshQualityType
{
	Low,

	Medium,

	High
}

public enum TOD_MoonPositionType
{
	OppositeToSun,

	Realistic
}

public enum TOD_ReflectionType
{
	/// <summary>
	/// This is the only enum here with explicit values, None 0 and Cubemap 1; the others count from
	/// 0 in order.
	/// </summary>
	None = 0,

	Cubemap = 1
}

public enum TOD_SkyQualityType
{
	PerVertex,

	PerPixel
}

public enum TOD_StarQualityType
{
	Low,

	Medium,

	High
}

public enum TOD_StarsPositionType
{
	Static,

	Rotating
}
