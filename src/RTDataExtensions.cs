/*
 * Extension methods that store Unity Vector2, Vector3 and Vector4 values in an RTData payload as
 * RTVector entries at a chosen index, and read them back. The setters return the same RTData, so
 * writes can be chained. The getters return null when the index holds no vector or when the vector
 * lacks a component the requested type needs.
 */
using UnityEngine;
using GameSparks.RT;

public static class RTDataExtensions
{
	// Vector2
	public static RTData SetVector2(this RTData data, uint index, Vector2 vector2)
	{
		data.SetRTVector(index, new RTVector(vector2.x, vector2.y));
		return data;
	}

	public static Vector2? GetVector2(this RTData data, uint index)
	{
		if (data.GetRTVector(index).HasValue)
		{
			// Any extra z or w is ignored, so a Vector3 (1,2,3) stored at an index reads back here
			// as (1,2).
			return new Vector2(data.GetRTVector(index).Value.x.Value, data.GetRTVector(index).Value.y.Value);
		}
		return null;
	}

	// Vector3
	public static RTData SetVector3(this RTData data, uint index, Vector3 vector3)
	{
		data.SetRTVector(index, new RTVector(vector3.x, vector3.y, vector3.z));
		return data;
	}

	public static Vector3? GetVector3(this RTData data, uint index)
	{
		if (data.GetRTVector(index).HasValue)
		{
			// A stored vector without z, such as one holding only x and y, yields null rather than
			// a Vector3 whose z is 0.
			if (!data.GetRTVector(index).Value.z.HasValue)
			{
				return null;
			}
			return new Vector3(data.GetRTVector(index).Value.x.Value, data.GetRTVector(index).Value.y.Value, data.GetRTVector(index).Value.z.Value);
		}
		return null;
	}


	// Vector4
	public static RTData SetVector4(this RTData data, uint index, Vector4 vector4)
	{
		data.SetRTVector(index, new RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
		return data;
	}

	public static Vector4? GetVector4(this RTData data, uint index)
	{
		if (data.GetRTVector(index).HasValue)
		{
			if (!data.GetRTVector(index).Value.w.HasValue)
			{
				return null;
			}
			return new Vector4(data.GetRTVector(index).Value.x.Value, data.GetRTVector(index).Value.y.Value, data.GetRTVector(index).Value.z.Value, data.GetRTVector(index).Value.w.Value);
		}
		return null;
	}
}
